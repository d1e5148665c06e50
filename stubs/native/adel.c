/* Stand-in for the Adel lock system's encoder library (AdelDll\MainDll.dll, used by 011 SolberexAdelCardInterface),
 * built as libMainDll.so; Enterprise.dll.config maps the DllImport name to it. The encoder is a file: every call is
 * appended as one line to $ENTERPRISE_KEYCARD_FILE (default /tmp/enterprise-keycards.txt). NewKey and Dupkey need
 * Init first (else 20, "Not calling init function") and answer $ENTERPRISE_ADEL_STATUS, the code the encoder gives
 * for the card (default 0, card written). Strings come as ANSI char arrays. Only the calls the suite makes are here. */
#include <stdarg.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>

static int initialised;
static int64_t cards;

static void record(const char *format, ...)
{
    const char *path = getenv("ENTERPRISE_KEYCARD_FILE");
    FILE *file = fopen(path && *path ? path : "/tmp/enterprise-keycards.txt", "a");
    va_list args;
    if (!file) return;
    va_start(args, format);
    vfprintf(file, format, args);
    va_end(args);
    fputc('\n', file);
    fclose(file);
}

static const char *text(const char *s) { return s ? s : ""; }

static int status(void)
{
    const char *value = getenv("ENTERPRISE_ADEL_STATUS");
    return value ? atoi(value) : 0;
}

int Init(int software, const char *server, const char *username, int port, int encoders, int tmencoder)
{
    record("Init software=%d server=%s username=%s port=%d encoders=%d tmencoder=%d",
           software, text(server), text(username), port, encoders, tmencoder);
    initialised = 1;
    return 0;
}

int endsession(void)
{
    record("endsession");
    initialised = 0;
    return 0;
}

static int key(const char *call, const char *room, const char *gate, const char *stime, const char *guestname,
               const char *guestid, int overflag, int64_t *cardno)
{
    int result = initialised ? status() : 20;
    if (result == 0) *cardno = ++cards;
    record("%s room=%s gate=%s time=%s guest=%s guestid=%s overflag=%d result=%d",
           call, text(room), text(gate), text(stime), text(guestname), text(guestid), overflag, result);
    return result;
}

int NewKey(const char *room, const char *gate, const char *stime, const char *guestname, const char *guestid,
           int overflag, int64_t *cardno, const char *track1, const char *track2, int breakfast)
{
    return key("NewKey", room, gate, stime, guestname, guestid, overflag, cardno);
}

int Dupkey(const char *room, const char *gate, const char *stime, const char *guestname, const char *guestid,
           int overflag, int64_t *cardno, const char *track1, const char *track2)
{
    return key("Dupkey", room, gate, stime, guestname, guestid, overflag, cardno);
}
