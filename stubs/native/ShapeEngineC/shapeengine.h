/*
 * Small working replacement for the maker's ShapeEngineC native library:
 * the structs WrapShapeEngineC (010_ScanCanvasPCL) marshals, laid out as the C# side declares them.
 * Every array handed back is malloc'd here; the managed side frees it (Marshal.FreeCoTaskMem = free).
 */
#ifndef SHAPEENGINE_H
#define SHAPEENGINE_H

#if defined(_WIN32)
#define SE_EXPORT __declspec(dllexport)
#else
#define SE_EXPORT __attribute__((visibility("default")))
#endif

#define SE_PI 3.14159265358979323846

typedef struct { float fX, fY; } GEO_TR_FPoint;

typedef struct {
    GEO_TR_FPoint *pFPoint;
    unsigned int nFPoint;
    unsigned int nAlloc;
    int bClosed;
} GEO_TR_FPointArray;

typedef struct {
    GEO_TR_FPointArray **pFPointArray;
    unsigned int nFPointArray;
    unsigned int nAlloc;
} GEO_TR_FPointArrayArray;

typedef struct {
    GEO_TR_FPointArray BezPath;
    void *pAuxInfo;
} TRPath;

typedef struct {
    TRPath *pPath;
    unsigned int nPath;
    unsigned int nAlloc;
} TRPaths;

typedef struct {
    TRPath OutsidePath;
    TRPaths InsidePaths;
    int id;
} TraceRegion;

typedef struct {
    TraceRegion **pRegion;
    unsigned int nRegion;
    unsigned int nAlloc;
    int id;
} TraceResions;

typedef struct {
    TraceResions **pRegions;
    unsigned int nRegions;
    unsigned int nAlloc;
} TraceRegionsSet;

typedef struct {
    unsigned char *pPreviewData;
    unsigned int nData;
} PreviewData;

/* imageio.c: image file (PNG, JPEG, BMP) to RGBA 8-bit rows, and preview encoding */
unsigned char *se_decode_image(const unsigned char *data, int size, int *w, int *h);
unsigned char *se_encode_png(const unsigned char *rgba, int w, int h, unsigned int *size);
unsigned char *se_encode_jpeg(const unsigned char *rgba, int w, int h, unsigned int *size);

#endif
