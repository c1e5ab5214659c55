/* Stand-in for the part of Windows' kernel32.dll that DllInvoke calls: LoadLibrary, GetProcAddress
 * and FreeLibrary over dlopen, dlsym and dlclose, with Windows' return conventions. Built by gcc
 * as libkernel32.so (imported as "kernel32"). */
#include <dlfcn.h>
#include <stddef.h>

void *LoadLibrary(const char *path)
{
    return path ? dlopen(path, RTLD_NOW) : NULL;
}

void *GetProcAddress(void *module, const char *name)
{
    return module && name ? dlsym(module, name) : NULL;
}

int FreeLibrary(void *module)
{
    return module && dlclose(module) == 0;
}
