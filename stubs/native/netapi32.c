/* Stand-in for Windows' Netapi32.dll: NetUserEnum (level 0) lists the machine's normal user
 * accounts, the entries of a passwd-format file (/etc/passwd, or the file that NETAPI32_PASSWD
 * names) with a uid of 1000 or more, except 65534 (nobody). Built by gcc as Netapi32.dll. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#define ERROR_INVALID_LEVEL 124
#define ERROR_NOT_ENOUGH_MEMORY 8
#define NERR_InternalError 2140

/* One buffer from malloc: the USER_INFO_0 array (a name pointer each), then the UTF-16 names. */
int NetUserEnum(const uint16_t *servername, int level, int filter, void **bufptr, int prefmaxlen,
                int *entriesread, int *totalentries, int *resume_handle)
{
    const char *file = getenv("NETAPI32_PASSWD");
    char line[1024], names[256][64];
    int count = 0, i;
    size_t chars = 0, j;
    FILE *f;
    (void)servername; (void)filter; (void)prefmaxlen;

    *bufptr = NULL;
    *entriesread = *totalentries = 0;
    if (resume_handle)
        *resume_handle = 0;
    if (level != 0)
        return ERROR_INVALID_LEVEL;
    f = fopen(file && *file ? file : "/etc/passwd", "r");
    if (!f)
        return NERR_InternalError;
    while (count < 256 && fgets(line, sizeof line, f)) {
        char *name = strtok(line, ":"), *uid;
        long id;
        if (!name || !strtok(NULL, ":") || !(uid = strtok(NULL, ":")))
            continue;
        id = strtol(uid, NULL, 10);
        if (id < 1000 || id == 65534 || strlen(name) >= sizeof names[0])
            continue;
        strcpy(names[count++], name);
        chars += strlen(name) + 1;
    }
    fclose(f);

    uint16_t **entries = malloc(count * sizeof(uint16_t *) + chars * sizeof(uint16_t) + 1);
    if (!entries)
        return ERROR_NOT_ENOUGH_MEMORY;
    uint16_t *text = (uint16_t *)(entries + count);
    for (i = 0; i < count; i++) {
        entries[i] = text;
        for (j = 0; j <= strlen(names[i]); j++)
            *text++ = (uint16_t)(unsigned char)names[i][j];
    }
    *bufptr = entries;
    *entriesread = *totalentries = count;
    return 0;
}

int NetApiBufferFree(void *buffer)
{
    free(buffer);
    return 0;
}
