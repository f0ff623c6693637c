/*
 * Plain stand-in for the maker's native libCanvasWorkspacelib.dylib, which gives the Mac
 * program the base URLs of its web services. Every URL comes from the setting
 * RENVELOR_SERVER_URL (the server's base URL; unset = this machine's stub server,
 * stubs/server) and all services live under that one base, whatever server number
 * (url_type) the caller asks for.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>

#if defined(_WIN32)
#define CW_EXPORT __declspec(dllexport)
#else
#define CW_EXPORT __attribute__((visibility("default")))
#endif

/* writes "<base>/" into url (size bytes, NUL included) */
static void server_url(char *url, int size)
{
    const char *base = getenv("RENVELOR_SERVER_URL");
    if (base == NULL || *base == '\0')
        base = "http://127.0.0.1:5000";
    size_t length = strlen(base);
    while (length > 0 && base[length - 1] == '/')
        length--;
    if (url != NULL && size > 0)
        snprintf(url, (size_t)size, "%.*s/", (int)length, base);
}

CW_EXPORT void GetURL(char *url, int size, int url_type)
{
    server_url(url, size);
}

CW_EXPORT void GetWebViewURL(char *url, int size, int url_type)
{
    server_url(url, size);
}

CW_EXPORT void GetNewsURL(char *url, int size, int url_type)
{
    server_url(url, size);
}
