/*
 * Stand-in for the Windows shell (shell32.dll) under Mono, which loads it as libshell32.so from
 * the exe's folder. There is no shell here, so every entry point the program declares answers as
 * the shell does when it has nothing to give: SHGetFileInfo clears the SHFILEINFO and returns 0,
 * and the HRESULT calls fail with null out-pointers. The program's own fallbacks then supply icons,
 * type names and folder paths.
 */
#include <stdint.h>
#include <string.h>

#define E_FAIL ((int32_t)0x80004005u)

uintptr_t SHGetFileInfoW(const void *path, uint32_t attributes, void *info, uint32_t infoSize, uint32_t flags)
{
    if (info != 0)
        memset(info, 0, infoSize);
    return 0;
}

uintptr_t SHGetFileInfo(const void *path, uint32_t attributes, void *info, uint32_t infoSize, uint32_t flags)
{
    return SHGetFileInfoW(path, attributes, info, infoSize, flags);
}

int32_t SHParseDisplayName(const void *name, void *bindContext, void **pidl, uint32_t attributesIn, uint32_t *attributesOut)
{
    if (pidl != 0)
        *pidl = 0;
    if (attributesOut != 0)
        *attributesOut = 0;
    return E_FAIL;
}

int32_t SHGetKnownFolderIDList(const void *folderId, uint32_t flags, void *token, void **pidl)
{
    if (pidl != 0)
        *pidl = 0;
    return E_FAIL;
}

int32_t SHGetKnownFolderPath(const void *folderId, uint32_t flags, void *token, void **path)
{
    if (path != 0)
        *path = 0;
    return E_FAIL;
}
