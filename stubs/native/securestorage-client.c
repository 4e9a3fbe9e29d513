/* Stand-in for the native secure storage client (securestorage-client): each data name's bytes are kept in a file
   <basePath><dataName> (the program's data folder that the caller names); a name never written or deleted answers
   SS_NOT_EXIST (-6). */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

static void path_of(char *out, size_t size, const char *base, const char *name)
{
    snprintf(out, size, "%s%s%s", base ? base : "", (base && base[0] && base[strlen(base) - 1] != '/') ? "/" : "", name ? name : "");
}

static void make_folders(const char *path)
{
    char dir[4096], *p;
    snprintf(dir, sizeof dir, "%s", path);
    for (p = dir + 1; *p; p++)
    {
        if (*p == '/')
        {
            *p = 0;
            mkdir(dir, 0700);
            *p = '/';
        }
    }
}

int ss_write(const unsigned char *data, unsigned int size, unsigned int offset, const char *base, const char *name, void *creds, unsigned int options)
{
    char path[4096];
    FILE *f;
    path_of(path, sizeof path, base, name);
    make_folders(path);
    f = fopen(path, "wb");
    if (!f) return -1;
    fwrite(data, 1, size, f);
    fclose(f);
    return 0;
}

int ss_read(unsigned char **result, unsigned int *size, unsigned int offset, const char *base, const char *name, void *creds, unsigned int options)
{
    char path[4096];
    long length;
    FILE *f;
    path_of(path, sizeof path, base, name);
    f = fopen(path, "rb");
    if (!f) return -6;
    fseek(f, 0, SEEK_END);
    length = ftell(f);
    fseek(f, 0, SEEK_SET);
    *result = malloc(length > 0 ? length : 1);
    *size = (unsigned int)fread(*result, 1, length, f);
    fclose(f);
    return 0;
}

int ss_delete(const char *base, const char *name, void *creds, unsigned int options)
{
    char path[4096];
    path_of(path, sizeof path, base, name);
    return remove(path) == 0 ? 0 : -6;
}

int ss_free_buffer(unsigned char *buffer)
{
    free(buffer);
    return 0;
}
