/* Stand-in for Windows' ole32.dll under Mono, built into libole32.so beside the exe; Mono's own
   COM support finds it on LD_LIBRARY_PATH. CoCreateInstance gives a plain shell link object
   (IUnknown, IShellLinkW, IPersistFile) that keeps a target and a working directory; Save writes
   them into the shortcut file as two UTF-8 lines and Load reads them back. Slots that no caller
   needs answer E_NOTIMPL. */
#include <dirent.h>
#include <iconv.h>
#include <stddef.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>

typedef int32_t HRESULT;
typedef uint16_t WCHAR;
typedef struct { uint32_t Data1; uint16_t Data2, Data3; uint8_t Data4[8]; } GUID;

#define S_OK 0
#define E_NOTIMPL ((HRESULT)0x80004001)
#define E_NOINTERFACE ((HRESULT)0x80004002)
#define E_FAIL ((HRESULT)0x80004005)
#define REGDB_E_CLASSNOTREG ((HRESULT)0x80040154)
#define PATH_CHARS 1024

static const GUID CLSID_ShellLink = { 0x00021401, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IUnknown = { 0x00000000, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IShellLinkW = { 0x000214F9, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };
static const GUID IID_IPersistFile = { 0x0000010B, 0, 0, { 0xC0, 0, 0, 0, 0, 0, 0, 0x46 } };

typedef struct
{
    void **linkVtbl;   /* IUnknown and IShellLinkW */
    void **fileVtbl;   /* IPersistFile */
    uint32_t refs;
    WCHAR target[PATH_CHARS];
    WCHAR workingDirectory[PATH_CHARS];
} ShellLink;

#define FROM_FILE(This) ((ShellLink *)((char *)(This) - offsetof(ShellLink, fileVtbl)))

static HRESULT NotImpl(void *This)
{
    return E_NOTIMPL;
}

static size_t Length16(const WCHAR *s)
{
    size_t n = 0;
    while (s[n])
        n++;
    return n;
}

static void Copy16(WCHAR *dst, const WCHAR *src, size_t chars)
{
    size_t n = 0;
    for (; src && src[n] && n + 1 < chars; n++)
        dst[n] = src[n];
    dst[n] = 0;
}

static int Convert(const char *to, const char *from, char *in, size_t inBytes, char *out, size_t outBytes)
{
    iconv_t cd = iconv_open(to, from);
    size_t outLeft = outBytes - 2;
    size_t r = iconv(cd, &in, &inBytes, &out, &outLeft);
    iconv_close(cd);
    out[0] = out[1] = 0;
    return r != (size_t)-1;
}

static int ToUtf8(const WCHAR *s, char *out, size_t outBytes)
{
    return Convert("UTF-8", "UTF-16LE", (char *)s, Length16(s) * 2, out, outBytes);
}

/* Windows opens a file whatever its case: each part of the path is looked up in its folder. */
static FILE *OpenIgnoringCase(const char *path)
{
    char found[PATH_CHARS * 4] = "";
    FILE *f = fopen(path, "r");
    if (f || path[0] != '/')
        return f;
    for (const char *part = path + 1; *part; part += strspn(part, "/"))
    {
        size_t len = strcspn(part, "/"), used = strlen(found);
        DIR *dir = opendir(used ? found : "/");
        struct dirent *e = NULL;
        while (dir && (e = readdir(dir)) && !(strlen(e->d_name) == len && strncasecmp(e->d_name, part, len) == 0))
            ;
        if (e && used + len + 2 < sizeof(found))
            snprintf(found + used, sizeof(found) - used, "/%s", e->d_name);
        if (dir)
            closedir(dir);
        if (!e)
            return NULL;
        part += len;
    }
    return fopen(found, "r");
}

static HRESULT QueryInterface(ShellLink *self, const GUID *iid, void **out)
{
    if (!memcmp(iid, &IID_IUnknown, sizeof(GUID)) || !memcmp(iid, &IID_IShellLinkW, sizeof(GUID)))
        *out = &self->linkVtbl;
    else if (!memcmp(iid, &IID_IPersistFile, sizeof(GUID)))
        *out = &self->fileVtbl;
    else
    {
        *out = NULL;
        return E_NOINTERFACE;
    }
    __sync_add_and_fetch(&self->refs, 1);
    return S_OK;
}

static uint32_t AddRef(ShellLink *self)
{
    return __sync_add_and_fetch(&self->refs, 1);
}

static uint32_t Release(ShellLink *self)
{
    uint32_t refs = __sync_sub_and_fetch(&self->refs, 1);
    if (refs == 0)
        free(self);
    return refs;
}

static HRESULT GetPath(ShellLink *self, WCHAR *file, int chars, void *findData, uint32_t flags)
{
    Copy16(file, self->target, chars);
    return S_OK;
}

static HRESULT SetWorkingDirectory(ShellLink *self, const WCHAR *dir)
{
    Copy16(self->workingDirectory, dir, PATH_CHARS);
    return S_OK;
}

static HRESULT SetPath(ShellLink *self, const WCHAR *file)
{
    Copy16(self->target, file, PATH_CHARS);
    return S_OK;
}

static HRESULT FileQueryInterface(void *This, const GUID *iid, void **out)
{
    return QueryInterface(FROM_FILE(This), iid, out);
}

static uint32_t FileAddRef(void *This)
{
    return AddRef(FROM_FILE(This));
}

static uint32_t FileRelease(void *This)
{
    return Release(FROM_FILE(This));
}

static HRESULT Load(void *This, const WCHAR *fileName, uint32_t mode)
{
    ShellLink *self = FROM_FILE(This);
    char path[PATH_CHARS * 4], lines[2][PATH_CHARS * 4];
    FILE *f;
    if (!ToUtf8(fileName, path, sizeof(path)) || !(f = OpenIgnoringCase(path)))
        return E_FAIL;
    WCHAR *fields[2] = { self->target, self->workingDirectory };
    for (int i = 0; i < 2; i++)
    {
        if (!fgets(lines[i], sizeof(lines[i]), f))
            lines[i][0] = 0;
        lines[i][strcspn(lines[i], "\n")] = 0;
        Convert("UTF-16LE", "UTF-8", lines[i], strlen(lines[i]), (char *)fields[i], PATH_CHARS * 2);
    }
    fclose(f);
    return S_OK;
}

static HRESULT Save(void *This, const WCHAR *fileName, int remember)
{
    ShellLink *self = FROM_FILE(This);
    char path[PATH_CHARS * 4], target[PATH_CHARS * 4], dir[PATH_CHARS * 4];
    FILE *f;
    if (!ToUtf8(fileName, path, sizeof(path)) || !ToUtf8(self->target, target, sizeof(target))
        || !ToUtf8(self->workingDirectory, dir, sizeof(dir)) || !(f = fopen(path, "w")))
        return E_FAIL;
    fprintf(f, "%s\n%s\n", target, dir);
    return fclose(f) == 0 ? S_OK : E_FAIL;
}

/* IUnknown, then IShellLinkW's slots in order: GetPath, GetIDList, SetIDList, GetDescription,
   SetDescription, GetWorkingDirectory, SetWorkingDirectory, GetArguments, SetArguments, GetHotkey,
   SetHotkey, GetShowCmd, SetShowCmd, GetIconLocation, SetIconLocation, SetRelativePath, Resolve,
   SetPath. */
static void *LinkVtbl[] =
{
    QueryInterface, AddRef, Release,
    GetPath, NotImpl, NotImpl, NotImpl, NotImpl, NotImpl, SetWorkingDirectory, NotImpl, NotImpl,
    NotImpl, NotImpl, NotImpl, NotImpl, NotImpl, NotImpl, NotImpl, NotImpl, SetPath,
};

/* IUnknown, then GetClassID, IsDirty, Load, Save, SaveCompleted, GetCurFile. */
static void *FileVtbl[] =
{
    FileQueryInterface, FileAddRef, FileRelease,
    NotImpl, NotImpl, Load, Save, NotImpl, NotImpl,
};

HRESULT CoCreateInstance(const GUID *clsid, void *outer, uint32_t context, const GUID *iid, void **out)
{
    *out = NULL;
    if (memcmp(clsid, &CLSID_ShellLink, sizeof(GUID)))
        return REGDB_E_CLASSNOTREG;
    ShellLink *self = calloc(1, sizeof(ShellLink));
    self->linkVtbl = LinkVtbl;
    self->fileVtbl = FileVtbl;
    HRESULT hr = QueryInterface(self, iid, out);
    if (hr != S_OK)
        free(self);
    return hr;
}
