/* Stand-in for Windows on Linux: the advapi32 (service control manager), user32
 * (SystemParametersInfoW, ExitWindowsEx) and ole32 (CoUninitialize) functions that
 * Minimalist calls, built into libwinstub.so and mapped by App.config's dllmap.
 * Its state is kept in plain-text files in the folder named by MINIMALIST_STANDIN
 * (the current folder when unset):
 *   services.txt     one service a line: name start-type state (2 auto, 3 manual, 4 disabled; 1 stopped, 4 running)
 *   settings.txt     one setting a line: SPI get-action value
 *   exitwindows.log  one line for each ExitWindowsEx request; this machine is not logged off or restarted */
#include <errno.h>
#include <fcntl.h>
#include <pthread.h>
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/file.h>
#include <unistd.h>

#define MAX_ENTRIES 1024
#define SERVICE_STOPPED 1
#define SERVICE_RUNNING 4
#define SERVICE_DISABLED 4
#define SERVICE_NO_CHANGE 0xFFFFFFFFu
#define ERROR_INSUFFICIENT_BUFFER 122
#define ERROR_INVALID_HANDLE 6
#define ERROR_INVALID_PARAMETER 87
#define ERROR_SERVICE_ALREADY_RUNNING 1056
#define ERROR_SERVICE_DISABLED 1058
#define ERROR_SERVICE_DOES_NOT_EXIST 1060
#define ERROR_SERVICE_NOT_ACTIVE 1062

typedef struct { char name[256]; uint32_t first, second; int numbers; } entry;
typedef struct { int scm; char name[256]; } handle;
typedef struct { uint32_t type, currentState, controlsAccepted, win32ExitCode, serviceExitCode, checkPoint, waitHint; } service_status;
typedef struct { uint32_t serviceType, startType, errorControl; void *binaryPathName, *loadOrderGroup; uint32_t tagId; void *dependencies, *serviceStartName, *displayName; } service_config;

static pthread_mutex_t lock = PTHREAD_MUTEX_INITIALIZER;
static handle scm = { 1, "" };

static void file_path(char *path, const char *file)
{
    const char *dir = getenv("MINIMALIST_STANDIN");
    snprintf(path, 4096, "%s/%s", dir && *dir ? dir : ".", file);
}

/* Opens and locks one of the folder's files, against other threads and processes, and reads its entries. */
static int load(const char *file, entry *entries, int *count)
{
    char path[4096], line[512];
    int fd;
    FILE *f;
    file_path(path, file);
    pthread_mutex_lock(&lock);
    fd = open(path, O_RDWR | O_CREAT, 0644);
    if (fd < 0)
    {
        pthread_mutex_unlock(&lock);
        return -1;
    }
    flock(fd, LOCK_EX);
    f = fdopen(dup(fd), "r");
    *count = 0;
    while (f && *count < MAX_ENTRIES && fgets(line, sizeof line, f))
    {
        entry *e = &entries[*count];
        e->numbers = sscanf(line, "%255s %i %i", e->name, &e->first, &e->second) - 1;
        if (e->numbers > 0)
            (*count)++;
    }
    if (f)
        fclose(f);
    return fd;
}

/* Writes the entries back when save is set, then unlocks. */
static void store(int fd, entry *entries, int count, int save)
{
    if (save)
    {
        FILE *f = fdopen(dup(fd), "w");
        ftruncate(fd, 0);
        lseek(fd, 0, SEEK_SET);
        for (int i = 0; i < count; i++)
            fprintf(f, entries[i].numbers > 1 ? "%s %u %u\n" : "%s %u\n", entries[i].name, entries[i].first, entries[i].second);
        fclose(f);
    }
    flock(fd, LOCK_UN);
    close(fd);
    pthread_mutex_unlock(&lock);
}

static void narrow(const uint16_t *wide, char *name)
{
    int i = 0;
    while (wide[i] && i < 255)
    {
        name[i] = (char)wide[i];
        i++;
    }
    name[i] = 0;
}

static entry *find(entry *entries, int count, const char *name)
{
    for (int i = 0; i < count; i++)
        if (!strcasecmp(entries[i].name, name))
            return &entries[i];
    return NULL;
}

/* Runs one service operation under the lock: op gets the service's entry and returns 0 or a Win32 error. */
static int with_service(handle *h, int (*op)(entry *, void *), void *arg)
{
    static entry entries[MAX_ENTRIES];
    int count, e, fd;
    entry *s;
    if (!h || h->scm)
    {
        errno = ERROR_INVALID_HANDLE;
        return 0;
    }
    fd = load("services.txt", entries, &count);
    if (fd < 0)
        return 0;
    s = find(entries, count, h->name);
    e = s ? op(s, arg) : ERROR_SERVICE_DOES_NOT_EXIST;
    store(fd, entries, count, e == 0);
    errno = e;
    return e == 0;
}

void *OpenSCManagerW(void *machineName, void *databaseName, uint32_t access)
{
    return &scm;
}

void *OpenServiceW(handle *hSCManager, const uint16_t *serviceName, uint32_t access)
{
    static entry entries[MAX_ENTRIES];
    char name[256];
    handle *h;
    entry *s;
    int count, fd;
    if (hSCManager != &scm)
    {
        errno = ERROR_INVALID_HANDLE;
        return NULL;
    }
    narrow(serviceName, name);
    fd = load("services.txt", entries, &count);
    if (fd < 0)
        return NULL;
    s = find(entries, count, name);
    h = s ? calloc(1, sizeof *h) : NULL;
    if (h)
        strcpy(h->name, s->name);
    store(fd, entries, count, 0);
    errno = h ? 0 : ERROR_SERVICE_DOES_NOT_EXIST;
    return h;
}

int CloseServiceHandle(handle *h)
{
    if (h && !h->scm)
        free(h);
    return h != NULL;
}

static int query_status(entry *s, void *status)
{
    memset(status, 0, sizeof(service_status));
    ((service_status *)status)->type = 0x10;
    ((service_status *)status)->currentState = s->second;
    return 0;
}

int QueryServiceStatus(handle *h, service_status *status)
{
    return with_service(h, query_status, status);
}

static int query_config(entry *s, void *config)
{
    memset(config, 0, sizeof(service_config));
    ((service_config *)config)->serviceType = 0x10;
    ((service_config *)config)->startType = s->first;
    ((service_config *)config)->errorControl = 1;
    return 0;
}

int QueryServiceConfigW(handle *h, service_config *config, uint32_t bufSize, uint32_t *bytesNeeded)
{
    *bytesNeeded = sizeof(service_config);
    if (bufSize < sizeof(service_config))
    {
        errno = ERROR_INSUFFICIENT_BUFFER;
        return 0;
    }
    return with_service(h, query_config, config);
}

static int change_start_type(entry *s, void *startType)
{
    if (*(uint32_t *)startType != SERVICE_NO_CHANGE)
        s->first = *(uint32_t *)startType;
    return 0;
}

int ChangeServiceConfigW(handle *h, uint32_t serviceType, uint32_t startType, uint32_t errorControl,
    void *binaryPathName, void *loadOrderGroup, void *tagId, void *dependencies,
    void *serviceStartName, void *password, void *displayName)
{
    return with_service(h, change_start_type, &startType);
}

static int stop(entry *s, void *status)
{
    if (s->second == SERVICE_STOPPED)
        return ERROR_SERVICE_NOT_ACTIVE;
    s->second = SERVICE_STOPPED;
    return query_status(s, status);
}

int ControlService(handle *h, uint32_t control, service_status *status)
{
    if (control != 1)
    {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    return with_service(h, stop, status);
}

static int start(entry *s, void *unused)
{
    if (s->first == SERVICE_DISABLED)
        return ERROR_SERVICE_DISABLED;
    if (s->second == SERVICE_RUNNING)
        return ERROR_SERVICE_ALREADY_RUNNING;
    s->second = SERVICE_RUNNING;
    return 0;
}

int StartServiceW(handle *h, uint32_t numServiceArgs, void *serviceArgVectors)
{
    return with_service(h, start, NULL);
}

/* A SET stores what its GET returns: 0x1000-0x1FFF pass a BOOL as pvParam, get = set - 1;
 * 0x25 (drag full windows) passes it as uiParam, read by 0x26; 0x49 and 0x48 use ANIMATIONINFO {cbSize, iMinAnimate}. */
int SystemParametersInfoW(uint32_t action, uint32_t uiParam, void *pvParam, uint32_t winIni)
{
    static entry entries[MAX_ENTRIES];
    char key[16];
    int count, fd, set = 1, value = 0;
    uint32_t get;
    entry *e;
    if (action >= 0x1000 && action <= 0x1FFF)
    {
        set = action & 1;
        get = action & ~1u;
        value = (int)(intptr_t)pvParam;
    }
    else if (action == 0x25 || action == 0x26)
    {
        set = action == 0x25;
        get = 0x26;
        value = (int)uiParam;
    }
    else if (action == 0x48 || action == 0x49)
    {
        set = action == 0x49;
        get = 0x48;
        value = pvParam ? ((int32_t *)pvParam)[1] : 0;
    }
    else
    {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    if (!set && !pvParam)
    {
        errno = ERROR_INVALID_PARAMETER;
        return 0;
    }
    fd = load("settings.txt", entries, &count);
    if (fd < 0)
        return 0;
    snprintf(key, sizeof key, "%#x", get);
    e = find(entries, count, key);
    if (set)
    {
        if (!e && count < MAX_ENTRIES)
        {
            e = &entries[count++];
            strcpy(e->name, key);
            e->numbers = 1;
        }
        if (e)
            e->first = value != 0;
    }
    else
        ((int32_t *)pvParam)[get == 0x48] = e ? (int32_t)e->first : 0;
    store(fd, entries, count, set);
    return 1;
}

int ExitWindowsEx(uint32_t flags, uint32_t reason)
{
    char path[4096];
    FILE *f;
    const char *request = (flags & 0xB) == 0 ? "log off" : (flags & 0xB) == 2 ? "restart" : "shut down";
    file_path(path, "exitwindows.log");
    pthread_mutex_lock(&lock);
    f = fopen(path, "a");
    if (f)
    {
        fprintf(f, "%s flags=%#x reason=%#x\n", request, flags, reason);
        fclose(f);
    }
    pthread_mutex_unlock(&lock);
    return f != NULL;
}

void CoUninitialize(void)
{
}
