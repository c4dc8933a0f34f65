/*
 * Stand-in for Windows' kernel32 profile functions, for machines without Windows.
 * It holds only the two that TIniFileHandler calls through [DllImport("kernel32")], with the
 * parameters and return types of those imports, and does the real work on the INI file named by
 * the last parameter. src/EMS.Lib.csproj builds it with gcc into libkernel32.so beside EMS.Lib.dll,
 * where Mono looks for it. Windows keeps its own kernel32.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <ctype.h>

/* Offsets into the file's text; -1 where the section or the key is missing. */
struct spot
{
    long sec_end;   /* just past the section's last non-blank line */
    long vstart;    /* the key's value, spaces trimmed */
    long vend;
};

/* The path as the library writes it, with Windows' backslashes turned into slashes. */
static char *unix_path(const char *path)
{
    char *p = strdup(path), *c;
    for (c = p; *c; c++)
        if (*c == '\\')
            *c = '/';
    return p;
}

/* The whole file as a string, or "" when it can't be read. */
static char *load(const char *path, long *n)
{
    FILE *f = fopen(path, "rb");
    long len = 0;
    char *text;
    if (f && fseek(f, 0, SEEK_END) == 0 && (len = ftell(f)) > 0)
        rewind(f);
    else
        len = 0;
    text = calloc(len + 1, 1);
    if (f)
    {
        len = (long)fread(text, 1, len, f);
        fclose(f);
    }
    text[len] = 0;
    if (n)
        *n = len;
    return text;
}

static void trim(const char **a, const char **b)
{
    while (*a < *b && isspace((unsigned char)**a))
        (*a)++;
    while (*b > *a && isspace((unsigned char)(*b)[-1]))
        (*b)--;
}

/* Whether the text from a to b names name, without regard to case. */
static int same(const char *a, const char *b, const char *name)
{
    trim(&a, &b);
    return (size_t)(b - a) == strlen(name) && strncasecmp(a, name, b - a) == 0;
}

static struct spot find(const char *text, const char *section, const char *key)
{
    struct spot s = { -1, -1, -1 };
    int in = 0;
    const char *p = text;
    while (*p)
    {
        const char *eol = strchr(p, '\n');
        const char *next = eol ? eol + 1 : p + strlen(p);
        const char *a = p, *b = eol ? eol : next, *c;
        trim(&a, &b);
        if (a < b && *a == '[')
        {
            if (in)
                break;
            c = memchr(a, ']', b - a);
            in = c && same(a + 1, c, section);
            if (in)
                s.sec_end = next - text;
        }
        else if (in && a < b)
        {
            s.sec_end = next - text;
            c = memchr(a, '=', b - a);
            if (c && same(a, c, key))
            {
                a = c + 1;
                trim(&a, &b);
                s.vstart = a - text;
                s.vend = b - text;
                return s;
            }
        }
        p = next;
    }
    return s;
}

int GetPrivateProfileString(const char *section, const char *key, const char *def,
                            char *retVal, int size, const char *filePath)
{
    char *path = unix_path(filePath);
    char *text = load(path, NULL);
    struct spot s = find(text, section, key);
    const char *from = def ? def : "";
    long len = (long)strlen(from);
    if (s.vstart >= 0)
    {
        from = text + s.vstart;
        len = s.vend - s.vstart;
    }
    if (len > size - 1)
        len = size > 0 ? size - 1 : 0;
    if (size > 0)
    {
        memcpy(retVal, from, len);
        retVal[len] = 0;
    }
    free(text);
    free(path);
    return (int)len;
}

long WritePrivateProfileString(const char *section, const char *key, const char *val,
                               const char *filePath)
{
    char *path = unix_path(filePath);
    long n;
    char *text = load(path, &n);
    struct spot s = find(text, section, key);
    FILE *f = fopen(path, "wb");
    long ok = 0;
    if (f)
    {
        if (s.vstart >= 0)
        {
            fwrite(text, 1, s.vstart, f);
            fprintf(f, "%s%s", val, text + s.vend);
        }
        else if (s.sec_end >= 0)
        {
            fwrite(text, 1, s.sec_end, f);
            fprintf(f, "%s%s=%s\n%s", text[s.sec_end - 1] == '\n' ? "" : "\n", key, val, text + s.sec_end);
        }
        else
            fprintf(f, "%s%s[%s]\n%s=%s\n", text, n > 0 && text[n - 1] != '\n' ? "\n" : "", section, key, val);
        ok = fclose(f) == 0;
    }
    free(text);
    free(path);
    return ok;
}
