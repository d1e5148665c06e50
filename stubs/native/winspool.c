/* Stand-in for the Windows print spooler (winspool.drv), built as libwinspool.drv.so, which Mono loads in its place.
 * A printer here is a file: every byte a program writes to printer NAME is appended to
 * $ENTERPRISE_PRINTER_DIR/NAME.prn (default /tmp/enterprise-printers). Only the calls the suite makes are here. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

typedef struct { FILE *file; } printer;

static void printer_path(const uint16_t *wide, char *path, size_t size)
{
    const char *dir = getenv("ENTERPRISE_PRINTER_DIR");
    char name[256];
    size_t n = 0;
    if (!dir || !*dir) dir = "/tmp/enterprise-printers";
    mkdir(dir, 0777);
    for (; wide && wide[n] && n < sizeof(name) - 1; n++)
        name[n] = (wide[n] < 128 && wide[n] != '/' && wide[n] != '\\') ? (char)wide[n] : '_';
    name[n] = 0;
    snprintf(path, size, "%s/%s.prn", dir, n ? name : "default");
}

int64_t OpenPrinter(const uint16_t *name, void **handle, void *defaults)
{
    char path[1024];
    printer *p;
    printer_path(name, path, sizeof(path));
    p = calloc(1, sizeof(printer));
    p->file = fopen(path, "ab");
    if (!p->file) { free(p); *handle = 0; return 0; }
    *handle = p;
    return 1;
}

int64_t StartDocPrinter(void *handle, int32_t level, void *docinfo) { return handle ? 1 : 0; }
int64_t StartPagePrinter(void *handle) { return handle ? 1 : 0; }
int64_t EndPagePrinter(void *handle) { return handle ? 1 : 0; }

int64_t EndDocPrinter(void *handle)
{
    if (!handle) return 0;
    fflush(((printer *)handle)->file);
    return 1;
}

int64_t WritePrinter(void *handle, const void *bytes, int32_t count, int32_t *written)
{
    size_t n;
    if (!handle || count < 0) { if (written) *written = 0; return 0; }
    n = fwrite(bytes, 1, (size_t)count, ((printer *)handle)->file);
    if (written) *written = (int32_t)n;
    return n == (size_t)count;
}

int64_t ClosePrinter(void *handle)
{
    if (!handle) return 0;
    fclose(((printer *)handle)->file);
    free(handle);
    return 1;
}
