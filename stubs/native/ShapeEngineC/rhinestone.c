/*
 * Small working replacement for the maker's ShapeEngineC native library: rhinestone placement.
 * Input: the shape's subpaths as cubic Bezier point arrays (closed: 3n points, open: 3n+1).
 * Output: stone centres in RSPointArray (malloc'd; the caller frees pFPoint). Returns 1 on success.
 * Pitch between stone centres = stone size + spacing. A fill keeps each stone inside the region:
 * its centre lies at least (radius -/+ dOffsetSpace, outward/inward) from the outline.
 */
#include <math.h>
#include <stdlib.h>
#include <string.h>
#include "shapeengine.h"

typedef struct { double x, y; } Pt;
typedef struct { Pt *p; int n, cap; int closed; } Poly;
typedef struct { Poly *v; int n; double minx, miny, maxx, maxy; } Shape;

static void poly_add(Poly *pl, double x, double y)
{
    if (pl->n == pl->cap) {
        pl->cap = pl->cap ? pl->cap * 2 : 64;
        pl->p = (Pt *)realloc(pl->p, sizeof(Pt) * pl->cap);
    }
    pl->p[pl->n].x = x;
    pl->p[pl->n].y = y;
    pl->n++;
}

static void shape_free(Shape *s)
{
    int i;
    for (i = 0; i < s->n; i++)
        free(s->v[i].p);
    free(s->v);
}

/* Bezier subpaths to polylines; a closed polyline does not repeat its first point */
static int flatten(const GEO_TR_FPointArrayArray *src, Shape *s)
{
    unsigned int k;
    memset(s, 0, sizeof *s);
    if (src == NULL || src->pFPointArray == NULL)
        return 0;
    s->v = (Poly *)calloc(src->nFPointArray + 1, sizeof(Poly));
    s->minx = s->miny = 1e300;
    s->maxx = s->maxy = -1e300;
    for (k = 0; k < src->nFPointArray; k++) {
        const GEO_TR_FPointArray *a = src->pFPointArray[k];
        Poly pl;
        unsigned int nseg, i;
        int j;
        if (a == NULL || a->pFPoint == NULL || a->nFPoint == 0)
            continue;
        memset(&pl, 0, sizeof pl);
        pl.closed = a->bClosed != 0;
        nseg = pl.closed ? a->nFPoint / 3 : (a->nFPoint - 1) / 3;
        poly_add(&pl, a->pFPoint[0].fX, a->pFPoint[0].fY);
        for (i = 0; i < nseg; i++) {
            const GEO_TR_FPoint *q = a->pFPoint;
            unsigned int e = 3 * i + 3;
            double x0 = q[3 * i].fX, y0 = q[3 * i].fY, x1 = q[3 * i + 1].fX, y1 = q[3 * i + 1].fY;
            double x2 = q[3 * i + 2].fX, y2 = q[3 * i + 2].fY, x3, y3, len;
            int steps;
            if (e >= a->nFPoint)
                e = 0;
            x3 = q[e].fX;
            y3 = q[e].fY;
            len = hypot(x1 - x0, y1 - y0) + hypot(x2 - x1, y2 - y1) + hypot(x3 - x2, y3 - y2);
            steps = (x1 == x0 && y1 == y0 && x2 == x3 && y2 == y3) ? 1 : (int)ceil(len / 5.0);
            if (steps < 1)
                steps = 1;
            if (steps > 200)
                steps = 200;
            for (j = 1; j <= steps; j++) {
                double t = (double)j / steps, u = 1 - t;
                poly_add(&pl, u * u * u * x0 + 3 * u * u * t * x1 + 3 * u * t * t * x2 + t * t * t * x3,
                         u * u * u * y0 + 3 * u * u * t * y1 + 3 * u * t * t * y2 + t * t * t * y3);
            }
        }
        if (pl.closed && pl.n > 1 && pl.p[pl.n - 1].x == pl.p[0].x && pl.p[pl.n - 1].y == pl.p[0].y)
            pl.n--;
        for (j = 0; j < pl.n; j++) {
            if (pl.p[j].x < s->minx) s->minx = pl.p[j].x;
            if (pl.p[j].y < s->miny) s->miny = pl.p[j].y;
            if (pl.p[j].x > s->maxx) s->maxx = pl.p[j].x;
            if (pl.p[j].y > s->maxy) s->maxy = pl.p[j].y;
        }
        s->v[s->n++] = pl;
    }
    return s->n > 0;
}

/* signed distance to the outline: positive inside (even-odd over all subpaths, each taken closed) */
static double sdist(const Shape *s, double x, double y)
{
    double best = 1e300;
    int inside = 0, k, i;
    for (k = 0; k < s->n; k++) {
        const Poly *pl = &s->v[k];
        for (i = 0; i < pl->n; i++) {
            Pt a = pl->p[i], b = pl->p[(i + 1) % pl->n];
            double dx = b.x - a.x, dy = b.y - a.y, l2 = dx * dx + dy * dy, t = 0, d;
            if (l2 > 0) {
                t = ((x - a.x) * dx + (y - a.y) * dy) / l2;
                t = t < 0 ? 0 : (t > 1 ? 1 : t);
            }
            d = (a.x + t * dx - x) * (a.x + t * dx - x) + (a.y + t * dy - y) * (a.y + t * dy - y);
            if (d < best)
                best = d;
            if ((a.y > y) != (b.y > y) && x < a.x + (y - a.y) * dx / dy)
                inside = !inside;
        }
    }
    return inside ? sqrt(best) : -sqrt(best);
}

typedef struct { GEO_TR_FPoint *p; unsigned int n, cap; } Out;

static void out_add(Out *o, double x, double y)
{
    if (o->n == o->cap) {
        o->cap = o->cap ? o->cap * 2 : 256;
        o->p = (GEO_TR_FPoint *)realloc(o->p, sizeof(GEO_TR_FPoint) * o->cap);
    }
    o->p[o->n].fX = (float)x;
    o->p[o->n].fY = (float)y;
    o->n++;
}

static int finish(Out *o, GEO_TR_FPointArray *ret)
{
    ret->pFPoint = o->p;
    ret->nFPoint = o->n;
    ret->nAlloc = o->n;
    ret->bClosed = 0;
    return 1;
}

static double margin(double size, double offset, int outward)
{
    return size / 2 + (outward ? -offset : offset);
}

/* stones at equal arc-length steps along one polyline */
static void along(const Poly *pl, double pitch, Out *o)
{
    int nedge = pl->closed ? pl->n : pl->n - 1, i, n, k;
    double len = 0, step, acc = 0, next;
    for (i = 0; i < nedge; i++)
        len += hypot(pl->p[(i + 1) % pl->n].x - pl->p[i].x, pl->p[(i + 1) % pl->n].y - pl->p[i].y);
    if (pl->closed) {
        n = (int)floor(len / pitch);
        if (n < 1)
            n = 1;
        step = len / n;
    } else {
        n = (int)floor(len / pitch) + 1;
        step = n > 1 ? len / (n - 1) : 0;
    }
    out_add(o, pl->p[0].x, pl->p[0].y);
    k = 1;
    next = step;
    for (i = 0; i < nedge && k < n; i++) {
        Pt a = pl->p[i], b = pl->p[(i + 1) % pl->n];
        double l = hypot(b.x - a.x, b.y - a.y);
        while (k < n && next <= acc + l + 1e-9) {
            double t = l > 0 ? (next - acc) / l : 0;
            out_add(o, a.x + t * (b.x - a.x), a.y + t * (b.y - a.y));
            k++;
            next = step * k;
        }
        acc += l;
    }
    if (!pl->closed && n > 1 && k < n)
        out_add(o, pl->p[pl->n - 1].x, pl->p[pl->n - 1].y);
}

SE_EXPORT int ArrangeRhinestoneAlongPath(GEO_TR_FPointArrayArray *BezierPaths, double dRhinestoneSize,
                                         double dSpacing, GEO_TR_FPointArray *RSPointArray)
{
    Shape s;
    Out o = { 0 };
    double pitch = dRhinestoneSize + dSpacing;
    int k;
    if (pitch <= 0 || !flatten(BezierPaths, &s))
        return 0;
    for (k = 0; k < s.n; k++)
        along(&s.v[k], pitch, &o);
    shape_free(&s);
    return finish(&o, RSPointArray);
}

SE_EXPORT int ArrangeRhinestoneByLatticeFill(GEO_TR_FPointArrayArray *BezierPaths, double dOffsetSpace, int bOutward,
                                             double dRhinestoneSize, double dXSpacing, double dYSpacing,
                                             double dDirAngle, double dSlantAngle, GEO_TR_FPoint *pBasePoint,
                                             GEO_TR_FPointArray *RSPointArray)
{
    Shape s;
    Out o = { 0 };
    double px = dRhinestoneSize + dXSpacing, py = dRhinestoneSize + dYSpacing;
    double a = dDirAngle * SE_PI / 180, b = (dDirAngle + dSlantAngle) * SE_PI / 180;
    double ux = cos(a) * px, uy = sin(a) * px, vx = cos(b) * py, vy = sin(b) * py, det = ux * vy - uy * vx;
    double m = margin(dRhinestoneSize, dOffsetSpace, bOutward), cx, cy, imin = 1e300, imax = -1e300, jmin = 1e300, jmax = -1e300;
    int c, i, j;
    if (px <= 0 || py <= 0 || fabs(det) < 1e-9 * px * py || !flatten(BezierPaths, &s))
        return 0;
    cx = (s.minx + s.maxx) / 2 + (pBasePoint ? pBasePoint->fX : 0);
    cy = (s.miny + s.maxy) / 2 + (pBasePoint ? pBasePoint->fY : 0);
    for (c = 0; c < 4; c++) {
        double x = ((c & 1) ? s.maxx - m : s.minx + m) - cx, y = ((c & 2) ? s.maxy - m : s.miny + m) - cy;
        double li = (x * vy - y * vx) / det, lj = (ux * y - uy * x) / det;
        if (li < imin) imin = li;
        if (li > imax) imax = li;
        if (lj < jmin) jmin = lj;
        if (lj > jmax) jmax = lj;
    }
    for (j = (int)floor(jmin); j <= (int)ceil(jmax); j++)
        for (i = (int)floor(imin); i <= (int)ceil(imax); i++) {
            double x = cx + i * ux + j * vx, y = cy + i * uy + j * vy;
            if (sdist(&s, x, y) >= m)
                out_add(&o, x, y);
        }
    shape_free(&s);
    return finish(&o, RSPointArray);
}

SE_EXPORT int ArrangeRhinestoneByConcentricCircleFill(GEO_TR_FPointArrayArray *BezierPaths, double dOffsetSpace, int bOutward,
                                                      double dRhinestoneSize, double dSpacing, int nStep, double dStartAngle,
                                                      GEO_TR_FPoint *pBasePoint, GEO_TR_FPointArray *RSPointArray)
{
    Shape s;
    Out o = { 0 };
    double pitch = dRhinestoneSize + dSpacing, m = margin(dRhinestoneSize, dOffsetSpace, bOutward), cx, cy, rmax;
    int k, j;
    if (pitch <= 0 || nStep < 1 || !flatten(BezierPaths, &s))
        return 0;
    cx = (s.minx + s.maxx) / 2 + (pBasePoint ? pBasePoint->fX : 0);
    cy = (s.miny + s.maxy) / 2 + (pBasePoint ? pBasePoint->fY : 0);
    rmax = hypot(fmax(cx - s.minx, s.maxx - cx), fmax(cy - s.miny, s.maxy - cy));
    if (sdist(&s, cx, cy) >= m)
        out_add(&o, cx, cy);
    for (k = 1; k * pitch <= rmax; k++) {
        int count = k * nStep;
        for (j = 0; j < count; j++) {
            double t = dStartAngle * SE_PI / 180 + 2 * SE_PI * j / count;
            double x = cx + k * pitch * cos(t), y = cy + k * pitch * sin(t);
            if (sdist(&s, x, y) >= m)
                out_add(&o, x, y);
        }
    }
    shape_free(&s);
    return finish(&o, RSPointArray);
}

/* rows at angle dDirAngle, dYSpacing apart; each run of the row that lies inside gets stones spread evenly to fit it */
SE_EXPORT int ArrangeRhinestoneByFitFill(GEO_TR_FPointArrayArray *BezierPaths, double dOffsetSpace, int bOutward,
                                         double dRhinestoneSize, double dXSpacing, double dYSpacing, double dDirAngle,
                                         GEO_TR_FPoint *pBasePoint, GEO_TR_FPointArray *RSPointArray)
{
    Shape s;
    Out o = { 0 };
    double px = dRhinestoneSize + dXSpacing, py = dRhinestoneSize + dYSpacing, a = dDirAngle * SE_PI / 180;
    double ux = cos(a), uy = sin(a), vx = -uy, vy = ux, m = margin(dRhinestoneSize, dOffsetSpace, bOutward);
    double cx, cy, r, du;
    int j, jn;
    if (px <= 0 || py <= 0 || !flatten(BezierPaths, &s))
        return 0;
    cx = (s.minx + s.maxx) / 2 + (pBasePoint ? pBasePoint->fX : 0);
    cy = (s.miny + s.maxy) / 2 + (pBasePoint ? pBasePoint->fY : 0);
    r = hypot(s.maxx - s.minx, s.maxy - s.miny) / 2 + fabs(cx - (s.minx + s.maxx) / 2) + fabs(cy - (s.miny + s.maxy) / 2);
    du = px / 16;
    jn = (int)ceil(r / py);
    for (j = -jn; j <= jn; j++) {
        double u, start = 0;
        int in = 0;
        for (u = -r; u <= r + du; u += du) {
            double x = cx + u * ux + j * py * vx, y = cy + u * uy + j * py * vy;
            int now = u <= r && sdist(&s, x, y) >= m;
            if (now && !in) {
                double lo = u - du, hi = u;
                int it;
                for (it = 0; it < 20 && u > -r; it++) {
                    double mid = (lo + hi) / 2;
                    if (sdist(&s, cx + mid * ux + j * py * vx, cy + mid * uy + j * py * vy) >= m) hi = mid; else lo = mid;
                }
                start = hi;
            } else if (!now && in) {
                double lo = u - du, hi = u, end, len;
                int it, n, i;
                for (it = 0; it < 20 && u <= r; it++) {
                    double mid = (lo + hi) / 2;
                    if (sdist(&s, cx + mid * ux + j * py * vx, cy + mid * uy + j * py * vy) >= m) lo = mid; else hi = mid;
                }
                end = lo;
                len = end - start;
                n = (int)floor(len / px) + 1;
                for (i = 0; i < n; i++) {
                    double t = n == 1 ? (start + end) / 2 : start + len * i / (n - 1);
                    out_add(&o, cx + t * ux + j * py * vx, cy + t * uy + j * py * vy);
                }
            }
            in = now;
        }
    }
    shape_free(&s);
    return finish(&o, RSPointArray);
}

/* ---- contour fill: rows along inward offsets of the outline (iso-lines of the signed distance) ---- */

typedef struct { int nx, ny; double x0, y0, h, *v; } Grid;

static double gv(const Grid *g, int i, int j) { return g->v[j * g->nx + i]; }

/* marching squares at level lev; chains the crossings into polylines and places stones along them */
static void contour_level(const Grid *g, double lev, double pitch, double mind, Out *o)
{
    int nh = (g->nx - 1) * g->ny, ne = nh + g->nx * (g->ny - 1), i, j, e;
    Pt *cross = (Pt *)malloc(sizeof(Pt) * ne);
    int *link = (int *)malloc(sizeof(int) * ne * 2), *seen = (int *)calloc(ne, sizeof(int));
    for (e = 0; e < 2 * ne; e++)
        link[e] = -1;
    for (j = 0; j < g->ny; j++)
        for (i = 0; i < g->nx; i++) {
            double a = gv(g, i, j) - lev;
            if (i + 1 < g->nx) {
                double b = gv(g, i + 1, j) - lev;
                e = j * (g->nx - 1) + i;
                if ((a >= 0) != (b >= 0)) {
                    cross[e].x = g->x0 + (i + a / (a - b)) * g->h;
                    cross[e].y = g->y0 + j * g->h;
                }
            }
            if (j + 1 < g->ny) {
                double b = gv(g, i, j + 1) - lev;
                e = nh + j * g->nx + i;
                if ((a >= 0) != (b >= 0)) {
                    cross[e].x = g->x0 + i * g->h;
                    cross[e].y = g->y0 + (j + a / (a - b)) * g->h;
                }
            }
        }
    for (j = 0; j + 1 < g->ny; j++)
        for (i = 0; i + 1 < g->nx; i++) {
            /* cell edges: 0 top, 1 right, 2 bottom, 3 left */
            int ed[4] = { j * (g->nx - 1) + i, nh + j * g->nx + i + 1, (j + 1) * (g->nx - 1) + i, nh + j * g->nx + i };
            int c[4] = { gv(g, i, j) >= lev, gv(g, i + 1, j) >= lev, gv(g, i + 1, j + 1) >= lev, gv(g, i, j + 1) >= lev };
            int hit[4], nhit = 0, k, pairs[4], np = 0;
            for (k = 0; k < 4; k++)
                if (c[k] != c[(k + 1) % 4])
                    hit[nhit++] = k;
            if (nhit == 2) {
                pairs[np++] = hit[0];
                pairs[np++] = hit[1];
            } else if (nhit == 4) {
                double mid = (gv(g, i, j) + gv(g, i + 1, j) + gv(g, i + 1, j + 1) + gv(g, i, j + 1)) / 4;
                if ((mid >= lev) == c[0]) {
                    pairs[0] = 0; pairs[1] = 1; pairs[2] = 2; pairs[3] = 3;
                } else {
                    pairs[0] = 3; pairs[1] = 0; pairs[2] = 1; pairs[3] = 2;
                }
                np = 4;
            }
            for (k = 0; k < np; k += 2) {
                int ea = ed[pairs[k]], eb = ed[pairs[k + 1]];
                link[2 * ea + (link[2 * ea] >= 0)] = eb;
                link[2 * eb + (link[2 * eb] >= 0)] = ea;
            }
        }
    for (e = 0; e < ne; e++) {
        Poly pl;
        int prev = -1, cur = e, start;
        if (link[2 * e] < 0 || seen[e])
            continue;
        /* walk back to an open end, if any, so open chains are taken whole */
        start = e;
        for (;;) {
            int nx = link[2 * cur] != prev ? link[2 * cur] : link[2 * cur + 1];
            if (nx < 0 || nx == start)
                break;
            prev = cur;
            cur = nx;
            if (link[2 * cur + 1] < 0) {
                start = cur;
                break;
            }
        }
        memset(&pl, 0, sizeof pl);
        prev = -1;
        cur = start;
        while (cur >= 0 && !seen[cur]) {
            int nx;
            seen[cur] = 1;
            poly_add(&pl, cross[cur].x, cross[cur].y);
            nx = link[2 * cur] != prev ? link[2 * cur] : link[2 * cur + 1];
            prev = cur;
            cur = nx;
        }
        pl.closed = cur == start;
        if (pl.n > 0) {
            Out row = { 0 };
            unsigned int q, r;
            along(&pl, pitch, &row);
            for (q = 0; q < row.n; q++) {
                for (r = 0; r < o->n; r++)
                    if (hypot(o->p[r].fX - row.p[q].fX, o->p[r].fY - row.p[q].fY) < mind)
                        break;
                if (r == o->n)
                    out_add(o, row.p[q].fX, row.p[q].fY);
            }
            free(row.p);
        }
        free(pl.p);
    }
    free(cross);
    free(link);
    free(seen);
}

SE_EXPORT int ArrangeRhinestoneByContourFill(GEO_TR_FPointArrayArray *BezierPaths, double dOffsetSpace, int bOutward,
                                             double dRhinestoneSize, double dXSpacing, double dYSpacing,
                                             GEO_TR_FPointArray *RSPointArray)
{
    Shape s;
    Out o = { 0 };
    Grid g;
    double px = dRhinestoneSize + dXSpacing, py = dRhinestoneSize + dYSpacing, m = margin(dRhinestoneSize, dOffsetSpace, bOutward);
    double vmax = -1e300, lev, ext = fabs(m) + py;
    int i, j;
    if (px <= 0 || py <= 0 || !flatten(BezierPaths, &s))
        return 0;
    g.h = fmin(px, py) / 3;
    if (g.h < fmax(s.maxx - s.minx, s.maxy - s.miny) / 300)
        g.h = fmax(s.maxx - s.minx, s.maxy - s.miny) / 300;
    g.x0 = s.minx - ext;
    g.y0 = s.miny - ext;
    g.nx = (int)ceil((s.maxx - s.minx + 2 * ext) / g.h) + 1;
    g.ny = (int)ceil((s.maxy - s.miny + 2 * ext) / g.h) + 1;
    g.v = (double *)malloc(sizeof(double) * g.nx * g.ny);
    for (j = 0; j < g.ny; j++)
        for (i = 0; i < g.nx; i++) {
            double d = sdist(&s, g.x0 + i * g.h, g.y0 + j * g.h);
            g.v[j * g.nx + i] = d;
            if (d > vmax)
                vmax = d;
        }
    for (lev = m; lev < vmax; lev += py)
        contour_level(&g, lev, px, 0.9 * fmin(px, py), &o);
    free(g.v);
    shape_free(&s);
    return finish(&o, RSPointArray);
}
