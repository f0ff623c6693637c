/*
 * Plain stand-in for the maker's native FCMX.dll (conversion between the FcmxData
 * protobuf message and its .fcmx XML text), which is not available here.
 * The XML travels inside FcmxData.Data, so both directions hand the serialized
 * message back unchanged: Fcmx_FromXml followed by Fcmx_ToXml returns the same XML.
 */
#include <stdlib.h>
#include <string.h>

#if defined(_WIN32)
#define FCMX_EXPORT __declspec(dllexport)
#else
#define FCMX_EXPORT __attribute__((visibility("default")))
#endif

static void copy_message(const unsigned char *bytes, int length, unsigned char **dest, int *destLength)
{
    *dest = (unsigned char *)malloc(length > 0 ? (size_t)length : 1);
    if (*dest == NULL) {
        *destLength = 0;
        return;
    }
    if (length > 0)
        memcpy(*dest, bytes, (size_t)length);
    *destLength = length;
}

FCMX_EXPORT void FreeMemory(void **ptr)
{
    free(*ptr);
    *ptr = NULL;
}

FCMX_EXPORT void Fcmx_ToXml(const unsigned char *bytes, int length, unsigned char **dest, int *destLength)
{
    copy_message(bytes, length, dest, destLength);
}

FCMX_EXPORT void Fcmx_FromXml(const unsigned char *bytes, int length, unsigned char **dest, int *destLength)
{
    copy_message(bytes, length, dest, destLength);
}
