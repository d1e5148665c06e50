/* Stand-in for the USB cash drawer library USBCR.DLL, built as libUSBCR.DLL.so, which Mono loads in its place.
 * The drawer here is a file: each call the POS makes is appended as a line ("OpenUSB", "DrawerOpen 7",
 * "CloseUSB") to $ENTERPRISE_CASHDRAWER_FILE, or else to $ENTERPRISE_PRINTER_DIR/USBCR.drawer
 * (default /tmp/enterprise-printers/USBCR.drawer). OpenUSB answers 0, the library's success. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <sys/stat.h>

static int64_t record(const char *call, int64_t arg, int with_arg)
{
    char path[1024];
    const char *file = getenv("ENTERPRISE_CASHDRAWER_FILE");
    FILE *f;
    if (!file || !*file)
    {
        const char *dir = getenv("ENTERPRISE_PRINTER_DIR");
        if (!dir || !*dir) dir = "/tmp/enterprise-printers";
        mkdir(dir, 0777);
        snprintf(path, sizeof(path), "%s/USBCR.drawer", dir);
        file = path;
    }
    f = fopen(file, "a");
    if (!f) return -1;
    if (with_arg) fprintf(f, "%s %lld\n", call, (long long)arg); else fprintf(f, "%s\n", call);
    fclose(f);
    return 0;
}

int64_t OpenUSB(void) { return record("OpenUSB", 0, 0); }
int64_t CloseUSB(void) { return record("CloseUSB", 0, 0); }
int64_t DrawerOpen(int64_t id) { return record("DrawerOpen", id, 1); }
