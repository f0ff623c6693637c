/*
 * Small working replacement for the maker's ShapeEngineC native library: reading the image
 * files the trace functions receive (PNG, JPEG, BMP) and writing the preview (PNG or JPEG).
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <setjmp.h>
#include <png.h>
#include <jpeglib.h>
#include "shapeengine.h"

static unsigned char *decode_png(const unsigned char *data, int size, int *w, int *h)
{
    png_image img;
    unsigned char *buf;
    memset(&img, 0, sizeof img);
    img.version = PNG_IMAGE_VERSION;
    if (!png_image_begin_read_from_memory(&img, data, (size_t)size))
        return NULL;
    img.format = PNG_FORMAT_RGBA;
    buf = (unsigned char *)malloc(PNG_IMAGE_SIZE(img));
    if (buf == NULL || !png_image_finish_read(&img, NULL, buf, 0, NULL)) {
        free(buf);
        png_image_free(&img);
        return NULL;
    }
    *w = (int)img.width;
    *h = (int)img.height;
    return buf;
}

struct jerr { struct jpeg_error_mgr pub; jmp_buf jb; };

static void jerr_exit(j_common_ptr cinfo)
{
    longjmp(((struct jerr *)cinfo->err)->jb, 1);
}

static unsigned char *decode_jpeg(const unsigned char *data, int size, int *w, int *h)
{
    struct jpeg_decompress_struct ci;
    struct jerr je;
    unsigned char *volatile buf = NULL;
    unsigned char *row = NULL;
    ci.err = jpeg_std_error(&je.pub);
    je.pub.error_exit = jerr_exit;
    if (setjmp(je.jb)) {
        jpeg_destroy_decompress(&ci);
        free(buf);
        return NULL;
    }
    jpeg_create_decompress(&ci);
    jpeg_mem_src(&ci, (unsigned char *)data, (unsigned long)size);
    jpeg_read_header(&ci, TRUE);
    ci.out_color_space = JCS_RGB;
    jpeg_start_decompress(&ci);
    buf = (unsigned char *)malloc((size_t)ci.output_width * ci.output_height * 4 + (size_t)ci.output_width * 3);
    if (buf == NULL) {
        jpeg_destroy_decompress(&ci);
        return NULL;
    }
    row = buf + (size_t)ci.output_width * ci.output_height * 4;
    while (ci.output_scanline < ci.output_height) {
        unsigned char *dst = buf + (size_t)ci.output_scanline * ci.output_width * 4;
        unsigned int x;
        jpeg_read_scanlines(&ci, &row, 1);
        for (x = 0; x < ci.output_width; x++) {
            dst[4 * x] = row[3 * x];
            dst[4 * x + 1] = row[3 * x + 1];
            dst[4 * x + 2] = row[3 * x + 2];
            dst[4 * x + 3] = 255;
        }
    }
    *w = (int)ci.output_width;
    *h = (int)ci.output_height;
    jpeg_finish_decompress(&ci);
    jpeg_destroy_decompress(&ci);
    return buf;
}

static unsigned int rd32(const unsigned char *p) { return p[0] | p[1] << 8 | p[2] << 16 | (unsigned int)p[3] << 24; }

/* uncompressed BMP of 8 (palette), 24 or 32 bits (BI_RGB / BI_BITFIELDS in BGRA order) */
static unsigned char *decode_bmp(const unsigned char *data, int size, int *w, int *h)
{
    unsigned int off, hdr, comp, ncol;
    int bw, bh, bpp, topdown, x, y;
    size_t stride;
    const unsigned char *pal;
    unsigned char *buf;
    if (size < 54)
        return NULL;
    off = rd32(data + 10);
    hdr = rd32(data + 14);
    bw = (int)rd32(data + 18);
    bh = (int)rd32(data + 22);
    bpp = data[28] | data[29] << 8;
    comp = rd32(data + 30);
    ncol = rd32(data + 46);
    topdown = bh < 0;
    if (topdown)
        bh = -bh;
    if (bw <= 0 || bh <= 0 || (comp != 0 && comp != 3) || (bpp != 8 && bpp != 24 && bpp != 32))
        return NULL;
    stride = ((size_t)bw * bpp / 8 + 3) & ~(size_t)3;
    if ((size_t)off + stride * bh > (size_t)size)
        return NULL;
    pal = data + 14 + hdr + (comp == 3 && hdr == 40 ? 12 : 0);
    if (ncol == 0)
        ncol = 256;
    buf = (unsigned char *)malloc((size_t)bw * bh * 4);
    if (buf == NULL)
        return NULL;
    for (y = 0; y < bh; y++) {
        const unsigned char *src = data + off + stride * (size_t)(topdown ? y : bh - 1 - y);
        unsigned char *dst = buf + (size_t)y * bw * 4;
        for (x = 0; x < bw; x++, dst += 4) {
            const unsigned char *p;
            if (bpp == 8) {
                unsigned int i = src[x] < ncol ? src[x] : 0;
                p = pal + 4 * i;
                if (p + 3 > data + size)
                    p = data;
            } else {
                p = src + x * (bpp / 8);
            }
            dst[0] = p[2];
            dst[1] = p[1];
            dst[2] = p[0];
            dst[3] = 255;
        }
    }
    *w = bw;
    *h = bh;
    return buf;
}

unsigned char *se_decode_image(const unsigned char *data, int size, int *w, int *h)
{
    if (data == NULL || size < 8)
        return NULL;
    if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
        return decode_png(data, size, w, h);
    if (data[0] == 0xFF && data[1] == 0xD8)
        return decode_jpeg(data, size, w, h);
    if (data[0] == 'B' && data[1] == 'M')
        return decode_bmp(data, size, w, h);
    return NULL;
}

unsigned char *se_encode_png(const unsigned char *rgba, int w, int h, unsigned int *size)
{
    png_image img;
    png_alloc_size_t n = 0;
    unsigned char *out;
    memset(&img, 0, sizeof img);
    img.version = PNG_IMAGE_VERSION;
    img.width = (png_uint_32)w;
    img.height = (png_uint_32)h;
    img.format = PNG_FORMAT_RGBA;
    if (!png_image_write_to_memory(&img, NULL, &n, 0, rgba, 0, NULL))
        return NULL;
    out = (unsigned char *)malloc(n);
    if (out == NULL || !png_image_write_to_memory(&img, out, &n, 0, rgba, 0, NULL)) {
        free(out);
        return NULL;
    }
    *size = (unsigned int)n;
    return out;
}

unsigned char *se_encode_jpeg(const unsigned char *rgba, int w, int h, unsigned int *size)
{
    struct jpeg_compress_struct ci;
    struct jerr je;
    unsigned char *mem = NULL, *out = NULL;
    unsigned long n = 0;
    unsigned char *row = (unsigned char *)malloc((size_t)w * 3);
    if (row == NULL)
        return NULL;
    ci.err = jpeg_std_error(&je.pub);
    je.pub.error_exit = jerr_exit;
    if (setjmp(je.jb)) {
        jpeg_destroy_compress(&ci);
        free(row);
        return NULL;
    }
    jpeg_create_compress(&ci);
    jpeg_mem_dest(&ci, &mem, &n);
    ci.image_width = (JDIMENSION)w;
    ci.image_height = (JDIMENSION)h;
    ci.input_components = 3;
    ci.in_color_space = JCS_RGB;
    jpeg_set_defaults(&ci);
    jpeg_set_quality(&ci, 90, TRUE);
    jpeg_start_compress(&ci, TRUE);
    while (ci.next_scanline < ci.image_height) {
        const unsigned char *src = rgba + (size_t)ci.next_scanline * w * 4;
        int x;
        for (x = 0; x < w; x++) {
            row[3 * x] = src[4 * x];
            row[3 * x + 1] = src[4 * x + 1];
            row[3 * x + 2] = src[4 * x + 2];
        }
        jpeg_write_scanlines(&ci, &row, 1);
    }
    jpeg_finish_compress(&ci);
    jpeg_destroy_compress(&ci);
    free(row);
    out = (unsigned char *)malloc(n);
    if (out != NULL) {
        memcpy(out, mem, n);
        *size = (unsigned int)n;
    }
    free(mem);
    return out;
}
