/* Stand-in for Windows' Shell32.dll: SHGetKnownFolderPath for the three known folders this
 * program asks for, answered with Windows' own default paths. Built by gcc as Shell32.dll. */
#include <stdint.h>
#include <stdlib.h>
#include <string.h>

typedef struct { uint32_t Data1; uint16_t Data2; uint16_t Data3; uint8_t Data4[8]; } GUID;

static const struct { GUID id; const char *path; } folders[] = {
    { { 0x62AB5D82, 0xFDC1, 0x4DC3, { 0xA9, 0xDD, 0x07, 0x0D, 0x1D, 0x49, 0x5D, 0x97 } }, "C:\\ProgramData" },
    { { 0x905E63B6, 0xC1BF, 0x494E, { 0xB2, 0x9C, 0x65, 0xB7, 0x32, 0xD3, 0xD2, 0x1A } }, "C:\\Program Files" },
    { { 0x1AC14E77, 0x02E7, 0x4E5D, { 0xB7, 0x44, 0x2E, 0xB1, 0xAE, 0x51, 0x98, 0xB7 } }, "C:\\Windows\\System32" },
};

/* Returns S_OK with a UTF-16 string from malloc (freed by the caller), or E_INVALIDARG. */
int SHGetKnownFolderPath(const GUID *rfid, uint32_t flags, void *token, uint16_t **path)
{
    size_t i, j, n;
    (void)flags; (void)token;
    *path = NULL;
    for (i = 0; rfid && i < sizeof folders / sizeof folders[0]; i++) {
        if (memcmp(rfid, &folders[i].id, sizeof(GUID)) != 0)
            continue;
        n = strlen(folders[i].path);
        *path = malloc((n + 1) * sizeof(uint16_t));
        if (!*path)
            return (int)0x8007000E; /* E_OUTOFMEMORY */
        for (j = 0; j <= n; j++)
            (*path)[j] = (uint16_t)(unsigned char)folders[i].path[j];
        return 0;
    }
    return (int)0x80070057; /* E_INVALIDARG */
}
