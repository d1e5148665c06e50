/* Stand-in for Simple MAPI (MAPI32.DLL), built as libmapi32.so, which Mono loads in its place
 * (dllmap in Enterprise.dll.config). Nothing is sent: MAPISendMail writes each message it is given,
 * as a plain RFC 822 text file, to the folder $ENTERPRISE_MAIL_DIR (default /tmp/enterprise-mail).
 * Only the call the suite makes is here. */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>
#include <time.h>
#include <unistd.h>

#define SUCCESS_SUCCESS 0
#define MAPI_E_FAILURE 2
#define MAPI_E_ATTACHMENT_NOT_FOUND 11
#define MAPI_TO 1
#define MAPI_CC 2
#define MAPI_BCC 3

typedef struct {
    uint32_t ulReserved, ulRecipClass;
    char *lpszName, *lpszAddress;
    uint32_t ulEIDSize;
    void *lpEntryID;
} MapiRecipDesc;

typedef struct {
    uint32_t ulReserved, flFlags, nPosition;
    char *lpszPathName, *lpszFileName;
    void *lpFileType;
} MapiFileDesc;

typedef struct {
    uint32_t ulReserved;
    char *lpszSubject, *lpszNoteText, *lpszMessageType, *lpszDateReceived, *lpszConversationID;
    uint32_t flFlags;
    MapiRecipDesc *lpOriginator;
    uint32_t nRecipCount;
    MapiRecipDesc *lpRecips;
    uint32_t nFileCount;
    MapiFileDesc *lpFiles;
} MapiMessage;

static void write_recipients(FILE *f, const char *header, const MapiMessage *msg, uint32_t recipClass)
{
    int first = 1;
    for (uint32_t i = 0; i < msg->nRecipCount; i++) {
        const MapiRecipDesc *r = &msg->lpRecips[i];
        const char *address = r->lpszAddress ? r->lpszAddress : r->lpszName;
        if (r->ulRecipClass != recipClass || !address) continue;
        if (strncmp(address, "SMTP:", 5) == 0) address += 5;
        fprintf(f, "%s%s", first ? header : ", ", address);
        first = 0;
    }
    if (!first) fputs("\n", f);
}

/* Attachment paths come as Windows paths: the folders are separated by '/' here. */
static int readable(const char *windowsPath)
{
    char local[1024];
    size_t n = 0;
    for (; windowsPath[n] && n < sizeof(local) - 1; n++)
        local[n] = windowsPath[n] == '\\' ? '/' : windowsPath[n];
    local[n] = 0;
    return access(local, R_OK) == 0;
}

uint32_t MAPISendMail(uintptr_t session, uintptr_t uiParam, MapiMessage *msg, uint32_t flags, uint32_t reserved)
{
    static unsigned counter = 0;
    const char *dir = getenv("ENTERPRISE_MAIL_DIR");
    char path[1024];
    FILE *f;
    time_t now = time(NULL);
    char date[64];

    if (!msg) return MAPI_E_FAILURE;
    for (uint32_t i = 0; i < msg->nFileCount; i++)
        if (!msg->lpFiles[i].lpszPathName || !readable(msg->lpFiles[i].lpszPathName))
            return MAPI_E_ATTACHMENT_NOT_FOUND;
    if (!dir || !*dir) dir = "/tmp/enterprise-mail";
    mkdir(dir, 0777);
    snprintf(path, sizeof(path), "%s/%ld-%d-%u.eml", dir, (long)now, (int)getpid(), counter++);
    f = fopen(path, "w");
    if (!f) return MAPI_E_FAILURE;
    strftime(date, sizeof(date), "%a, %d %b %Y %H:%M:%S %z", localtime(&now));
    fprintf(f, "Date: %s\n", date);
    write_recipients(f, "To: ", msg, MAPI_TO);
    write_recipients(f, "Cc: ", msg, MAPI_CC);
    write_recipients(f, "Bcc: ", msg, MAPI_BCC);
    fprintf(f, "Subject: %s\n", msg->lpszSubject ? msg->lpszSubject : "");
    if (flags & 0x8) fputs("X-MAPI-Dialog: yes\n", f);
    for (uint32_t i = 0; i < msg->nFileCount; i++)
        fprintf(f, "X-Attachment: %s\n", msg->lpFiles[i].lpszPathName);
    fprintf(f, "\n%s\n", msg->lpszNoteText ? msg->lpszNoteText : "");
    return fclose(f) == 0 ? SUCCESS_SUCCESS : MAPI_E_FAILURE;
}
