/*
 * Stand-in for the native library "RFP" (libRFP.so), buffer side: the RFPHex_* functions.
 * A buffer is a sparse memory image of the whole 32-bit address space (64 KiB pages allocated
 * on demand, each with a presence bitmap) plus options (opt_type -> bytes). Files: Intel HEX,
 * Motorola S-record, raw binary and the stand-in's own image container (.rpi, see hb_save_rpi).
 * Encrypted or secure file types are refused with RFPERR_UNSUPPORTED_FILE. See rfp.h.
 */
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <ctype.h>
#include <strings.h>
#include "rfp.h"

uint32_t RFP_GetLastError(void);  /* error.c */

#define PAGE_BITS 16
#define PAGE_SIZE (1u << PAGE_BITS)
#define PAGE_COUNT (1u << (32 - PAGE_BITS))
#define HB_MAGIC 0x48455842u  /* "HEXB" */

typedef struct {
    uint32_t count;                 /* bytes present in the page */
    uint8_t present[PAGE_SIZE / 8]; /* bit per byte */
    uint8_t data[PAGE_SIZE];
} Page;

typedef struct {
    uint32_t type, size;
    uint8_t *data;
} Option;

struct HexBuf {
    uint32_t magic;
    Page **pages;                   /* PAGE_COUNT pointers, NULL = no data */
    Option *opts;                   /* ascending type */
    int nopts;
};

/* ---- the buffer ----------------------------------------------------------------------------- */

HexBuf *hb_new(void)
{
    HexBuf *hb = calloc(1, sizeof *hb);
    if (hb == NULL)
        return NULL;
    hb->pages = calloc(PAGE_COUNT, sizeof *hb->pages);
    if (hb->pages == NULL) {
        free(hb);
        return NULL;
    }
    hb->magic = HB_MAGIC;
    return hb;
}

/* Removes all data and options. */
static void hb_clear(HexBuf *hb)
{
    for (uint32_t i = 0; i < PAGE_COUNT; i++) {
        free(hb->pages[i]);
        hb->pages[i] = NULL;
    }
    for (int i = 0; i < hb->nopts; i++)
        free(hb->opts[i].data);
    free(hb->opts);
    hb->opts = NULL;
    hb->nopts = 0;
}

void hb_free(HexBuf *hb)
{
    if (hb == NULL)
        return;
    hb_clear(hb);
    free(hb->pages);
    hb->magic = 0;
    free(hb);
}

HexBuf *hb_from_handle(void *handle)
{
    HexBuf *hb = handle;
    if (hb == NULL || hb->magic != HB_MAGIC) {
        rfp_fail(RFPERR_INVALID_ARG, "Invalid buffer handle (%s).", hb == NULL ? "0" : "not a buffer");
        return NULL;
    }
    return hb;
}

int hb_get(const HexBuf *hb, uint32_t addr, uint8_t *value)
{
    const Page *p = hb->pages[addr >> PAGE_BITS];
    uint32_t o = addr & (PAGE_SIZE - 1);
    if (p == NULL || !(p->present[o >> 3] & (1u << (o & 7))))
        return 0;
    if (value != NULL)
        *value = p->data[o];
    return 1;
}

void hb_put(HexBuf *hb, uint32_t addr, uint8_t value)
{
    Page **pp = &hb->pages[addr >> PAGE_BITS];
    uint32_t o = addr & (PAGE_SIZE - 1);
    if (*pp == NULL) {
        *pp = calloc(1, sizeof **pp);
        if (*pp == NULL)
            return;
    }
    if (!((*pp)->present[o >> 3] & (1u << (o & 7)))) {
        (*pp)->present[o >> 3] |= (uint8_t)(1u << (o & 7));
        (*pp)->count++;
    }
    (*pp)->data[o] = value;
}

void hb_remove(HexBuf *hb, uint32_t start, uint32_t end)
{
    uint32_t a = start;
    while (a <= end) {
        uint32_t pi = a >> PAGE_BITS, pend = a | (PAGE_SIZE - 1);
        uint32_t last = end < pend ? end : pend;
        Page *p = hb->pages[pi];
        if (p != NULL) {
            if ((a & (PAGE_SIZE - 1)) == 0 && last == pend) {
                free(p);
                hb->pages[pi] = NULL;
            } else {
                for (uint32_t b = a; b <= last; b++) {
                    uint32_t o = b & (PAGE_SIZE - 1);
                    if (p->present[o >> 3] & (1u << (o & 7))) {
                        p->present[o >> 3] &= (uint8_t)~(1u << (o & 7));
                        p->count--;
                    }
                }
                if (p->count == 0) {
                    free(p);
                    hb->pages[pi] = NULL;
                }
            }
        }
        if (last == 0xFFFFFFFFu)
            break;
        a = last + 1;
    }
}

/* The first address >= from holding data: 1 and *addr, else 0. */
static int next_present(const HexBuf *hb, uint32_t from, uint32_t *addr)
{
    uint64_t a = from;
    while (a <= 0xFFFFFFFFu) {
        const Page *p = hb->pages[a >> PAGE_BITS];
        if (p == NULL) {
            a = (a | (PAGE_SIZE - 1)) + 1;
            continue;
        }
        for (uint32_t o = (uint32_t)a & (PAGE_SIZE - 1); o < PAGE_SIZE; ) {
            uint8_t bits = p->present[o >> 3];
            if (bits == 0) {
                o = (o | 7) + 1;
                continue;
            }
            if (bits & (1u << (o & 7))) {
                *addr = (uint32_t)((a & ~(uint64_t)(PAGE_SIZE - 1)) | o);
                return 1;
            }
            o++;
        }
        a = (a | (PAGE_SIZE - 1)) + 1;
    }
    return 0;
}

int hb_next_run(const HexBuf *hb, uint32_t from, uint32_t *start, uint32_t *end)
{
    uint32_t a;
    if (!next_present(hb, from, &a))
        return 0;
    *start = a;
    for (;;) {
        const Page *p = hb->pages[a >> PAGE_BITS];
        uint32_t o = a & (PAGE_SIZE - 1);
        if (p->count == PAGE_SIZE && o == 0) {
            a |= PAGE_SIZE - 1;          /* a full page */
        } else {
            while (o + 1 < PAGE_SIZE && (p->present[(o + 1) >> 3] & (1u << ((o + 1) & 7))))
                o++;
            a = (a & ~(PAGE_SIZE - 1)) | o;
            if (o + 1 < PAGE_SIZE)
                break;                   /* ends inside the page */
        }
        if (a == 0xFFFFFFFFu || !hb_get(hb, a + 1, NULL))
            break;
        a++;
    }
    *end = a;
    return 1;
}

/* ---- options -------------------------------------------------------------------------------- */

static Option *find_option(const HexBuf *hb, uint32_t opt_type)
{
    for (int i = 0; i < hb->nopts; i++)
        if (hb->opts[i].type == opt_type)
            return &hb->opts[i];
    return NULL;
}

const uint8_t *hb_get_option(const HexBuf *hb, uint32_t opt_type, uint32_t *size)
{
    const Option *o = find_option(hb, opt_type);
    if (size != NULL)
        *size = o != NULL ? o->size : 0;
    return o != NULL ? o->data : NULL;
}

void hb_set_option(HexBuf *hb, uint32_t opt_type, const uint8_t *data, uint32_t size)
{
    uint8_t *copy = malloc(size > 0 ? size : 1);
    if (copy == NULL)
        return;
    if (size > 0)
        memcpy(copy, data, size);
    Option *o = find_option(hb, opt_type);
    if (o == NULL) {
        Option *n = realloc(hb->opts, (size_t)(hb->nopts + 1) * sizeof *n);
        if (n == NULL) {
            free(copy);
            return;
        }
        hb->opts = n;
        int i = hb->nopts++;
        while (i > 0 && hb->opts[i - 1].type > opt_type) {
            hb->opts[i] = hb->opts[i - 1];
            i--;
        }
        o = &hb->opts[i];
        o->type = opt_type;
        o->data = NULL;
    }
    free(o->data);
    o->data = copy;
    o->size = size;
}

void hb_remove_option(HexBuf *hb, uint32_t opt_type)
{
    Option *o = find_option(hb, opt_type);
    if (o == NULL)
        return;
    free(o->data);
    int i = (int)(o - hb->opts);
    memmove(&hb->opts[i], &hb->opts[i + 1], (size_t)(hb->nopts - i - 1) * sizeof *o);
    hb->nopts--;
}

int hb_option_at(const HexBuf *hb, int index, uint32_t *opt_type, const uint8_t **data, uint32_t *size)
{
    if (index < 0 || index >= hb->nopts)
        return 0;
    *opt_type = hb->opts[index].type;
    *data = hb->opts[index].data;
    *size = hb->opts[index].size;
    return 1;
}

/* ---- the .rpi container --------------------------------------------------------------------
 * "RPI-STANDIN\n" + 4 NUL bytes (16 bytes), then records of: one kind byte, a 32-bit value and a
 * 32-bit size (little-endian), then size bytes. Kind 'D': a data run at the address value; 'O':
 * the option of type value; 'E' (value 0, size 0): the end. */

static const char RPI_MAGIC[16] = "RPI-STANDIN\n";

static void put_u32(uint8_t *p, uint32_t v)
{
    p[0] = (uint8_t)v; p[1] = (uint8_t)(v >> 8); p[2] = (uint8_t)(v >> 16); p[3] = (uint8_t)(v >> 24);
}

static uint32_t get_u32(const uint8_t *p)
{
    return p[0] | (uint32_t)p[1] << 8 | (uint32_t)p[2] << 16 | (uint32_t)p[3] << 24;
}

static int write_rec(FILE *f, int kind, uint32_t value, uint32_t size)
{
    uint8_t h[9];
    h[0] = (uint8_t)kind;
    put_u32(h + 1, value);
    put_u32(h + 5, size);
    return fwrite(h, 1, 9, f) == 9;
}

uint32_t hb_save_rpi(const HexBuf *hb, const char *path)
{
    FILE *f = fopen(path, "wb");
    if (f == NULL)
        return rfp_fail(RFPERR_FILE_NOT_FOUND, "Cannot create the file \"%s\".", path);
    int ok = fwrite(RPI_MAGIC, 1, sizeof RPI_MAGIC, f) == sizeof RPI_MAGIC;
    uint32_t s, e, from = 0;
    while (ok && hb_next_run(hb, from, &s, &e)) {
        uint32_t len = e - s + 1;            /* a run of the whole space (4 GiB) cannot occur */
        ok = write_rec(f, 'D', s, len);
        for (uint32_t a = s; ok && a - s < len; ) {
            const Page *p = hb->pages[a >> PAGE_BITS];
            uint32_t o = a & (PAGE_SIZE - 1), n = PAGE_SIZE - o;
            if (n > e - a + 1)
                n = e - a + 1;
            ok = fwrite(p->data + o, 1, n, f) == n;
            a += n;
            if (a == 0)
                break;
        }
        if (e == 0xFFFFFFFFu)
            break;
        from = e + 1;
    }
    for (int i = 0; ok && i < hb->nopts; i++)
        ok = write_rec(f, 'O', hb->opts[i].type, hb->opts[i].size)
             && fwrite(hb->opts[i].data, 1, hb->opts[i].size, f) == hb->opts[i].size;
    ok = ok && write_rec(f, 'E', 0, 0);
    if (fclose(f) != 0 || !ok)
        return rfp_fail(RFPERR_FILE_NOT_FOUND, "Cannot write the file \"%s\".", path);
    return rfp_ok();
}

/* Reads an .rpi file into hb (added to what it holds). */
uint32_t hb_load_rpi(HexBuf *hb, const char *path)
{
    FILE *f = fopen(path, "rb");
    if (f == NULL)
        return rfp_fail(RFPERR_FILE_NOT_FOUND, "Cannot open the file \"%s\".", path);
    char magic[sizeof RPI_MAGIC];
    uint8_t h[9];
    uint32_t code = RFP_OK;
    if (fread(magic, 1, sizeof magic, f) != sizeof magic || memcmp(magic, RPI_MAGIC, sizeof magic) != 0) {
        code = rfp_fail(RFPERR_BAD_FILE, "The file \"%s\" is not an image file (.rpi).", path);
        goto done;
    }
    for (;;) {
        if (fread(h, 1, 9, f) != 9)
            break;
        uint32_t value = get_u32(h + 1), size = get_u32(h + 5);
        if (h[0] == 'E') {
            fclose(f);
            return rfp_ok();
        }
        if (h[0] != 'D' && h[0] != 'O')
            break;
        uint8_t *buf = malloc(size > 0 ? size : 1);
        if (buf == NULL || fread(buf, 1, size, f) != size) {
            free(buf);
            break;
        }
        if (h[0] == 'O')
            hb_set_option(hb, value, buf, size);
        else
            for (uint32_t i = 0; i < size; i++)
                hb_put(hb, value + i, buf[i]);
        free(buf);
    }
    code = rfp_fail(RFPERR_BAD_FILE, "The image file \"%s\" is damaged or truncated.", path);
done:
    fclose(f);
    return code;
}

/* ---- exports -------------------------------------------------------------------------------- */

void *RFPHex_Create(void)
{
    HexBuf *hb = hb_new();
    if (hb == NULL)
        rfp_fail(RFPERR_INVALID_ARG, "Out of memory: cannot create a buffer.");
    else
        rfp_ok();
    return hb;
}

void RFPHex_Delete(void *hex)
{
    HexBuf *hb = hb_from_handle(hex);
    if (hb != NULL)
        hb_free(hb);
}

/* ---- helpers for the file functions --------------------------------------------------------- */

#define FT_SREC 0x01u
#define FT_IHEX 0x02u
#define FT_RPI 0x0Au
#define FT_RPI_SECURE 0x0Cu
#define FT_HCU 0x14u
#define FT_DDI 0x1Eu
#define FT_RPE 0x28u
#define FT_RPE_IMAGE 0x29u
#define FT_RPE_SECURE 0x2Au
#define FT_KEY 0x32u
#define FT_SFP 0x3Cu

#define RFLG_OVERWRITE 0x200u   /* SetData / LoadBinary: bytes already holding data may change */
#define FLAG_SKIPVALID 0x400u   /* GetData: addresses without data read as 0xFF */

static int is_encrypted_type(uint32_t t)
{
    return t == FT_RPI_SECURE || t == FT_HCU || t == FT_DDI || t == FT_RPE || t == FT_RPE_IMAGE
        || t == FT_RPE_SECURE || t == FT_SFP;
}

static uint32_t fail_unsupported(const char *path, uint32_t type)
{
    return rfp_fail(RFPERR_UNSUPPORTED_FILE,
                    "Unsupported file type (0x%X: encrypted or secure files are not supported): \"%s\".",
                    type, path != NULL ? path : "");
}

/* The whole file in a malloc'ed block (NUL-terminated); NULL with the last error set. */
static uint8_t *read_all(const char *path, size_t *size)
{
    if (path == NULL || path[0] == '\0') {
        rfp_fail(RFPERR_FILE_NOT_FOUND, "No file name given.");
        return NULL;
    }
    FILE *f = fopen(path, "rb");
    if (f == NULL) {
        rfp_fail(RFPERR_FILE_NOT_FOUND, "Cannot open the file \"%s\".", path);
        return NULL;
    }
    size_t cap = 65536, n = 0, r;
    uint8_t *buf = malloc(cap + 1);
    while (buf != NULL && (r = fread(buf + n, 1, cap - n, f)) > 0) {
        n += r;
        if (n == cap) {
            uint8_t *nb = realloc(buf, cap * 2 + 1);
            if (nb == NULL) {
                free(buf);
                buf = NULL;
                break;
            }
            buf = nb;
            cap *= 2;
        }
    }
    int err = ferror(f);
    fclose(f);
    if (buf == NULL || err) {
        free(buf);
        rfp_fail(RFPERR_FILE_NOT_FOUND, "Cannot read the file \"%s\".", path);
        return NULL;
    }
    buf[n] = '\0';
    *size = n;
    return buf;
}

static int hexval(int c)
{
    if (c >= '0' && c <= '9') return c - '0';
    if (c >= 'a' && c <= 'f') return c - 'a' + 10;
    if (c >= 'A' && c <= 'F') return c - 'A' + 10;
    return -1;
}

/* Decodes n bytes of hex text at s into out; 0 when a character is not a hex digit. */
static int hex_bytes(const char *s, uint8_t *out, size_t n)
{
    for (size_t i = 0; i < n; i++) {
        int h = hexval((unsigned char)s[2 * i]), l = h < 0 ? -1 : hexval((unsigned char)s[2 * i + 1]);
        if (l < 0)
            return 0;
        out[i] = (uint8_t)(h << 4 | l);
    }
    return 1;
}

/* Copies every byte of src into dst shifted by offset. */
static void hb_merge(HexBuf *dst, const HexBuf *src, uint32_t offset)
{
    uint32_t s, e, from = 0;
    uint8_t v;
    while (hb_next_run(src, from, &s, &e)) {
        for (uint32_t a = s;; a++) {
            hb_get(src, a, &v);
            hb_put(dst, a + offset, v);
            if (a == e)
                break;
        }
        if (e == 0xFFFFFFFFu)
            break;
        from = e + 1;
    }
    for (int i = 0; i < src->nopts; i++)
        hb_set_option(dst, src->opts[i].type, src->opts[i].data, src->opts[i].size);
}

/* The file type by content, 0 when it is none of IHEX / SREC / RPI. */
static uint32_t type_by_content(const uint8_t *buf, size_t size)
{
    if (size >= sizeof RPI_MAGIC && memcmp(buf, RPI_MAGIC, sizeof RPI_MAGIC) == 0)
        return FT_RPI;
    size_t i = 0;
    while (i < size && (buf[i] == ' ' || buf[i] == '\t' || buf[i] == '\r' || buf[i] == '\n'))
        i++;
    size_t j = i + 1, digits = 0;
    if (i < size && buf[i] == 'S' && i + 1 < size && isdigit(buf[i + 1]))
        j = i + 2;
    else if (!(i < size && buf[i] == ':'))
        return 0;
    for (; j < size && buf[j] != '\r' && buf[j] != '\n'; j++, digits++)
        if (hexval(buf[j]) < 0)
            return 0;
    if (digits < 8)
        return 0;
    return buf[i] == ':' ? FT_IHEX : FT_SREC;
}

static uint32_t type_by_extension(const char *path)
{
    static const struct { const char *ext; uint32_t type; } map[] = {
        {"key", FT_KEY}, {"rpe", FT_RPE}, {"hcu", FT_HCU}, {"ddi", FT_DDI}, {"sfp", FT_SFP},
        {"rpi", FT_RPI}, {"hex", FT_IHEX}, {"ihex", FT_IHEX}, {"mot", FT_SREC}, {"srec", FT_SREC},
        {"s19", FT_SREC}, {"s28", FT_SREC}, {"s37", FT_SREC},
    };
    const char *dot = strrchr(path, '.'), *slash = strrchr(path, '/');
    if (dot == NULL || (slash != NULL && slash > dot))
        return 0;
    for (size_t i = 0; i < sizeof map / sizeof map[0]; i++)
        if (strcasecmp(dot + 1, map[i].ext) == 0)
            return map[i].type;
    return 0;
}

/* Parses Intel HEX or S-record text into hb (an empty work buffer). */
static uint32_t parse_records(HexBuf *hb, const char *path, char *text, uint32_t type)
{
    uint8_t rec[262];
    uint32_t base = 0;
    int line = 0;
    for (char *p = text; *p != '\0';) {
        char *eol = p + strcspn(p, "\r\n");
        char save = *eol;
        *eol = '\0';
        line++;
        char *s = p;
        while (*s == ' ' || *s == '\t')
            s++;
        size_t len = strlen(s);
        while (len > 0 && (s[len - 1] == ' ' || s[len - 1] == '\t'))
            s[--len] = '\0';
        if (len > 0) {
            if (type == FT_IHEX) {
                size_t n = (len - 1) / 2;
                if (s[0] != ':' || len < 11 || (len - 1) % 2 != 0 || n > sizeof rec || !hex_bytes(s + 1, rec, n) || n != (size_t)rec[0] + 5u)
                    return rfp_fail(RFPERR_BAD_FILE, "Bad record in line %d of \"%s\".", line, path);
                uint8_t sum = 0;
                for (size_t i = 0; i < n; i++)
                    sum += rec[i];
                if (sum != 0)
                    return rfp_fail(RFPERR_BAD_FILE, "Checksum error in line %d of \"%s\".", line, path);
                uint32_t a16 = (uint32_t)rec[1] << 8 | rec[2];
                switch (rec[3]) {
                case 0:
                    for (uint32_t i = 0; i < rec[0]; i++)
                        hb_put(hb, base + a16 + i, rec[4 + i]);
                    break;
                case 1:
                    return rfp_ok();
                case 2:
                case 4:
                    if (rec[0] != 2)
                        return rfp_fail(RFPERR_BAD_FILE, "Bad record in line %d of \"%s\".", line, path);
                    base = ((uint32_t)rec[4] << 8 | rec[5]) << (rec[3] == 2 ? 4 : 16);
                    break;
                case 3:
                case 5:
                    break;
                default:
                    return rfp_fail(RFPERR_BAD_FILE, "Unknown record type %02X in line %d of \"%s\".", rec[3], line, path);
                }
            } else {
                size_t n = (len - 2) / 2;
                int t = len > 1 ? s[1] - '0' : -1;
                if (s[0] != 'S' || t < 0 || t > 9 || t == 4 || len < 4 || len % 2 != 0
                    || n > sizeof rec || !hex_bytes(s + 2, rec, n) || n != (size_t)rec[0] + 1u)
                    return rfp_fail(RFPERR_BAD_FILE, "Bad record in line %d of \"%s\".", line, path);
                uint8_t sum = 0;
                for (size_t i = 0; i < n - 1; i++)
                    sum += rec[i];
                if ((uint8_t)(sum + rec[n - 1]) != 0xFF)
                    return rfp_fail(RFPERR_BAD_FILE, "Checksum error in line %d of \"%s\".", line, path);
                size_t alen = (t == 0 || t == 1 || t == 5 || t == 9) ? 2 : (t == 2 || t == 6 || t == 8) ? 3 : 4;
                if (rec[0] < alen + 1)
                    return rfp_fail(RFPERR_BAD_FILE, "Bad record in line %d of \"%s\".", line, path);
                if (t >= 1 && t <= 3) {
                    uint32_t a = 0;
                    for (size_t i = 0; i < alen; i++)
                        a = a << 8 | rec[1 + i];
                    for (size_t i = 1 + alen; i < n - 1; i++)
                        hb_put(hb, a++, rec[i]);
                } else if (t >= 7) {
                    return rfp_ok();
                }
            }
        }
        *eol = save;
        p = eol;
        if (*p == '\r' && p[1] == '\n')
            p++;
        if (*p != '\0')
            p++;
    }
    return rfp_ok();
}

/* Whether a "0x" prefix begins at b[i]. */
static int is_0x(const uint8_t *b, size_t i, size_t n)
{
    return b[i] == '0' && i + 1 < n && (b[i + 1] == 'x' || b[i + 1] == 'X');
}

/* A key file: hex text (hex digits and white space, optionally "0x" prefixes) or else raw bytes.
 * The bytes in a malloc'ed block; NULL with the last error set. */
static uint8_t *read_key(const char *path, uint32_t *size)
{
    size_t n;
    uint8_t *buf = read_all(path, &n);
    if (buf == NULL)
        return NULL;
    size_t digits = 0, i;
    for (i = 0; i < n; i++) {
        if (is_0x(buf, i, n)) {
            i++;
        } else if (hexval(buf[i]) >= 0) {
            digits++;
        } else if (!isspace(buf[i]) && buf[i] != ',') {
            break;
        }
    }
    if (i == n && digits > 0 && digits % 2 == 0) {
        size_t k = 0, j = 0;
        for (i = 0; i < n; i++)
            if (is_0x(buf, i, n))
                i++;
            else if (hexval(buf[i]) >= 0)
                buf[k++] = buf[i];
        for (i = 0; i < k; i += 2)
            buf[j++] = (uint8_t)(hexval(buf[i]) << 4 | hexval(buf[i + 1]));
        n = j;
    }
    if (n == 0) {
        free(buf);
        rfp_fail(RFPERR_BAD_FILE, "The key file \"%s\" is empty.", path);
        return NULL;
    }
    *size = (uint32_t)n;
    return buf;
}

static uint32_t crc32_of(const uint8_t *p, size_t n)
{
    static uint32_t table[256];
    if (table[1] == 0)
        for (uint32_t i = 0; i < 256; i++) {
            uint32_t c = i;
            for (int k = 0; k < 8; k++)
                c = c & 1 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
            table[i] = c;
        }
    uint32_t crc = 0xFFFFFFFFu;
    for (size_t i = 0; i < n; i++)
        crc = table[(crc ^ p[i]) & 0xFF] ^ (crc >> 8);
    return crc ^ 0xFFFFFFFFu;
}

/* ---- file exports --------------------------------------------------------------------------- */

/* The password is for the encrypted file types, which this stand-in refuses: it is not kept. */
uint32_t RFPHex_SetPassword(void *hex, const uint8_t *password, uint32_t flag)
{
    (void)password; (void)flag;
    if (hb_from_handle(hex) == NULL)
        return RFPERR_INVALID_ARG;
    return rfp_ok();
}

uint32_t RFPHex_LoadFileOffset(void *hex, const char *filename, uint32_t offset, uint32_t flag)
{
    (void)flag;
    HexBuf *hb = hb_from_handle(hex);
    if (hb == NULL)
        return RFPERR_INVALID_ARG;
    size_t n;
    uint8_t *buf = read_all(filename, &n);
    if (buf == NULL)
        return RFP_GetLastError();
    uint32_t type = type_by_content(buf, n), code;
    if (type == 0)
        type = type_by_extension(filename);
    HexBuf *work = hb_new();
    if (work == NULL)
        code = rfp_fail(RFPERR_INVALID_ARG, "Out of memory.");
    else if (is_encrypted_type(type))
        code = fail_unsupported(filename, type);
    else if (type == FT_RPI)
        code = hb_load_rpi(work, filename);
    else if (type == FT_IHEX || type == FT_SREC)
        code = parse_records(work, filename, (char *)buf, type);
    else
        code = rfp_fail(RFPERR_BAD_FILE, "\"%s\" is neither an Intel HEX, a Motorola S-record nor an image (.rpi) file.", filename);
    if (code == RFP_OK)
        hb_merge(hb, work, offset);
    hb_free(work);
    free(buf);
    return code;
}

/* Puts bytes at address; without RFLG_OVERWRITE no byte may already hold data. */
static uint32_t put_bytes(HexBuf *hb, uint32_t address, const uint8_t *data, size_t size, uint32_t flag, const char *what)
{
    if (size == 0)
        return rfp_ok();
    if (size - 1 > 0xFFFFFFFFu - address)
        return rfp_fail(RFPERR_INVALID_ARG, "%s: the range at %08X (size %zu) passes the end of the address space.", what, address, size);
    if (!(flag & RFLG_OVERWRITE))
        for (size_t i = 0; i < size; i++)
            if (hb_get(hb, address + (uint32_t)i, NULL))
                return rfp_fail(RFPERR_INVALID_ARG, "%s: address %08X already holds data.", what, address + (uint32_t)i);
    for (size_t i = 0; i < size; i++)
        hb_put(hb, address + (uint32_t)i, data[i]);
    return rfp_ok();
}

uint32_t RFPHex_LoadBinary(void *hex, uint32_t offset, const char *filename, uint32_t flag)
{
    HexBuf *hb = hb_from_handle(hex);
    if (hb == NULL)
        return RFPERR_INVALID_ARG;
    size_t n;
    uint8_t *buf = read_all(filename, &n);
    if (buf == NULL)
        return RFP_GetLastError();
    uint32_t code = put_bytes(hb, offset, buf, n, flag, filename);
    free(buf);
    return code;
}

uint32_t RFPHex_LoadKey(void *hex, uint32_t opt_type, const char *filename, uint32_t flag)
{
    (void)flag;
    HexBuf *hb = hb_from_handle(hex);
    if (hb == NULL)
        return RFPERR_INVALID_ARG;
    uint32_t size;
    uint8_t *key = read_key(filename, &size);
    if (key == NULL)
        return RFP_GetLastError();
    hb_set_option(hb, opt_type, key, size);
    free(key);
    return rfp_ok();
}

uint32_t RFPHex_LoadUserKey(void *hex, uint32_t address, const char *filename, uint32_t flag)
{
    HexBuf *hb = hb_from_handle(hex);
    if (hb == NULL)
        return RFPERR_INVALID_ARG;
    uint32_t size;
    uint8_t *key = read_key(filename, &size);
    if (key == NULL)
        return RFP_GetLastError();
    uint32_t code = put_bytes(hb, address, key, size, flag | RFLG_OVERWRITE, filename);
    free(key);
    return code;
}

uint32_t RFPHex_SetData(void *hex, uint32_t address, uint32_t size, const uint8_t *data, uint32_t flag)
{
    HexBuf *hb = hb_from_handle(hex);
    if (hb == NULL)
        return RFPERR_INVALID_ARG;
    if (data == NULL && size > 0)
        return rfp_fail(RFPERR_INVALID_ARG, "SetData: no data given.");
    return put_bytes(hb, address, data, size, flag, "SetData");
}

uint32_t RFPHex_GetData(void *hex, uint32_t address, uint32_t size, uint8_t *data, uint32_t flag)
{
    HexBuf *hb = hb_from_handle(hex);
    if (hb == NULL)
        return RFPERR_INVALID_ARG;
    if (size == 0)
        return rfp_ok();
    if (data == NULL || size - 1 > 0xFFFFFFFFu - address)
        return rfp_fail(RFPERR_INVALID_ARG, "GetData: bad range at %08X (size %u).", address, size);
    for (uint32_t i = 0; i < size; i++)
        if (!hb_get(hb, address + i, &data[i])) {
            if (!(flag & FLAG_SKIPVALID))
                return rfp_fail(RFPERR_INVALID_ARG, "GetData: address %08X holds no data.", address + i);
            data[i] = 0xFF;
        }
    return rfp_ok();
}

uint32_t RFPHex_CheckFileType(const char *filename, uint32_t *file_type)
{
    size_t n;
    uint8_t *buf = read_all(filename, &n);
    if (buf == NULL)
        return RFP_GetLastError();
    uint32_t type = type_by_content(buf, n);
    free(buf);
    if (type == 0)
        type = type_by_extension(filename);
    if (file_type != NULL)
        *file_type = type;
    return rfp_ok();
}

uint32_t RFPHex_GetFileInfo(const char *filename, uint32_t *file_size, uint32_t *file_crc)
{
    size_t n;
    uint8_t *buf = read_all(filename, &n);
    if (buf == NULL)
        return RFP_GetLastError();
    if (file_size != NULL)
        *file_size = (uint32_t)n;
    if (file_crc != NULL)
        *file_crc = crc32_of(buf, n);
    free(buf);
    return rfp_ok();
}

uint32_t RFPHex_SetOption(void *hex, uint32_t opt_type, uint32_t size, const uint8_t *data)
{
    HexBuf *hb = hb_from_handle(hex);
    if (hb == NULL)
        return RFPERR_INVALID_ARG;
    if (data == NULL && size > 0)
        return rfp_fail(RFPERR_INVALID_ARG, "SetOption: no data given for option 0x%X.", opt_type);
    hb_set_option(hb, opt_type, data, size);
    return rfp_ok();
}

/* The option's size; 0 when absent (or the handle is 0). */
uint32_t RFPHex_GetOptionSize(void *hex, uint32_t opt_type)
{
    HexBuf *hb = hb_from_handle(hex);
    uint32_t size = 0;
    if (hb != NULL)
        hb_get_option(hb, opt_type, &size);
    return size;
}

/* Copies at most size bytes of the option; the rest of data (if size is larger) is zeroed. */
uint32_t RFPHex_GetOption(void *hex, uint32_t opt_type, uint32_t size, uint8_t *data)
{
    HexBuf *hb = hb_from_handle(hex);
    if (hb == NULL)
        return RFPERR_INVALID_ARG;
    uint32_t have;
    const uint8_t *opt = hb_get_option(hb, opt_type, &have);
    if (opt == NULL)
        return rfp_fail(RFPERR_INVALID_ARG, "The option 0x%X is not set.", opt_type);
    if (data == NULL && size > 0)
        return rfp_fail(RFPERR_INVALID_ARG, "GetOption: no buffer given.");
    if (size > 0) {
        memset(data, 0, size);
        memcpy(data, opt, size < have ? size : have);
    }
    return rfp_ok();
}

/* One record line of Intel HEX: type, 16-bit address and data. */
static void ihex_line(FILE *f, uint8_t type, uint32_t a16, const uint8_t *d, uint32_t n)
{
    uint8_t sum = (uint8_t)(n + (a16 >> 8) + a16 + type);
    fprintf(f, ":%02X%04X%02X", (unsigned)n, (unsigned)(a16 & 0xFFFF), type);
    for (uint32_t i = 0; i < n; i++) {
        fprintf(f, "%02X", d[i]);
        sum += d[i];
    }
    fprintf(f, "%02X\n", (uint8_t)-sum);
}

/* One S-record line: type, address of alen bytes and data. */
static void srec_line(FILE *f, int type, size_t alen, uint32_t a, const uint8_t *d, uint32_t n)
{
    uint8_t count = (uint8_t)(alen + n + 1), sum = count;
    fprintf(f, "S%d%02X", type, count);
    for (size_t i = alen; i-- > 0;) {
        fprintf(f, "%02X", (unsigned)(a >> (8 * i)) & 0xFF);
        sum += (uint8_t)(a >> (8 * i));
    }
    for (uint32_t i = 0; i < n; i++) {
        fprintf(f, "%02X", d[i]);
        sum += d[i];
    }
    fprintf(f, "%02X\n", (uint8_t)~sum);
}

#define LINE_BYTES 16u

static uint32_t save_text(const HexBuf *hb, const char *path, uint32_t type)
{
    uint32_t s, e, from = 0, last_end = 0;
    for (uint32_t a = 0; hb_next_run(hb, a, &s, &e); a = e + 1) {  /* the highest address */
        last_end = e;
        if (e == 0xFFFFFFFFu)
            break;
    }
    int stype = last_end <= 0xFFFFu ? 1 : last_end <= 0xFFFFFFu ? 2 : 3;
    size_t alen = (size_t)stype + 1;
    FILE *f = fopen(path, "w");
    if (f == NULL)
        return rfp_fail(RFPERR_FILE_NOT_FOUND, "Cannot create the file \"%s\".", path);
    if (type == FT_SREC)
        srec_line(f, 0, 2, 0, NULL, 0);
    uint32_t upper = 0;
    int have_upper = 0;
    while (hb_next_run(hb, from, &s, &e)) {
        for (uint32_t a = s;;) {
            uint32_t n = e - a >= LINE_BYTES - 1 ? LINE_BYTES : e - a + 1;
            if (type == FT_IHEX && (a & 0xFFFF) + n > 0x10000)
                n = 0x10000 - (a & 0xFFFF);       /* a line stays inside one 64 KiB segment */
            uint8_t d[LINE_BYTES];
            for (uint32_t i = 0; i < n; i++)
                hb_get(hb, a + i, &d[i]);
            if (type == FT_IHEX) {
                if (!have_upper || upper != a >> 16) {
                    uint8_t u[2] = {(uint8_t)(a >> 24), (uint8_t)(a >> 16)};
                    ihex_line(f, 4, 0, u, 2);
                    upper = a >> 16;
                    have_upper = 1;
                }
                ihex_line(f, 0, a & 0xFFFF, d, n);
            } else {
                srec_line(f, stype, alen, a, d, n);
            }
            if (a + (n - 1) == e)
                break;
            a += n;
        }
        if (e == 0xFFFFFFFFu)
            break;
        from = e + 1;
    }
    if (type == FT_IHEX)
        ihex_line(f, 1, 0, NULL, 0);
    else
        srec_line(f, 10 - stype, alen, 0, NULL, 0);
    if (ferror(f) | fclose(f))
        return rfp_fail(RFPERR_FILE_NOT_FOUND, "Cannot write the file \"%s\".", path);
    return rfp_ok();
}

/* Callers pass flag 0x200 (replace an existing file); an existing file is always replaced. */
uint32_t RFPHex_SaveFile(void *hex, const char *filename, uint32_t file_type, uint32_t flag)
{
    (void)flag;
    HexBuf *hb = hb_from_handle(hex);
    if (hb == NULL)
        return RFPERR_INVALID_ARG;
    if (filename == NULL || filename[0] == '\0')
        return rfp_fail(RFPERR_FILE_NOT_FOUND, "No file name given.");
    if (file_type == FT_IHEX || file_type == FT_SREC)
        return save_text(hb, filename, file_type);
    if (file_type == FT_RPI)
        return hb_save_rpi(hb, filename);
    if (is_encrypted_type(file_type))
        return fail_unsupported(filename, file_type);
    return rfp_fail(RFPERR_INVALID_ARG, "SaveFile: unsupported file type 0x%X.", file_type);
}

/* The range [address, address + size - 1] as raw bytes; bytes without data are written as 0xFF. */
uint32_t RFPHex_SaveBinary(void *hex, const char *filename, uint32_t address, uint32_t size, uint32_t flag)
{
    (void)flag;
    HexBuf *hb = hb_from_handle(hex);
    if (hb == NULL)
        return RFPERR_INVALID_ARG;
    if (size == 0 || size - 1 > 0xFFFFFFFFu - address)
        return rfp_fail(RFPERR_INVALID_ARG, "SaveBinary: bad range at %08X (size %u).", address, size);
    if (filename == NULL || filename[0] == '\0')
        return rfp_fail(RFPERR_FILE_NOT_FOUND, "No file name given.");
    FILE *f = fopen(filename, "wb");
    if (f == NULL)
        return rfp_fail(RFPERR_FILE_NOT_FOUND, "Cannot create the file \"%s\".", filename);
    uint8_t chunk[4096];
    for (uint32_t done = 0; done < size;) {
        uint32_t n = size - done < sizeof chunk ? size - done : (uint32_t)sizeof chunk;
        for (uint32_t i = 0; i < n; i++)
            if (!hb_get(hb, address + done + i, &chunk[i]))
                chunk[i] = 0xFF;
        fwrite(chunk, 1, n, f);
        done += n;
    }
    if (ferror(f) | fclose(f))
        return rfp_fail(RFPERR_FILE_NOT_FOUND, "Cannot write the file \"%s\".", filename);
    return rfp_ok();
}
