/*
 * Small working replacement for the maker's ShapeEngineC native library: image trace.
 * The image file is decoded, split into layers (colour clusters, or foreground against the
 * background), and each layer's 4-connected areas are followed along their pixel edges into
 * closed outlines (outside path + hole paths), simplified, and handed back in 1/100 mm units
 * as straight-segment Bezier arrays. All returned memory is malloc'd; the caller frees it.
 */
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include "shapeengine.h"

typedef struct { int x, y; } IPt;
typedef struct { IPt *p; int n, cap; double area; int comp; } Loop;

typedef struct {
    double sx, sy;           /* unit per pixel */
    double tol, minpix;      /* simplification tolerance, smallest area kept (pixels) */
    int holes;
} TraceOpt;

static void loop_add(Loop *l, int x, int y)
{
    if (l->n == l->cap) {
        l->cap = l->cap ? l->cap * 2 : 64;
        l->p = (IPt *)realloc(l->p, sizeof(IPt) * l->cap);
    }
    l->p[l->n].x = x;
    l->p[l->n].y = y;
    l->n++;
}

static double seg_dist(IPt a, IPt b, IPt p)
{
    double dx = b.x - a.x, dy = b.y - a.y, l = hypot(dx, dy);
    if (l == 0)
        return hypot(p.x - a.x, p.y - a.y);
    return fabs(dx * (p.y - a.y) - dy * (p.x - a.x)) / l;
}

/* Douglas-Peucker between keep[i] and keep[j] (indices into the loop, j may pass the end) */
static void dp(const Loop *l, int i, int j, double tol, char *keep)
{
    int k, best = -1;
    double bd = tol;
    for (k = i + 1; k < j; k++) {
        double d = seg_dist(l->p[i % l->n], l->p[j % l->n], l->p[k % l->n]);
        if (d > bd) {
            bd = d;
            best = k;
        }
    }
    if (best < 0)
        return;
    keep[best % l->n] = 1;
    dp(l, i, best, tol, keep);
    dp(l, best, j, tol, keep);
}

/* closed outline to a Bezier array of straight segments (control points on the ends) */
static void to_bez(const Loop *l, const TraceOpt *o, GEO_TR_FPointArray *out)
{
    char *keep = (char *)calloc(l->n, 1);
    int far = 0, i, n = 0, k;
    double fd = -1;
    for (i = 1; i < l->n; i++) {
        double d = hypot(l->p[i].x - l->p[0].x, l->p[i].y - l->p[0].y);
        if (d > fd) {
            fd = d;
            far = i;
        }
    }
    keep[0] = keep[far] = 1;
    dp(l, 0, far, o->tol, keep);
    dp(l, far, l->n, o->tol, keep);
    for (i = 0; i < l->n; i++)
        n += keep[i];
    if (n < 3) {
        memset(keep, 1, l->n);
        n = l->n;
    }
    out->pFPoint = (GEO_TR_FPoint *)malloc(sizeof(GEO_TR_FPoint) * 3 * n);
    out->nFPoint = out->nAlloc = 3 * n;
    out->bClosed = 1;
    for (i = 0, k = 0; i < l->n; i++) {
        int j;
        GEO_TR_FPoint a, b;
        if (!keep[i])
            continue;
        for (j = (i + 1) % l->n; !keep[j]; j = (j + 1) % l->n)
            ;
        a.fX = (float)(l->p[i].x * o->sx);
        a.fY = (float)(l->p[i].y * o->sy);
        b.fX = (float)(l->p[j].x * o->sx);
        b.fY = (float)(l->p[j].y * o->sy);
        out->pFPoint[k++] = a;
        out->pFPoint[k++] = a;
        out->pFPoint[k++] = b;
    }
    free(keep);
}

/*
 * Follows the boundaries of the set pixels of fg (w x h) into one TraceResions: one TraceRegion
 * per 4-connected area (outside path, hole paths when o->holes). Edges run clockwise on screen
 * (set pixels on the right); at a diagonal touch the right turn is taken. Returns the region count.
 */
static int trace_layer(unsigned char *fg, int w, int h, const TraceOpt *o, int id, TraceResions *res)
{
    int *comp = (int *)malloc(sizeof(int) * w * h), *size = NULL, *stack = (int *)malloc(sizeof(int) * w * h);
    int *outer, ncomp = 0, i, x, y, nloops = 0, caploops = 0, nreg = 0;
    int W = w + 1, V = (w + 1) * (h + 1);
    unsigned char *orig = (unsigned char *)calloc(V, 1), *rem;
    Loop *loops = NULL;
    static const int DX[4] = { 1, 0, -1, 0 }, DY[4] = { 0, 1, 0, -1 };

    memset(res, 0, sizeof *res);
    res->id = id;
    for (i = 0; i < w * h; i++)
        comp[i] = -1;
    for (i = 0; i < w * h; i++) {
        int sp = 0, cnt = 0;
        if (!fg[i] || comp[i] >= 0)
            continue;
        if ((ncomp & (ncomp - 1)) == 0)
            size = (int *)realloc(size, sizeof(int) * (ncomp ? 2 * ncomp : 1));
        comp[i] = ncomp;
        stack[sp++] = i;
        while (sp > 0) {
            int q = stack[--sp], qx = q % w, qy = q / w, d;
            cnt++;
            for (d = 0; d < 4; d++) {
                int nx = qx + DX[d], ny = qy + DY[d];
                if (nx >= 0 && ny >= 0 && nx < w && ny < h && fg[ny * w + nx] && comp[ny * w + nx] < 0) {
                    comp[ny * w + nx] = ncomp;
                    stack[sp++] = ny * w + nx;
                }
            }
        }
        size[ncomp++] = cnt;
    }
    for (i = 0; i < w * h; i++)
        if (fg[i] && size[comp[i]] < o->minpix)
            fg[i] = 0;
#define SET(px, py) ((px) >= 0 && (py) >= 0 && (px) < w && (py) < h && fg[(py) * w + (px)])
    for (y = 0; y < h; y++)
        for (x = 0; x < w; x++) {
            if (!fg[y * w + x])
                continue;
            if (!SET(x, y - 1)) orig[y * W + x] |= 1;             /* E along the top */
            if (!SET(x + 1, y)) orig[y * W + x + 1] |= 2;         /* S down the right */
            if (!SET(x, y + 1)) orig[(y + 1) * W + x + 1] |= 4;   /* W along the bottom */
            if (!SET(x - 1, y)) orig[(y + 1) * W + x] |= 8;       /* N up the left */
        }
    rem = (unsigned char *)malloc(V);
    memcpy(rem, orig, V);
    for (i = 0; i < V; i++) {
        while (rem[i]) {
            int d0 = 0, d, v = i, px, py;
            Loop l;
            memset(&l, 0, sizeof l);
            while (!(rem[i] & (1 << d0)))
                d0++;
            d = d0;
            rem[v] &= ~(1 << d);
            loop_add(&l, v % W, v / W);
            for (;;) {
                int nd;
                v += DX[d] + DY[d] * W;
                nd = (orig[v] & (orig[v] - 1)) ? (d + 1) % 4 : 0;
                if (!(orig[v] & (orig[v] - 1)))
                    while (!(orig[v] & (1 << nd)))
                        nd++;
                if (v == i && nd == d0)
                    break;
                rem[v] &= ~(1 << nd);
                if (nd != d)
                    loop_add(&l, v % W, v / W);
                d = nd;
            }
            for (l.area = 0, d = 0; d < l.n; d++) {
                IPt a = l.p[d], b = l.p[(d + 1) % l.n];
                l.area += (double)a.x * b.y - (double)b.x * a.y;
            }
            l.area /= 2;
            px = i % W - (d0 == 1 || d0 == 2);
            py = i / W - (d0 == 2 || d0 == 3);
            l.comp = comp[py * w + px];
            if (nloops == caploops) {
                caploops = caploops ? caploops * 2 : 16;
                loops = (Loop *)realloc(loops, sizeof(Loop) * caploops);
            }
            loops[nloops++] = l;
        }
    }
#undef SET
    outer = (int *)malloc(sizeof(int) * (ncomp + 1));
    for (i = 0; i < ncomp; i++)
        outer[i] = -1;
    for (i = 0; i < nloops; i++)
        if (loops[i].area > 0)
            outer[loops[i].comp] = i;
    for (i = 0; i < ncomp; i++)
        if (outer[i] >= 0)
            nreg++;
    if (nreg > 0)
        res->pRegion = (TraceRegion **)malloc(sizeof(TraceRegion *) * nreg);
    for (i = 0; i < ncomp; i++) {
        TraceRegion *r;
        int k, nh = 0;
        if (outer[i] < 0)
            continue;
        r = (TraceRegion *)calloc(1, sizeof(TraceRegion));
        r->id = id;
        to_bez(&loops[outer[i]], o, &r->OutsidePath.BezPath);
        for (k = 0; o->holes && k < nloops; k++)
            if (loops[k].comp == i && loops[k].area < 0 && -loops[k].area >= o->minpix)
                nh++;
        if (nh > 0) {
            r->InsidePaths.pPath = (TRPath *)calloc(nh, sizeof(TRPath));
            for (k = 0; k < nloops; k++)
                if (loops[k].comp == i && loops[k].area < 0 && -loops[k].area >= o->minpix)
                    to_bez(&loops[k], o, &r->InsidePaths.pPath[r->InsidePaths.nPath++].BezPath);
            r->InsidePaths.nAlloc = r->InsidePaths.nPath;
        }
        res->pRegion[res->nRegion++] = r;
    }
    res->nAlloc = res->nRegion;
    for (i = 0; i < nloops; i++)
        free(loops[i].p);
    free(loops);
    free(outer);
    free(orig);
    free(rem);
    free(comp);
    free(size);
    free(stack);
    return nreg;
}

static void add_layer(TraceRegionsSet *set, TraceResions *layer)
{
    TraceResions *p;
    if (layer->nRegion == 0)
        return;
    p = (TraceResions *)malloc(sizeof *p);
    *p = *layer;
    set->pRegions = (TraceResions **)realloc(set->pRegions, sizeof(TraceResions *) * (set->nRegions + 1));
    set->pRegions[set->nRegions++] = p;
    set->nAlloc = set->nRegions;
}

/* RGB composited over white */
static unsigned char *to_rgb(const unsigned char *rgba, int n)
{
    unsigned char *rgb = (unsigned char *)malloc((size_t)n * 3);
    int i, c;
    for (i = 0; i < n; i++)
        for (c = 0; c < 3; c++)
            rgb[3 * i + c] = (unsigned char)((rgba[4 * i + c] * rgba[4 * i + 3] + 255 * (255 - rgba[4 * i + 3]) + 127) / 255);
    return rgb;
}

static int otsu(const double *hist, int nb)
{
    double total = 0, sum = 0, sumb = 0, wb = 0, best = -1;
    int i, t = 0;
    for (i = 0; i < nb; i++) {
        total += hist[i];
        sum += i * hist[i];
    }
    for (i = 0; i < nb; i++) {
        double wf, mb, mf, between;
        wb += hist[i];
        sumb += i * hist[i];
        wf = total - wb;
        if (wb == 0 || wf == 0)
            continue;
        mb = sumb / wb;
        mf = (sum - sumb) / wf;
        between = wb * wf * (mb - mf) * (mb - mf);
        if (between > best) {
            best = between;
            t = i;
        }
    }
    return t;
}

static double dist2(const unsigned char *p, const double *c)
{
    return (p[0] - c[0]) * (p[0] - c[0]) + (p[1] - c[1]) * (p[1] - c[1]) + (p[2] - c[2]) * (p[2] - c[2]);
}

static int nearest(const unsigned char *p, double cen[][3], int k)
{
    int c, best = 0;
    for (c = 1; c < k; c++)
        if (dist2(p, cen[c]) < dist2(p, cen[best]))
            best = c;
    return best;
}

static double min_area(float dpi)
{
    double pxmm = (dpi > 0 ? dpi : 96) / 25.4, a = pxmm * pxmm * 0.25;
    return a < 4 ? 4 : a;
}

static int preview_out(const unsigned char *rgba, int w, int h, int png, PreviewData *pv)
{
    pv->pPreviewData = png ? se_encode_png(rgba, w, h, &pv->nData) : se_encode_jpeg(rgba, w, h, &pv->nData);
    if (pv->pPreviewData == NULL)
        pv->nData = 0;
    return pv->pPreviewData != NULL;
}

/*
 * type: 2 (COLOR_OPTION) splits the mask rectangle into cluster_count colours (k-means);
 * otherwise (OUTLINE_OPTION) into foreground and background by an Otsu threshold of the
 * brightness, tracing outside paths only. The background is the layer most frequent on the
 * rectangle's border; m_IsRemoveBG leaves it out. Paths are relative to the mask's top-left.
 * The wrapper's call fills the 12th and 13th arguments with m_cluster_count, then m_type.
 */
SE_EXPORT int ImageTrace(unsigned char *imageFileBin, int imageByteNum, int input_w, int input_h,
                         int mask_x, int mask_y, int mask_w, int mask_h, float image_hdpi, float image_vdpi,
                         int m_IsRemoveBG, int cluster_count, int type, int *iErrCode,
                         TraceRegionsSet *TraceRegion_, PreviewData *TrecePreview, int preview, int IsPng)
{
    int w, h, x0, y0, x1, y1, k, i, x, y, bg = 0, ok = 1;
    unsigned char *rgba = se_decode_image(imageFileBin, imageByteNum, &w, &h), *rgb, *lab, *fg;
    double cen[20][3], *hist, *bcount;
    TraceOpt o;
    (void)input_w;
    (void)input_h;
    memset(TraceRegion_, 0, sizeof *TraceRegion_);
    memset(TrecePreview, 0, sizeof *TrecePreview);
    if (rgba == NULL) {
        *iErrCode = 1;
        return 0;
    }
    x0 = mask_x < 0 ? 0 : mask_x;
    y0 = mask_y < 0 ? 0 : mask_y;
    x1 = mask_w > 0 ? mask_x + mask_w : w;
    y1 = mask_h > 0 ? mask_y + mask_h : h;
    if (x1 > w) x1 = w;
    if (y1 > h) y1 = h;
    if (x0 >= x1 || y0 >= y1) {
        free(rgba);
        *iErrCode = 2;
        return 0;
    }
    rgb = to_rgb(rgba, w * h);
    lab = (unsigned char *)calloc((size_t)w * h, 1);
    if (type == 2) {
        /* k-means on a sample, starting from brightness quantiles */
        int n = 0, step, it, c, cnt[20];
        double sum[20][3];
        int *samp;
        k = cluster_count < 2 ? 2 : (cluster_count > 20 ? 20 : cluster_count);
        step = (int)ceil(sqrt((double)(x1 - x0) * (y1 - y0) / 40000.0));
        if (step < 1) step = 1;
        samp = (int *)malloc(sizeof(int) * ((x1 - x0) / step + 1) * ((y1 - y0) / step + 1));
        for (y = y0; y < y1; y += step)
            for (x = x0; x < x1; x += step)
                samp[n++] = y * w + x;
        /* first centre the mean colour, each next one the sample farthest from those chosen */
        memset(cen, 0, sizeof cen);
        for (i = 0; i < n; i++)
            for (x = 0; x < 3; x++)
                cen[0][x] += rgb[3 * (size_t)samp[i] + x] / (double)n;
        for (c = 1; c < k; c++) {
            double fd = -1;
            int far = 0;
            for (i = 0; i < n; i++) {
                unsigned char *p = rgb + 3 * (size_t)samp[i];
                double md = dist2(p, cen[nearest(p, cen, c)]);
                if (md > fd) { fd = md; far = i; }
            }
            for (x = 0; x < 3; x++)
                cen[c][x] = rgb[3 * (size_t)samp[far] + x];
        }
        for (it = 0; it <= 15; it++) {
            memset(sum, 0, sizeof sum);
            memset(cnt, 0, sizeof cnt);
            for (i = 0; i < n; i++) {
                unsigned char *p = rgb + 3 * (size_t)samp[i];
                int best = nearest(p, cen, k);
                cnt[best]++;
                sum[best][0] += p[0]; sum[best][1] += p[1]; sum[best][2] += p[2];
            }
            for (i = 0; i < k; i++)
                if (cnt[i] > 0) {
                    cen[i][0] = sum[i][0] / cnt[i]; cen[i][1] = sum[i][1] / cnt[i]; cen[i][2] = sum[i][2] / cnt[i];
                }
        }
        for (y = y0; y < y1; y++)
            for (x = x0; x < x1; x++) {
                lab[(size_t)y * w + x] = (unsigned char)nearest(rgb + 3 * ((size_t)y * w + x), cen, k);
            }
        free(samp);
    } else {
        int t;
        double s0[3] = { 0, 0, 0 }, s1[3] = { 0, 0, 0 }, n0 = 0, n1 = 0;
        k = 2;
        hist = (double *)calloc(766, sizeof(double));
        for (y = y0; y < y1; y++)
            for (x = x0; x < x1; x++) {
                unsigned char *p = rgb + 3 * ((size_t)y * w + x);
                hist[p[0] + p[1] + p[2]]++;
            }
        t = otsu(hist, 766);
        for (y = y0; y < y1; y++)
            for (x = x0; x < x1; x++) {
                unsigned char *p = rgb + 3 * ((size_t)y * w + x);
                int l = p[0] + p[1] + p[2] > t;
                lab[(size_t)y * w + x] = (unsigned char)l;
                for (i = 0; i < 3; i++) {
                    if (l) s1[i] += p[i]; else s0[i] += p[i];
                }
                if (l) n1++; else n0++;
            }
        for (i = 0; i < 3; i++) {
            cen[0][i] = n0 > 0 ? s0[i] / n0 : 0;
            cen[1][i] = n1 > 0 ? s1[i] / n1 : 255;
        }
        free(hist);
    }
    bcount = (double *)calloc(k, sizeof(double));
    for (x = x0; x < x1; x++) {
        bcount[lab[(size_t)y0 * w + x]]++;
        bcount[lab[(size_t)(y1 - 1) * w + x]]++;
    }
    for (y = y0; y < y1; y++) {
        bcount[lab[(size_t)y * w + x0]]++;
        bcount[lab[(size_t)y * w + x1 - 1]]++;
    }
    for (i = 1; i < k; i++)
        if (bcount[i] > bcount[bg])
            bg = i;
    free(bcount);

    if (preview) {
        for (y = y0; y < y1; y++)
            for (x = x0; x < x1; x++) {
                unsigned char *p = rgba + 4 * ((size_t)y * w + x);
                int l = lab[(size_t)y * w + x], removed = (type != 2 || m_IsRemoveBG) && l == bg;
                for (i = 0; i < 3; i++)
                    p[i] = removed ? 255 : (unsigned char)(cen[l][i] + 0.5);
                p[3] = 255;
            }
        ok = preview_out(rgba, w, h, IsPng, TrecePreview);
    } else {
        o.sx = 2540.0 / (image_hdpi > 0 ? image_hdpi : 96);
        o.sy = 2540.0 / (image_vdpi > 0 ? image_vdpi : 96);
        o.tol = 1.0;
        o.minpix = min_area(image_hdpi);
        o.holes = type == 2;
        fg = (unsigned char *)malloc((size_t)(x1 - x0) * (y1 - y0));
        for (i = 0; i < k; i++) {
            TraceResions layer;
            if ((type != 2 || m_IsRemoveBG) && i == bg)
                continue;
            for (y = y0; y < y1; y++)
                for (x = x0; x < x1; x++)
                    fg[(size_t)(y - y0) * (x1 - x0) + (x - x0)] = type == 2 ? lab[(size_t)y * w + x] == i : lab[(size_t)y * w + x] != bg;
            trace_layer(fg, x1 - x0, y1 - y0, &o, i, &layer);
            add_layer(TraceRegion_, &layer);
        }
        free(fg);
    }
    free(lab);
    free(rgb);
    free(rgba);
    if (!ok) {
        *iErrCode = 3;
        return 0;
    }
    *iErrCode = 0;
    return 1;
}

static int in_poly(const GEO_TR_FPointArray *pg, double x, double y)
{
    unsigned int i, j;
    int in = 0;
    for (i = 0, j = pg->nFPoint - 1; i < pg->nFPoint; j = i++) {
        GEO_TR_FPoint a = pg->pFPoint[i], b = pg->pFPoint[j];
        if ((a.fY > y) != (b.fY > y) && x < a.fX + (y - a.fY) * (b.fX - a.fX) / (b.fY - a.fY))
            in = !in;
    }
    return in;
}

/*
 * Object cut-out inside the polygon BasicMaskPoint (pixels): the background colour is the
 * median of the polygon's border pixels, the object is what differs from it by more than an
 * Otsu threshold of the colour distance; strokes of the hint mask (magenta: object, green:
 * background) override that. donut keeps the holes. *empty tells that no object was found.
 * Paths are in image coordinates; image_hdpi is the vertical, image_wdpi the horizontal dpi.
 */
static int fine_trace(const unsigned char *imageFileBin, int imageByteNum, const unsigned char *maskFileBin, int maskByteNum,
                      float image_hdpi, float image_wdpi, GEO_TR_FPointArray BasicMaskPoint, int preview,
                      TraceRegionsSet *TraceRegion_, PreviewData *previewData, int donut, int smoothingLevel, int *empty)
{
    int w, h, mw = 0, mh = 0, x, y, i, c, nb = 0, t, ok = 1, found = 0;
    unsigned char *rgba = se_decode_image(imageFileBin, imageByteNum, &w, &h), *rgb, *roi, *fg, *mask = NULL;
    unsigned char bgc[3];
    int *ch;
    double hist[443];
    memset(TraceRegion_, 0, sizeof *TraceRegion_);
    memset(previewData, 0, sizeof *previewData);
    *empty = 0;
    if (rgba == NULL || BasicMaskPoint.pFPoint == NULL || BasicMaskPoint.nFPoint < 3) {
        free(rgba);
        return 0;
    }
    if (maskFileBin != NULL) {
        mask = se_decode_image(maskFileBin, maskByteNum, &mw, &mh);
        if (mask == NULL) {
            free(rgba);
            return 0;
        }
    }
    rgb = to_rgb(rgba, w * h);
    roi = (unsigned char *)malloc((size_t)w * h);
    fg = (unsigned char *)calloc((size_t)w * h, 1);
    for (y = 0; y < h; y++)
        for (x = 0; x < w; x++)
            roi[(size_t)y * w + x] = (unsigned char)in_poly(&BasicMaskPoint, x + 0.5, y + 0.5);
    ch = (int *)malloc(sizeof(int) * 3 * 256);
    memset(ch, 0, sizeof(int) * 3 * 256);
    for (y = 0; y < h; y++)
        for (x = 0; x < w; x++)
            if (roi[(size_t)y * w + x] && (x == 0 || y == 0 || x == w - 1 || y == h - 1 || !roi[(size_t)y * w + x - 1] ||
                                           !roi[(size_t)y * w + x + 1] || !roi[(size_t)(y - 1) * w + x] || !roi[(size_t)(y + 1) * w + x])) {
                for (c = 0; c < 3; c++)
                    ch[c * 256 + rgb[3 * ((size_t)y * w + x) + c]]++;
                nb++;
            }
    for (c = 0; c < 3; c++) {
        int acc = 0, v = 0;
        while (v < 255 && (acc += ch[c * 256 + v]) * 2 < nb)
            v++;
        bgc[c] = (unsigned char)v;
    }
    free(ch);
    memset(hist, 0, sizeof hist);
    for (i = 0; i < w * h; i++)
        if (roi[i]) {
            double d = 0;
            for (c = 0; c < 3; c++)
                d += (rgb[3 * i + c] - bgc[c]) * (double)(rgb[3 * i + c] - bgc[c]);
            hist[(int)sqrt(d)]++;
        }
    t = otsu(hist, 443);
    if (t < 24)
        t = 24;
    for (y = 0; y < h; y++)
        for (x = 0; x < w; x++) {
            size_t q = (size_t)y * w + x;
            double d = 0;
            if (!roi[q])
                continue;
            for (c = 0; c < 3; c++)
                d += (rgb[3 * q + c] - bgc[c]) * (double)(rgb[3 * q + c] - bgc[c]);
            fg[q] = sqrt(d) > t;
            if (mask != NULL) {
                const unsigned char *m = mask + 4 * ((size_t)(y * mh / h) * mw + (size_t)x * mw / w);
                if (m[0] > 127 && m[1] < 128 && m[2] > 127)
                    fg[q] = 1;
                else if (m[1] > 127 && m[0] < 128 && m[2] < 128)
                    fg[q] = 0;
            }
        }
    if (preview) {
        for (i = 0; i < w * h; i++)
            if (fg[i])
                found = 1;
            else
                for (c = 0; c < 3; c++)
                    rgba[4 * i + c] = (unsigned char)((rgb[3 * i + c] + 3 * 255) / 4);
        for (i = 0; i < w * h; i++)
            rgba[4 * i + 3] = 255;
        ok = preview_out(rgba, w, h, 1, previewData);
    } else {
        TraceOpt o;
        TraceResions layer;
        o.sx = 2540.0 / (image_wdpi > 0 ? image_wdpi : 96);
        o.sy = 2540.0 / (image_hdpi > 0 ? image_hdpi : 96);
        o.tol = 0.5 + 0.5 * (smoothingLevel < 0 ? 0 : smoothingLevel);
        o.minpix = min_area(image_wdpi);
        o.holes = donut;
        found = trace_layer(fg, w, h, &o, 0, &layer) > 0;
        add_layer(TraceRegion_, &layer);
    }
    *empty = !found;
    free(fg);
    free(roi);
    free(rgb);
    free(rgba);
    free(mask);
    return ok;
}

SE_EXPORT int FineObjectTrace(unsigned char *imageFileBin, int imageByteNum, int imageHeight, int imageWidth,
                              float image_hdpi, float image_wdpi, GEO_TR_FPointArray BasicMaskPoint, int preview,
                              TraceRegionsSet *TraceRegion_, PreviewData *previewData, int donut, int smoothingLevel, int *empty)
{
    (void)imageHeight;
    (void)imageWidth;
    return fine_trace(imageFileBin, imageByteNum, NULL, 0, image_hdpi, image_wdpi, BasicMaskPoint, preview,
                      TraceRegion_, previewData, donut, smoothingLevel, empty);
}

SE_EXPORT int FineObjectTraceAdv(unsigned char *imageFileBin, unsigned char *maskFileBin, int imageByteNum, int maskByteNum,
                                 int imageHeight, int imageWidth, float image_hdpi, float image_wdpi,
                                 GEO_TR_FPointArray BasicMaskPoint, int preview, TraceRegionsSet *TraceRegion_,
                                 PreviewData *previewData, int donut, int smoothingLevel, int *empty)
{
    (void)imageHeight;
    (void)imageWidth;
    return fine_trace(imageFileBin, imageByteNum, maskFileBin, maskByteNum, image_hdpi, image_wdpi, BasicMaskPoint, preview,
                      TraceRegion_, previewData, donut, smoothingLevel, empty);
}
