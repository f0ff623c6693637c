/*
 * Plain stand-in for the maker's native DataTransfer.dll (USB transfer to the cutting
 * machine). The "machine" is the folder named by the setting RENVELOR_MACHINE_DIR:
 * what is sent is written into it (transfer.fcm, firmware.bin) and the firmware status
 * is read from its status.txt (four lines: machine number, version, spec, grade).
 * No folder means no machine is connected: ConnectionFail, as the device reports it.
 */
#include <stdint.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <sys/stat.h>

#if defined(_WIN32)
#define DT_EXPORT __declspec(dllexport)
#else
#define DT_EXPORT __attribute__((visibility("default")))
#endif

/* DataTransfer_TransferStatus */
enum { DT_SUCCESS, DT_NOT_ACCEPT, DT_INVALID_INPUT_DATA, DT_CONNECTION_FAIL, DT_MULTIPLE_CONNECTED, DT_TIMEOUT, DT_INTERNAL_ERROR };
/* DataTransfer_DataType, DataTransfer_LogLevel */
enum { DT_FCM_BINARY, DT_FIRMWARE };
enum { DT_LOG_TRACE, DT_LOG_DEBUG, DT_LOG_ERROR };

#define FIELD_SIZE 32
/* GetKindFirmStatus (Pack = 1) */
typedef struct {
    char machineNo[FIELD_SIZE];
    char versionNo[FIELD_SIZE];
    char spec[FIELD_SIZE];
    char grade[FIELD_SIZE];
} FirmStatus;

typedef int (*Logger)(int level, const char *function, unsigned int line, const char *message);
static Logger logger;

static void log_message(int level, const char *function, unsigned int line, const char *message, const char *path)
{
    char text[4200];
    snprintf(text, sizeof text, "%s %s", message, path);
    if (logger != NULL)
        logger(level, function, line, text);
}

/* the machine's folder joined with name into path; 0 when no machine is connected (no folder) */
static int machine_path(const char *name, char *path, size_t size)
{
    const char *dir = getenv("RENVELOR_MACHINE_DIR");
    struct stat info;
    snprintf(path, size, "%s/%s", dir != NULL ? dir : "", name);
    return dir != NULL && *dir != '\0' && stat(dir, &info) == 0 && (info.st_mode & S_IFMT) == S_IFDIR;
}

DT_EXPORT int DataTransfer_SetLogger(Logger callback)
{
    logger = callback;
    return DT_SUCCESS;
}

DT_EXPORT int DataTransfer_Send(int type, const unsigned char *data, unsigned int size, uint64_t timeout)
{
    char path[4096];
    FILE *file;
    if (data == NULL || size == 0 || (type != DT_FCM_BINARY && type != DT_FIRMWARE))
        return DT_INVALID_INPUT_DATA;
    if (!machine_path(type == DT_FCM_BINARY ? "transfer.fcm" : "firmware.bin", path, sizeof path)) {
        log_message(DT_LOG_ERROR, __func__, __LINE__, "no machine connected: no folder for", path);
        return DT_CONNECTION_FAIL;
    }
    if ((file = fopen(path, "wb")) == NULL) {
        log_message(DT_LOG_ERROR, __func__, __LINE__, "machine did not accept", path);
        return DT_NOT_ACCEPT;
    }
    size_t written = fwrite(data, 1, size, file);
    if (fclose(file) != 0 || written != size)
        return DT_INTERNAL_ERROR;
    log_message(DT_LOG_DEBUG, __func__, __LINE__, "sent to", path);
    return DT_SUCCESS;
}

DT_EXPORT int DataTransfer_Get(int kind, FirmStatus *status)
{
    char path[4096];
    char *fields[4];
    FILE *file;
    if (status == NULL || kind != 0)
        return DT_INVALID_INPUT_DATA;
    if (!machine_path("status.txt", path, sizeof path))
        return DT_CONNECTION_FAIL;
    memset(status, 0, sizeof *status);
    fields[0] = status->machineNo;
    fields[1] = status->versionNo;
    fields[2] = status->spec;
    fields[3] = status->grade;
    if ((file = fopen(path, "r")) != NULL) {
        for (int i = 0; i < 4 && fgets(fields[i], FIELD_SIZE, file) != NULL; i++)
            fields[i][strcspn(fields[i], "\r\n")] = '\0';
        fclose(file);
    }
    return DT_SUCCESS;
}
