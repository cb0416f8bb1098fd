/*
 * Stand-in for the native library "RFP" (libRFP.so), device side: the RFP_* functions.
 * A plain stand-in for the programming tool and the target device, which cannot be had here:
 * one simulated tool ("SIM00001" for every tool type, "COM1" for the COM port) wired to one
 * simulated target per device family. The target's memory, flash options, injected keys, DLM
 * state and ID code persist between runs in "$RFP_SIM_DIR/<family>.rpi" (default ~/.rfp_sim),
 * the .rpi container of hex.c; RFP_SIM_DIR is read at each RFP_Open. Numbers are those of
 * RFPV3's TypeCodeRFP.cs / Constants.cs; see rfp.h for the error codes.
 *
 * Memory maps (address, size, write / erase unit in bytes; erased memory reads 0xFF):
 *   RX    (DEVTYPE_RX 1, "RX_SIM", protocol 12)
 *         AREA_CODE1   Code Flash  0xFFFE0000 128 KiB  write 128  erase 8 KiB (blocks from the top),
 *                      lock bits (MATTR_LOCKBIT): option LOCKBIT 0x50 = the 4-byte LE start
 *                      addresses of the locked blocks (empty when none; chip erase clears it)
 *         AREA_DATA1   Data Flash  0x00100000   8 KiB  write 4    erase 1 KiB
 *         AREA_CONFIG1 Config Area 0xFE7F5D00 128 B    write 16   erase 128 B
 *         needs an input clock (8-24 MHz, RFP_SetupClock in Hz); endian selectable;
 *         options OPBT (8 B), FAW (8 B: start, end), FAWFLAG (4 B), ID (16 B), LOCKBIT.
 *   RH850 (DEVTYPE_RH850 2, "RH850_SIM", protocol 30)
 *         AREA_CODE1   Code Flash  0x00000000 256 KiB  write 256  erase 32 KiB
 *         AREA_DATA1   Data Flash  0xFF200000  32 KiB  write 4    erase 4 KiB
 *         NO blank check command; options OPBT (32 B), PROTECT (4 B), ID (32 B), SECURITY (4 B).
 *   RL78  (DEVTYPE_RL78 3, also RL78LP 4, RL78C 8, TOUCHIC 10; "RL78_SIM", protocol 4)
 *         AREA_CODE1   Code Flash  0x00000000  64 KiB  write 4    erase 2 KiB
 *         AREA_DATA1   Data Flash  0x000F1000   4 KiB  write 1    erase 1 KiB
 *         NO read command; options OPBT (4 B), PROTECT, ID (10 B), SECURITY, BTBLS, BTBLSFLAG.
 *   RA    (DEVTYPE_RA 7, also SYNERGY 5, RE 6; "RA_SIM", protocol 44 = RA8 type 2)
 *         AREA_CODE1   Code Flash  0x00000000 128 KiB  write 128  erase 8 KiB
 *         AREA_DATA1   Data Flash  0x08000000   8 KiB  write 4    erase 1 KiB
 *         AREA_EXTERNAL1 "External Flash 1" after RFP_SetupExternalLoader (loader's configuration file)
 *         TrustZone, DLM states (option 0x70, 4 bytes LE; a new device is in CM, chip erase
 *         leaves SSD; BLANK/CM cannot be entered again), key injection (0x80-0x93,
 *         0x300-0x305: write-only, RFP_VerifyDeviceOption answers 0 when injected), SWAS
 *         recover (boot command 0x1b), external loaders; options FAW, FAWFLAG, ID (16 B),
 *         DLM, BOUNDARY (0x71), SECURITY, OEMROOTKEYFLAG, KEYCERT, CODECERT and the keys.
 * Every family: blank check (but RH850), verify, read (but RL78), checksums ADD32/CRC32/SUB16/
 * CRC16/ADD16 over device and file (absent bytes count as 0xFF). An area holds an ID code when
 * option 0x30 is set and not all 0xFF: RFP_ConnectEx then needs it (RFP_SetConnectInfo type 1
 * or the RFP_QPROC query RQT_IDAUTH).
 *
 * Events (RFP_IPROC): type 0 begin (pid = RPID_*, param1 1 = abortable), 1 end (param2 NULL),
 * 2 progress (param1 percent, in 10 % steps), 3 area (param2 -> InfoAreaData: kind 1 memory
 * area with range, kind 2 flash option), 5 log line (param1 level, param2 text; checksum
 * results at level 1). A non-zero answer aborts with RFPERR_CANCEL.
 */
#define _GNU_SOURCE
#include <ctype.h>
#include <dirent.h>
#include <stdarg.h>
#include <stdio.h>
#include <stdlib.h>
#include <string.h>
#include <strings.h>
#include <sys/stat.h>
#include "rfp.h"

uint32_t RFP_GetLastErrorString(uint32_t lang, char *buf, uint32_t bufsize);  /* error.c */

/* ---- numbers (TypeCodeRFP.cs, Constants.cs) ------------------------------------------------- */
#define DEVTYPE_RX 1
#define DEVTYPE_RH850 2
#define DEVTYPE_RL78 3
#define DEVTYPE_RA 7
#define COMMTYPE_COMPORT 1
#define RFLG_OFFLINE 0x00000001u          /* RFP_Open */
#define RFLG_NOERASE 0x00000020u          /* no erase at all */
#define RFLG_NOAUTOERASE 0x00000040u      /* no automatic erase before writing */
#define RFLG_PARTIALREAD 0x00000100u      /* read: skip blank erase units */
#define RFLG_FILLCODE 0x00001000u         /* fill unused code areas with 0xFF */
#define RFLG_FILLDATA 0x00002000u         /* fill unused data flash with 0xFF */
#define RFLG_IGNORERANGE 0x01000000u      /* AutoProcedure: whole areas, not the ranges */
#define RFLG_AREA_CHECKSUM 0x02000000u    /* checksum per whole area */
#define RFLG_CHECKONLY 0x10000000u        /* WriteDeviceOption: only check */
#define RFLG_AUTH_AL2 0x00100000u         /* ConnectEx */
#define RFLG_AUTH_AL1 0x00200000u
#define ACT_ERASECHIP 0x0001u             /* Constants.AutoProcedureActions */
#define ACT_ERASEALL 0x0002u
#define ACT_ERASERANGE 0x0004u
#define ACT_WRITE 0x0010u
#define ACT_VERIFY 0x0020u
#define ACT_WRITEOPT 0x0100u
#define ACT_VERIFYOPT 0x0200u
#define ACT_SUMDEVICE 0x1000u
#define ACT_SUMFILE 0x2000u
#define RIT_BEGIN 0
#define RIT_END 1
#define RIT_PROGRESS 2
#define RIT_AREA 3
#define RIT_MESSAGE 5
#define RQT_IDAUTH 0
#define RPID_OPEN 1
#define RPID_CONNECT 2
#define RPID_SETUP 3
#define RPID_BLANKCHECK 4
#define RPID_ERASE 5
#define RPID_WRITE 6
#define RPID_READ 8
#define RPID_CHECKSUM 9
#define RPID_VERIFY 10
#define RPID_ERASECHIP 11
#define RPID_CLOSE 20
#define KIND_AREA 1                       /* InfoAreaData.area_type */
#define KIND_OPTION 2
#define ADDR_RANGE 2                      /* InfoAreaData.addr_type */
#define DRV_SCAN_S 1                      /* RFP_DPROC type: sent / received bytes */
#define DRV_SCAN_R 2
#define AREA_CHIP 0xFFFFFFFFu
#define AREA_ALL 0x00FFFFFFu
#define AREA_CODE1 0x00000001u
#define AREA_DATA1 0x00000010u
#define AREA_CONFIG1 0x00010000u
#define AREA_OPTION 0x01000000u
#define AREA_EXTERNAL1 0x40000000u
#define MATTR_DESCORDER 0x00000002u
#define MATTR_LOCKBIT 0x00000004u
#define OPTTYPE_OPBT 0x01
#define OPTTYPE_FAW 0x10
#define OPTTYPE_FAWFLAG 0x11
#define OPTTYPE_PROTECT 0x20
#define OPTTYPE_ID 0x30
#define OPTTYPE_LOCKBIT 0x50
#define OPTTYPE_DLM 0x70                  /* API.ReadState/WriteState */
#define OPTTYPE_BOUNDARY 0x71
#define OPTTYPE_BLANKKEY 0x80
#define OPTTYPE_SECKEY 0x82
#define OPTTYPE_NONSECKEY 0x83
#define OPTTYPE_RMAKEY 0x87
#define OPTTYPE_RMAACKKEY 0x88
#define OPTTYPE_AL2KEY 0x92
#define OPTTYPE_AL1KEY 0x93
#define OPTTYPE_SECURITY 0x100
#define OPTTYPE_BTBLS 0x240
#define OPTTYPE_BTBLSFLAG 0x241
#define OPTTYPE_OEMROOTKEY0 0x300
#define OPTTYPE_OEMROOTKEYFLAG 0x301
#define OPTTYPE_OEMROOTKEY1 0x303
#define OPTTYPE_OEMROOTKEY2 0x304
#define OPTTYPE_OEMROOTKEY3 0x305
#define OPTTYPE_KEYCERT 0x310
#define OPTTYPE_CODECERT 0x320
#define SUMTYPE_ADD32 0x01
#define SUMTYPE_CRC32 0x02
#define SUMTYPE_SUB16 0x04
#define SUMTYPE_CRC16 0x08
#define SUMTYPE_ADD16 0x20
#define SECTYPE_ID 0x01
#define BOOT_SWASRECOVER 0x1b
#define DLMST_BLANK 0x0
#define DLMST_CM 0x1
#define DLMST_SSD 0x2
#define AL_NONE 0                         /* Constants.AuthenticationLevelType */
#define AL_AL1 3
#define AL_AL2 2
/* Errors not in rfp.h (ErrorCodeRFP in RFPLib.cs). */
#define RFPERR_OPTION_NOT_FOUND 0xE3000102u
#define RFPERR_UNSUPPORTED_DEVICE 0xE3000106u
#define RFPERR_DEVICE_MISMATCH 0xE3000107u
#define RFPERR_UNSUPPORTED_EXTFLASH 0xE300010Fu
#define RFPERR_TRANSIT_STATE 0xE3000902u

/* ---- the device families -------------------------------------------------------------------- */
typedef struct {
    uint32_t area, addr, size, wunit, eunit, sunit, runit, attr;
    char name[64];
} AreaDef;

typedef struct {
    const char *key, *name, *code, *uid;
    uint32_t protocol, id_size, pw_size, key_size, opbt_size, sums;
    int blankcheck, verify, read, clock, endian, faw, tz, ext, swas;
    const uint32_t *opts;                 /* supported flash options, 0-terminated */
    int nareas;
    AreaDef areas[3];
} Family;

static const uint32_t opts_rx[] = {OPTTYPE_OPBT, OPTTYPE_FAW, OPTTYPE_FAWFLAG, OPTTYPE_ID, OPTTYPE_LOCKBIT, 0};
static const uint32_t opts_rh[] = {OPTTYPE_OPBT, OPTTYPE_PROTECT, OPTTYPE_ID, OPTTYPE_SECURITY, 0};
static const uint32_t opts_rl[] = {OPTTYPE_OPBT, OPTTYPE_PROTECT, OPTTYPE_ID, OPTTYPE_SECURITY,
                                   OPTTYPE_BTBLS, OPTTYPE_BTBLSFLAG, 0};
static const uint32_t opts_ra[] = {OPTTYPE_FAW, OPTTYPE_FAWFLAG, OPTTYPE_ID, OPTTYPE_DLM, OPTTYPE_BOUNDARY,
                                   OPTTYPE_SECURITY, OPTTYPE_BLANKKEY, OPTTYPE_SECKEY, OPTTYPE_NONSECKEY,
                                   OPTTYPE_RMAKEY, OPTTYPE_RMAACKKEY, OPTTYPE_AL2KEY, OPTTYPE_AL1KEY,
                                   OPTTYPE_OEMROOTKEY0, OPTTYPE_OEMROOTKEYFLAG, OPTTYPE_OEMROOTKEY1,
                                   OPTTYPE_OEMROOTKEY2, OPTTYPE_OEMROOTKEY3, OPTTYPE_KEYCERT,
                                   OPTTYPE_CODECERT, 0};

static const Family families[] = {
    {"RX", "RX_SIM", "SIM-RX-0001", "52580000000000000000000000000001", 12, 16, 0, 0, 8,
     SUMTYPE_ADD32 | SUMTYPE_CRC32, 1, 1, 1, 1, 1, 1, 0, 0, 0, opts_rx, 3,
     {{AREA_CODE1, 0xFFFE0000u, 0x20000, 128, 0x2000, 4, 1, MATTR_DESCORDER | MATTR_LOCKBIT, "Code Flash"},
      {AREA_DATA1, 0x00100000u, 0x2000, 4, 0x400, 4, 1, 0, "Data Flash"},
      {AREA_CONFIG1, 0xFE7F5D00u, 0x80, 16, 0x80, 4, 1, 0, "Config Area"}}},
    {"RH850", "RH850_SIM", "SIM-RH850-0001", "", 30, 32, 0, 0, 32,
     SUMTYPE_CRC32 | SUMTYPE_ADD32, 0, 1, 1, 0, 0, 0, 0, 0, 0, opts_rh, 2,
     {{AREA_CODE1, 0x00000000u, 0x40000, 256, 0x8000, 4, 1, 0, "Code Flash"},
      {AREA_DATA1, 0xFF200000u, 0x8000, 4, 0x1000, 4, 1, 0, "Data Flash"}}},
    {"RL78", "RL78_SIM", "SIM-RL78-0001", "", 4, 10, 0, 0, 4,
     SUMTYPE_SUB16 | SUMTYPE_CRC32 | SUMTYPE_ADD16, 1, 1, 0, 0, 0, 0, 0, 0, 0, opts_rl, 2,
     {{AREA_CODE1, 0x00000000u, 0x10000, 4, 0x800, 4, 1, 0, "Code Flash"},
      {AREA_DATA1, 0x000F1000u, 0x1000, 1, 0x400, 1, 1, 0, "Data Flash"}}},
    {"RA", "RA_SIM", "SIM-RA-0001", "52410000000000000000000000000001", 44, 16, 0, 16, 0,
     SUMTYPE_CRC32 | SUMTYPE_ADD32 | SUMTYPE_CRC16 | SUMTYPE_ADD16, 1, 1, 1, 0, 0, 1, 1, 1, 1, opts_ra, 2,
     {{AREA_CODE1, 0x00000000u, 0x20000, 128, 0x2000, 4, 1, 0, "Code Flash"},
      {AREA_DATA1, 0x08000000u, 0x2000, 4, 0x400, 4, 1, 0, "Data Flash"}}},
};

static const uint32_t bauds[] = {9600, 115200, 250000, 500000, 1000000, 1500000, 2000000, 4000000};
#define DEFAULT_BAUD 1000000u
static const char *dlm_names[] = {"BLANK", "CM", "SSD", "NSECSD", "DPL", "LCK_DBG", "LCK_BOOT",
                                  "RMA_REQ", "RMA_ACK", "RMA_RET"};

/* ---- native structs (Pack = 1, RFPLib.cs) --------------------------------------------------- */
#pragma pack(push, 1)
typedef struct { char name[64], desc_name[80]; uint8_t enable; uint32_t flag; } RFP_CommListInfo;
typedef struct {
    uint32_t area, address, size, write_unitsize, erase_unitsize, sum_unitsize, read_unitsize, attribute;
    char name[64];
} RFP_MemoryAreaInfo;
typedef struct { char name[64]; uint32_t version_old, version; uint16_t vcc; } RFP_CommStatus;
typedef struct {
    uint8_t setup_required; uint32_t cpu_clock, peri_clock; uint8_t baud_type;
    uint32_t baud_min, baud_max, baud_num, baud_default;
} RFP_BaudrateInfo;
typedef struct {
    uint8_t setup_required; uint32_t osc_min, osc_max, cpu_min, cpu_max, pclk_min, pclk_max;
    uint8_t supportclk_num, supportclk[8], cpuratio_num; uint16_t cpuratio[32];
    uint8_t pclkratio_num; uint16_t pclkratio[32];
} RFP_ClockInfo;
typedef struct {
    char name[64], loader_file_name[256], device_name[64]; uint32_t start_address;
    char external_memory_name[64]; uint32_t external_memory_size, write_unit; uint8_t sector_num;
    uint32_t sector_size[32], sector_count[32];
} RFP_ExternalLoaderInfo;
typedef struct { uint32_t area_type, target, addr_type, start_addr, end_addr; } InfoAreaData;
#pragma pack(pop)
typedef char check_sizes[(sizeof(RFP_CommListInfo) == 149 && sizeof(RFP_MemoryAreaInfo) == 96 &&
                          sizeof(RFP_CommStatus) == 74 && sizeof(RFP_BaudrateInfo) == 26 &&
                          sizeof(RFP_ClockInfo) == 164 && sizeof(RFP_ExternalLoaderInfo) == 717) ? 1 : -1];

typedef uint32_t (*RFP_IPROC)(void *flash, uint32_t type, uint32_t pid, uint32_t param1, void *param2);
typedef uint32_t (*RFP_QPROC)(void *flash, uint32_t type, uint32_t id_type, uint32_t size, void *data, uint32_t *output);
typedef void (*RFP_DPROC)(void *flash, uint32_t type, uint32_t size, void *data);

/* ---- the session ---------------------------------------------------------------------------- */
#define MAX_SESSIONS 16
typedef struct { uint32_t type, size; uint8_t data[64]; } ConnInfo;
typedef struct {
    const Family *f;
    int offline, connected, dirty, ext_on;
    uint32_t pid, clock, baud, al;
    char tool[16], path[1024], loader_dir[1024];
    RFP_IPROC iproc; RFP_QPROC qproc; RFP_DPROC dproc;
    HexBuf *mem;                          /* memory (absent = erased) and options of the target */
    ConnInfo conn[8]; int nconn;
    AreaDef ext; RFP_ExternalLoaderInfo loader;
} Sess;
static Sess *sessions[MAX_SESSIONS];
typedef struct { uint32_t s, e; } Rng;
typedef struct { uint32_t b, e; const AreaDef *a; } Unit;

static Sess *sess(void *h)
{
    for (int i = 0; h != NULL && i < MAX_SESSIONS; i++)
        if (sessions[i] == h)
            return h;
    rfp_fail(RFPERR_INVALID_ARG, "Invalid session handle (%s).", h == NULL ? "0" : "not open");
    return NULL;
}
#define SESSION(h) Sess *s = sess(h); if (s == NULL) return RFPERR_INVALID_ARG
#define CONNECTED(s) if (!(s)->connected) return rfp_fail(RFPERR_ILLEGAL_CALL, "The device is not connected%s.", (s)->offline ? " (offline session)" : "")

static int n_areas(const Sess *s) { return s->f->nareas + (s->ext_on ? 1 : 0); }
static const AreaDef *area_i(const Sess *s, int i) { return i < s->f->nareas ? &s->f->areas[i] : &s->ext; }
static uint32_t aend(const AreaDef *a) { return a->addr + a->size - 1; }
static const AreaDef *area_of(const Sess *s, uint32_t addr)
{
    for (int i = 0; i < n_areas(s); i++)
        if (addr >= area_i(s, i)->addr && addr <= aend(area_i(s, i)))
            return area_i(s, i);
    return NULL;
}
/* Whether an area selector (an AREA_* code, AREA_ALL or AREA_CHIP) takes in an area. */
static int area_match(uint32_t sel, uint32_t area)
{
    if (sel == AREA_CHIP || sel == area)
        return 1;
    if (sel == AREA_ALL)
        return area < AREA_OPTION;
    return sel <= 0xFF && area <= 0xFF && (sel & area) != 0;
}
/* The whole areas (at most 8) that an area selector takes in: their count. */
static int select_areas(const Sess *s, uint32_t sel, Rng *r)
{
    int nr = 0;
    for (int i = 0; i < n_areas(s) && nr < 8; i++)
        if (area_match(sel, area_i(s, i)->area))
            r[nr++] = (Rng){area_i(s, i)->addr, aend(area_i(s, i))};
    return nr;
}
static int is_data_area(uint32_t area) { return area >= AREA_DATA1 && area <= 0x80; }

/* ---- events, trace, errors ------------------------------------------------------------------ */
static int ev(Sess *s, uint32_t type, uint32_t p1, void *p2)
{
    return s->iproc != NULL && s->iproc(s, type, s->pid, p1, p2) != 0;
}
static void trace(Sess *s, uint8_t cmd, uint32_t addr, uint32_t len)
{
    if (s->dproc == NULL)
        return;
    uint8_t tx[12] = {0x01, 9, cmd, addr >> 24, addr >> 16, addr >> 8, addr, len >> 24, len >> 16, len >> 8, len, 0};
    uint8_t rx[6] = {0x81, 0x02, cmd, 0x00, 0, 0x03};
    for (int i = 1; i < 11; i++)
        tx[11] -= tx[i];
    rx[4] = (uint8_t)(0 - rx[1] - rx[2] - rx[3]);
    s->dproc(s, DRV_SCAN_S, sizeof tx, tx);
    s->dproc(s, DRV_SCAN_R, sizeof rx, rx);
}
static int begin(Sess *s, uint32_t pid)
{
    s->pid = pid;
    trace(s, (uint8_t)(0x10 + pid), 0, 0);
    return ev(s, RIT_BEGIN, 1, NULL);
}
static int end(Sess *s) { return ev(s, RIT_END, 0, NULL); }
static int area_ev(Sess *s, uint32_t kind, uint32_t target, uint32_t lo, uint32_t hi)
{
    InfoAreaData d = {kind, target, kind == KIND_AREA ? ADDR_RANGE : 0, lo, hi};
    trace(s, 0x40, lo, hi - lo + 1);
    return ev(s, RIT_AREA, 0, &d);
}
static int logline(Sess *s, uint32_t level, const char *fmt, ...)
{
    char text[512];
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(text, sizeof text, fmt, ap);
    va_end(ap);
    return ev(s, RIT_MESSAGE, level, text);
}
typedef struct { uint64_t total, done; int last; } Prog;
static int progress(Sess *s, Prog *p)
{
    int pct = p->total ? (int)(++p->done * 100 / p->total) : 100;
    if (pct / 10 > p->last / 10) {
        p->last = pct;
        return ev(s, RIT_PROGRESS, (uint32_t)pct, NULL);
    }
    return 0;
}
static uint32_t cancelled(void) { return rfp_fail(RFPERR_CANCEL, "The operation was cancelled."); }
#define ABORT_IF(x) do { if (x) { code = cancelled(); goto out; } } while (0)
#define TRY(x) do { if ((code = (x)) != 0) goto out; } while (0)

/* Saves the target state when it changed (keeping the error of a failed operation). */
static uint32_t finish(Sess *s, uint32_t code)
{
    if (s->dirty && !s->offline) {
        char text[1024] = "";
        if (code != 0)
            RFP_GetLastErrorString(0, text, sizeof text);
        s->dirty = 0;
        uint32_t sc = hb_save_rpi(s->mem, s->path);
        if (code != 0)
            return rfp_fail(code, "%s", text);
        if (sc != 0)
            return sc;
    }
    return code != 0 ? code : rfp_ok();
}

/* ---- memory helpers ------------------------------------------------------------------------- */
static int has_data(const HexBuf *hb, uint32_t lo, uint32_t hi)
{
    for (uint64_t a = lo; a <= hi; a++)
        if (hb_get(hb, (uint32_t)a, NULL))
            return 1;
    return 0;
}
static uint8_t byte_at(const HexBuf *hb, uint32_t a)
{
    uint8_t v = 0xFF;
    hb_get(hb, a, &v);
    return v;
}
static int fills(const AreaDef *a, uint32_t flag)
{
    return (flag & (is_data_area(a->area) ? RFLG_FILLDATA : RFLG_FILLCODE)) != 0;
}
/* Fails with RFPERR_DEV_ADDRESS unless [lo, hi] lies wholly inside the areas. */
static uint32_t check_covered(const Sess *s, uint32_t lo, uint32_t hi, uint32_t code, const char *what)
{
    if (lo > hi)
        return rfp_fail(RFPERR_INVALID_ARG, "Bad address range 0x%08X-0x%08X.", lo, hi);
    for (uint64_t a = lo; a <= hi; ) {
        const AreaDef *ar = area_of(s, (uint32_t)a);
        if (ar == NULL)
            return rfp_fail(code, "%s 0x%08X is outside the memory areas of the device (%s).", what, (uint32_t)a, s->f->name);
        a = (uint64_t)aend(ar) + 1;
    }
    return 0;
}
/* The ranges of an operation: those given, or every area when none are given or whole is set. */
static uint32_t get_ranges(const Sess *s, int n, const uint32_t *st, const uint32_t *en, int whole, Rng **out, int *nr)
{
    *out = NULL;
    *nr = 0;
    if (whole || n <= 0 || st == NULL || en == NULL)
        n = 0;
    Rng *r = malloc(sizeof *r * (size_t)(n > 0 ? n : n_areas(s)) + 1);
    if (r == NULL)
        return rfp_fail(RFPERR_INVALID_ARG, "Out of memory.");
    if (n == 0)
        for (int i = 0; i < n_areas(s); i++)
            r[(*nr)++] = (Rng){area_i(s, i)->addr, aend(area_i(s, i))};
    for (int i = 0; i < n; i++) {
        uint32_t code = check_covered(s, st[i], en[i], RFPERR_DEV_ADDRESS, "Address");
        if (code != 0) {
            free(r);
            return code;
        }
        r[(*nr)++] = (Rng){st[i], en[i]};
    }
    *out = r;
    return 0;
}
static int unit_cmp(const void *x, const void *y)
{
    uint32_t a = ((const Unit *)x)->b, b = ((const Unit *)y)->b;
    return a < b ? -1 : a > b;
}
/* The write (or erase) units of the areas that the ranges touch, sorted, each once. */
static int get_units(const Sess *s, const Rng *r, int nr, int erase, Unit **out)
{
    size_t n = 0, cap = 256;
    Unit *u = malloc(cap * sizeof *u);
    for (int i = 0; u != NULL && i < n_areas(s); i++) {
        const AreaDef *a = area_i(s, i);
        uint32_t size = erase ? a->eunit : a->wunit;
        if (size == 0)
            continue;
        for (int k = 0; u != NULL && k < nr; k++) {
            uint32_t lo = r[k].s > a->addr ? r[k].s : a->addr, hi = r[k].e < aend(a) ? r[k].e : aend(a);
            if (lo > hi)
                continue;
            for (uint64_t b = lo - (lo - a->addr) % size; b <= hi; b += size) {
                if (n == cap && (u = realloc(u, (cap *= 2) * sizeof *u)) == NULL)
                    break;
                uint64_t e = b + size - 1;
                u[n++] = (Unit){(uint32_t)b, (uint32_t)(e < aend(a) ? e : aend(a)), a};
            }
        }
    }
    if (u == NULL)
        return -1;
    qsort(u, n, sizeof *u, unit_cmp);
    size_t m = 0;
    for (size_t i = 0; i < n; i++)
        if (m == 0 || u[m - 1].b != u[i].b)
            u[m++] = u[i];
    *out = u;
    return (int)m;
}

/* ---- options -------------------------------------------------------------------------------- */
static int opt_supported(const Family *f, uint32_t t)
{
    for (const uint32_t *p = f->opts; *p != 0; p++)
        if (*p == t)
            return 1;
    return 0;
}
static int is_key(uint32_t t)
{
    return t == OPTTYPE_BLANKKEY || t == OPTTYPE_SECKEY || t == OPTTYPE_NONSECKEY || t == OPTTYPE_RMAKEY ||
           t == OPTTYPE_RMAACKKEY || t == OPTTYPE_AL2KEY || t == OPTTYPE_AL1KEY || t == OPTTYPE_OEMROOTKEY0 ||
           (t >= OPTTYPE_OEMROOTKEY1 && t <= OPTTYPE_OEMROOTKEY3);
}
static uint32_t le32(const uint8_t *p) { return p[0] | p[1] << 8 | p[2] << 16 | (uint32_t)p[3] << 24; }
static uint32_t dlm_state(const Sess *s)
{
    uint32_t n;
    const uint8_t *p = hb_get_option(s->mem, OPTTYPE_DLM, &n);
    return p != NULL && n >= 4 ? le32(p) : DLMST_CM;
}
static const char *dlm_name(uint32_t st)
{
    static const char *oem[] = {"OEM_PL2", "OEM_PL1", "OEM_PL0"};
    return st <= 9 ? dlm_names[st] : st >= 0x12 && st <= 0x14 ? oem[st - 0x12] : "unknown";
}
static int key_injected(const Sess *s, uint32_t t)
{
    if (t == OPTTYPE_BLANKKEY)
        return !hb_get_option(s->mem, OPTTYPE_SECKEY, NULL) && !hb_get_option(s->mem, OPTTYPE_NONSECKEY, NULL);
    return hb_get_option(s->mem, t, NULL) != NULL;
}
/* An option of the device: stored, or its default (OPBT erased, DLM state, no lock bits). NULL when unset. */
static const uint8_t *opt_get(const Sess *s, uint32_t t, uint32_t *size, uint8_t *tmp)
{
    const uint8_t *p = hb_get_option(s->mem, t, size);
    if (p != NULL || is_key(t))
        return p;
    if (t == OPTTYPE_OPBT && s->f->opbt_size != 0) {
        memset(tmp, 0xFF, *size = s->f->opbt_size);
        return tmp;
    }
    if (t == OPTTYPE_DLM && opt_supported(s->f, t)) {
        uint32_t st = dlm_state(s);
        memcpy(tmp, (uint8_t[]){st, st >> 8, st >> 16, st >> 24}, *size = 4);
        return tmp;
    }
    if (t == OPTTYPE_LOCKBIT && opt_supported(s->f, t)) {
        *size = 0;
        return tmp;
    }
    return NULL;
}
/* Checks and (unless check_only) stores one option or injects one key. */
static uint32_t opt_write(Sess *s, uint32_t t, const uint8_t *data, uint32_t size, int check_only)
{
    if (!opt_supported(s->f, t))
        return rfp_fail(RFPERR_DEV_NOT_SUPPORTED, "The device (%s) has no flash option 0x%X.", s->f->name, t);
    if (t == OPTTYPE_ID && size != s->f->id_size)
        return rfp_fail(RFPERR_INVALID_ARG, "The ID code must be %u bytes (given: %u).", s->f->id_size, size);
    if (t == OPTTYPE_DLM) {
        uint32_t st = size >= 4 ? le32(data) : 0xFFFFFFFFu, cur = dlm_state(s);
        if (size < 4 || (st > 9 && (st < 0x12 || st > 0x14)))
            return rfp_fail(RFPERR_INVALID_ARG, "Unknown DLM state 0x%X.", st);
        if (st != cur && (st == DLMST_BLANK || st == DLMST_CM))
            return rfp_fail(RFPERR_TRANSIT_STATE, "The device cannot change from state %s to %s.", dlm_name(cur), dlm_name(st));
        if (!check_only && st != cur)
            logline(s, 5, "State transition: %s -> %s", dlm_name(cur), dlm_name(st));
    }
    if (!check_only) {
        hb_set_option(s->mem, t, data, size);
        s->dirty = 1;
    }
    return 0;
}
/* Resets the options to those of a new device (chip erase): DLM state SSD, no keys, no ID. */
static void reset_options(Sess *s)
{
    uint32_t t, n;
    const uint8_t *d;
    while (hb_option_at(s->mem, 0, &t, &d, &n))
        hb_remove_option(s->mem, t);
    if (opt_supported(s->f, OPTTYPE_DLM))
        hb_set_option(s->mem, OPTTYPE_DLM, (const uint8_t[]){DLMST_SSD, 0, 0, 0}, 4);
    s->dirty = 1;
}

/* ---- tools and sessions --------------------------------------------------------------------- */
static const char *tool_name(uint32_t comm_type) { return comm_type == COMMTYPE_COMPORT ? "COM1" : "SIM00001"; }

uint32_t RFP_GetCommList(uint32_t comm_type, uint32_t max_list, RFP_CommListInfo *info)
{
    if (max_list == 0 || info == NULL)
        return 0;
    memset(info, 0, sizeof *info);
    snprintf(info->name, sizeof info->name, "%s", tool_name(comm_type));
    snprintf(info->desc_name, sizeof info->desc_name, "%s", comm_type == COMMTYPE_COMPORT ?
             "Simulated serial port" : "Simulated programming tool");
    info->enable = 1;
    rfp_ok();
    return 1;
}

static void mkdirs(const char *dir)
{
    char p[1024];
    snprintf(p, sizeof p, "%s", dir);
    for (char *c = p + 1; *c != '\0'; c++)
        if (*c == '/') {
            *c = '\0';
            mkdir(p, 0777);
            *c = '/';
        }
    mkdir(p, 0777);
}

void *RFP_Open(uint32_t dev_type, uint32_t comm_type, const char *name, uint32_t if_type, uint32_t flag,
               RFP_IPROC iproc, RFP_QPROC qproc)
{
    (void)if_type;
    int fi = dev_type == DEVTYPE_RX ? 0 : dev_type == DEVTYPE_RH850 ? 1 :
             (dev_type == DEVTYPE_RL78 || dev_type == 4 || dev_type == 8 || dev_type == 10) ? 2 :
             (dev_type == DEVTYPE_RA || dev_type == 5 || dev_type == 6) ? 3 : -1;
    if (fi < 0) {
        rfp_fail(RFPERR_UNSUPPORTED_DEVICE, "The device type %u is not simulated (RX 1, RH850 2, RL78 3, RA 7).", dev_type);
        return NULL;
    }
    int offline = (flag & RFLG_OFFLINE) != 0;
    if (!offline && name != NULL && name[0] != '\0' && strcasestr(name, "autoselect") == NULL &&
        strcasecmp(name, tool_name(comm_type)) != 0) {
        rfp_fail(RFPERR_COMM_NOT_FOUND, "The tool \"%s\" is not found (connected: %s).", name, tool_name(comm_type));
        return NULL;
    }
    int slot = 0;
    while (slot < MAX_SESSIONS && sessions[slot] != NULL)
        slot++;
    Sess *s = slot < MAX_SESSIONS ? calloc(1, sizeof *s) : NULL;
    if (s == NULL || (s->mem = hb_new()) == NULL) {
        free(s);
        rfp_fail(RFPERR_INVALID_ARG, "Too many sessions are open.");
        return NULL;
    }
    s->f = &families[fi];
    s->offline = offline;
    s->iproc = iproc;
    s->qproc = qproc;
    s->baud = DEFAULT_BAUD;
    snprintf(s->tool, sizeof s->tool, "%s", tool_name(comm_type));
    const char *dir = getenv("RFP_SIM_DIR"), *home = getenv("HOME");
    char def[512];
    if (dir == NULL || dir[0] == '\0') {
        snprintf(def, sizeof def, "%s/.rfp_sim", home != NULL && home[0] != '\0' ? home : "/tmp");
        dir = def;
    }
    snprintf(s->path, sizeof s->path, "%s/%s.rpi", dir, s->f->key);
    if (!offline) {
        mkdirs(dir);
        FILE *f = fopen(s->path, "rb");
        if (f != NULL) {
            fclose(f);
            if (hb_load_rpi(s->mem, s->path) != 0) {
                hb_free(s->mem);
                free(s);
                return NULL;
            }
        }
    }
    sessions[slot] = s;
    s->pid = RPID_OPEN;
    rfp_ok();
    return s;
}

uint32_t RFP_Close(void *h, uint32_t close_type)
{
    (void)close_type;
    SESSION(h);
    if (!s->offline && s->connected) {
        s->pid = RPID_CLOSE;
        trace(s, 0x20 + RPID_CLOSE, 0, 0);
    }
    uint32_t code = finish(s, 0);
    for (int i = 0; i < MAX_SESSIONS; i++)
        if (sessions[i] == s)
            sessions[i] = NULL;
    hb_free(s->mem);
    free(s);
    return code;
}

uint32_t RFP_SetDrvConfig(void *h, uint32_t mode, RFP_DPROC dproc)
{
    (void)mode;
    SESSION(h);
    s->dproc = dproc;
    return rfp_ok();
}

uint32_t RFP_GetCommStatus(void *h, RFP_CommStatus *st)
{
    SESSION(h);
    if (st == NULL)
        return rfp_fail(RFPERR_INVALID_ARG, "No status buffer.");
    memset(st, 0, sizeof *st);
    snprintf(st->name, sizeof st->name, "%s", s->tool);
    st->version_old = st->version = 0x01000000u;
    st->vcc = 330;
    return rfp_ok();
}

uint32_t RFP_SetPowerSupply(void *h, uint16_t voltage)
{
    SESSION(h);
    if (voltage > 550)  /* 10 mV units: the tool supplies up to 5.5 V */
        return rfp_fail(RFPERR_INVALID_ARG, "The tool cannot supply %u.%02u V.", voltage / 100, voltage % 100);
    return rfp_ok();
}

uint32_t RFP_SetIO(void *h, uint32_t out_bit, uint32_t enable_bit)
{
    (void)out_bit; (void)enable_bit;
    SESSION(h);
    return rfp_ok();
}

uint32_t RFP_SetConnectInfo(void *h, uint32_t type, uint32_t size, const uint8_t *data)
{
    SESSION(h);
    if (size > 64 || (size > 0 && data == NULL))
        return rfp_fail(RFPERR_INVALID_ARG, "Bad authentication data (type 0x%X, %u bytes).", type, size);
    int i = 0;
    while (i < s->nconn && s->conn[i].type != type)
        i++;
    if (i == 8)
        return rfp_fail(RFPERR_INVALID_ARG, "Too many authentication codes.");
    s->nconn += i == s->nconn;
    s->conn[i].type = type;
    s->conn[i].size = size;
    if (size > 0)
        memcpy(s->conn[i].data, data, size);
    return rfp_ok();
}

/* ID code authentication when the target holds one. */
static uint32_t authenticate(Sess *s)
{
    uint32_t n;
    const uint8_t *id = hb_get_option(s->mem, OPTTYPE_ID, &n);
    uint32_t k = 0;
    while (id != NULL && k < n && id[k] == 0xFF)
        k++;
    if (id == NULL || k == n || n > 64)
        return 0;
    ConnInfo *given = NULL;
    for (int i = 0; i < s->nconn; i++)
        if (s->conn[i].type == SECTYPE_ID && s->conn[i].size > 0)
            given = &s->conn[i];
    if (given != NULL && given->size == n && memcmp(given->data, id, n) == 0)
        return 0;
    uint8_t buf[256];
    uint32_t out = 0;
    memset(buf, 0xFF, sizeof buf);
    if (given != NULL)
        memcpy(buf, given->data, given->size < n ? given->size : n);
    if (s->qproc == NULL || s->qproc(s, RQT_IDAUTH, SECTYPE_ID, n, buf, &out) != 0) {
        if (given == NULL && s->qproc != NULL)
            return rfp_fail(RFPERR_CANCEL, "The ID code authentication was cancelled.");
        return rfp_fail(RFPERR_DEV_AUTHENTICATION, "ID code authentication failed: %s.",
                        given != NULL ? "the ID code does not match" : "the device is protected by an ID code");
    }
    if (memcmp(buf, id, n) != 0)
        return rfp_fail(RFPERR_DEV_AUTHENTICATION, "ID code authentication failed: the ID code does not match.");
    return RFP_SetConnectInfo(s, SECTYPE_ID, n, buf);
}

uint32_t RFP_ConnectEx(void *h, uint32_t mode_entry, uint32_t init_baud, uint32_t flag, void *hex)
{
    (void)mode_entry; (void)hex;
    SESSION(h);
    if (s->offline)
        return rfp_fail(RFPERR_ILLEGAL_CALL, "An offline session cannot connect to the device.");
    uint32_t code = 0;
    ABORT_IF(begin(s, RPID_CONNECT));
    TRY(authenticate(s));
    s->al = (flag & RFLG_AUTH_AL2) ? AL_AL2 : (flag & RFLG_AUTH_AL1) ? AL_AL1 : AL_NONE;
    if (init_baud != 0)
        s->baud = init_baud;
    s->connected = 1;
    ABORT_IF(end(s));
out:
    return finish(s, code);
}

uint32_t RFP_GetClockInfo(void *h, RFP_ClockInfo *ci)
{
    SESSION(h);
    if (ci == NULL)
        return rfp_fail(RFPERR_INVALID_ARG, "No clock information buffer.");
    memset(ci, 0, sizeof *ci);
    if (s->f->clock)
        *ci = (RFP_ClockInfo){1, 8000, 24000, 8000, 120000, 8000, 60000};
    return rfp_ok();
}

uint32_t RFP_SetupClock(void *h, uint8_t clk_set, uint32_t osc_clock, uint32_t cpu_clock, uint32_t peri_clock)
{
    (void)clk_set; (void)cpu_clock; (void)peri_clock;
    SESSION(h);
    if (s->f->clock && !s->offline && (osc_clock < 8000000u || osc_clock > 24000000u))
        return rfp_fail(RFPERR_INVALID_ARG, "The input clock %u Hz is outside the range 8-24 MHz.", osc_clock);
    s->clock = osc_clock;
    if (!s->offline) {
        s->pid = RPID_SETUP;
        trace(s, 0x30, osc_clock, 0);
    }
    return rfp_ok();
}

uint32_t RFP_GetBaudrateInfo(void *h, RFP_BaudrateInfo *bi, uint32_t *list)
{
    SESSION(h);
    if (bi == NULL)
        return rfp_fail(RFPERR_INVALID_ARG, "No baud rate information buffer.");
    uint32_t n = sizeof bauds / sizeof *bauds;
    *bi = (RFP_BaudrateInfo){1, s->clock, s->clock, 0, bauds[0], bauds[n - 1], n, DEFAULT_BAUD};
    for (uint32_t i = 0; list != NULL && i < n; i++)
        list[i] = bauds[i];
    return rfp_ok();
}

uint32_t RFP_SetupBaudrate(void *h, uint32_t baud)
{
    SESSION(h);
    if (baud != 0 && (baud < bauds[0] || baud > bauds[sizeof bauds / sizeof *bauds - 1]))
        return rfp_fail(RFPERR_INVALID_ARG, "The speed %u bps is outside the range 9600-4000000 bps.", baud);
    s->baud = baud != 0 ? baud : DEFAULT_BAUD;
    if (!s->offline) {
        s->pid = RPID_SETUP;
        trace(s, 0x31, s->baud, 0);
    }
    return rfp_ok();
}

/* The .fcf parameter file: "key=value" lines (Family, Device, Clock, Baudrate); '#' comments. */
uint32_t RFP_SaveParameter(void *h, const char *filename)
{
    SESSION(h);
    FILE *f = filename != NULL ? fopen(filename, "w") : NULL;
    if (f == NULL)
        return rfp_fail(RFPERR_FILE_NOT_FOUND, "Cannot create the parameter file \"%s\".", filename ? filename : "");
    fprintf(f, "# Parameter file of the simulated device (RFP stand-in)\nFamily=%s\nDevice=%s\nClock=%u\nBaudrate=%u\n",
            s->f->key, s->f->name, s->clock, s->baud);
    if (fclose(f) != 0)
        return rfp_fail(RFPERR_FILE_NOT_FOUND, "Cannot write the parameter file \"%s\".", filename);
    return rfp_ok();
}

static char *trim(char *t)
{
    while (isspace((unsigned char)*t))
        t++;
    for (size_t n = strlen(t); n > 0 && isspace((unsigned char)t[n - 1]); n--)
        t[n - 1] = '\0';
    return t;
}
/* Splits "key=value": 1 and the trimmed parts, else 0 (blank, comment or no '='). */
static int keyvalue(char *line, char **key, char **value)
{
    char *eq = strchr(line, '=');
    char *t = trim(line);
    if (*t == '#' || *t == ';' || *t == '[' || eq == NULL)
        return 0;
    *eq = '\0';
    *key = trim(t);
    *value = trim(eq + 1);
    return 1;
}

uint32_t RFP_LoadParameter(void *h, const char *filename)
{
    SESSION(h);
    FILE *f = filename != NULL ? fopen(filename, "r") : NULL;
    if (f == NULL)
        return rfp_fail(RFPERR_FILE_NOT_FOUND, "Cannot open the parameter file \"%s\".", filename ? filename : "");
    char line[512], family[64] = "", *k, *v;
    int device = 0;
    uint32_t clock = s->clock, baud = s->baud;
    while (fgets(line, sizeof line, f) != NULL)
        if (keyvalue(line, &k, &v)) {
            if (strcasecmp(k, "Family") == 0)
                snprintf(family, sizeof family, "%s", v);
            else if (strcasecmp(k, "Device") == 0)
                device = 1;
            else if (strcasecmp(k, "Clock") == 0)
                clock = (uint32_t)strtoul(v, NULL, 0);
            else if (strcasecmp(k, "Baudrate") == 0)
                baud = (uint32_t)strtoul(v, NULL, 0);
        }
    fclose(f);
    if (family[0] == '\0' || !device)
        return rfp_fail(RFPERR_BAD_FILE, "\"%s\" is not a parameter file of the simulated device.", filename);
    if (strcasecmp(family, s->f->key) != 0)
        return rfp_fail(RFPERR_DEVICE_MISMATCH, "The parameter file \"%s\" is for %s, not for %s.", filename, family, s->f->key);
    s->clock = clock;
    s->baud = baud != 0 ? baud : DEFAULT_BAUD;
    return rfp_ok();
}

/* ---- device information --------------------------------------------------------------------- */
static uint32_t devinfo(const Sess *s, uint32_t type)
{
    const Family *f = s->f;
    switch (type) {
    case 1: return (uint32_t)n_areas(s);            /* DEVINFO_AREANUM */
    case 3: return f->id_size;
    case 4: return f->pw_size;
    case 5: return f->opbt_size;
    case 7: return f->key_size;
    case 10: return 1;                                /* DEVINFO_SUPPORT_OPT */
    case 11: return f->sums;                          /* DEVINFO_SUPPORT_CHKSUM: SUMTYPE_* bits */
    case 13: return (uint32_t)f->endian;
    case 14: return (uint32_t)f->faw;
    case 19: return (uint32_t)f->ext;
    case 30: return (uint32_t)f->blankcheck;
    case 31: return (uint32_t)f->verify;
    case 32: return (uint32_t)f->read;
    case 50: return (uint32_t)f->tz;
    case 200: return s->al;                           /* DEVINFO_ALCODE */
    case 900: return s->clock;
    case 901: return s->baud;
    case 902: return f->protocol;
    case 911: return s->ext_on ? s->ext.size : 0;     /* DEVINFO_EXTFLASH_SIZE */
    default: return 0;
    }
}

uint32_t RFP_GetDeviceInfo(void *h, uint32_t type, uint32_t *data)
{
    SESSION(h);
    if (data == NULL)
        return rfp_fail(RFPERR_INVALID_ARG, "No output for the device information.");
    *data = devinfo(s, type);
    return rfp_ok();
}

uint32_t RFP_GetDeviceString(void *h, uint32_t type, char *name)
{
    SESSION(h);
    if (name == NULL)
        return rfp_fail(RFPERR_INVALID_ARG, "No output for the device information.");
    const char *ext = s->ext_on ? s->loader.external_memory_name : "";
    switch (type) {
    case 100: snprintf(name, 64, "%s", s->f->name); break;       /* DEVINFO_NAME */
    case 101: snprintf(name, 64, "V1.00"); break;                 /* DEVINFO_VERSION */
    case 903: snprintf(name, 64, "%s", s->f->code); break;       /* DEVINFO_CODE */
    case 904: snprintf(name, 64, "%s", s->f->uid); break;        /* DEVINFO_DEVICEID */
    case 910: snprintf(name, 64, "%s", ext); break;               /* DEVINFO_EXTFLASH_NAME */
    case 912: case 913: case 914:                                 /* manufacturer, type, density */
        snprintf(name, 64, "%s", s->ext_on ? (type == 912 ? "C2" : type == 913 ? "20" : "10") : "");
        break;
    default: snprintf(name, 64, "%u", devinfo(s, type)); break;
    }
    return rfp_ok();
}

uint8_t RFP_GetMemoryInfo(void *h, RFP_MemoryAreaInfo *info)
{
    Sess *s = sess(h);
    if (s == NULL || info == NULL)
        return 0;
    int n = n_areas(s);
    for (int i = 0; i < n && i < 64; i++) {
        const AreaDef *a = area_i(s, i);
        info[i] = (RFP_MemoryAreaInfo){a->area, a->addr, a->size, a->wunit, a->eunit, a->sunit, a->runit, a->attr};
        snprintf(info[i].name, sizeof info[i].name, "%s", a->name);
    }
    rfp_ok();
    return (uint8_t)n;
}

uint32_t RFP_CheckAreaOver(void *h, void *hex)
{
    SESSION(h);
    HexBuf *hb = hb_from_handle(hex);
    if (hb == NULL)
        return RFPERR_INVALID_ARG;
    uint32_t rs, re, from = 0;
    while (hb_next_run(hb, from, &rs, &re)) {
        uint32_t code = check_covered(s, rs, re, RFPERR_AREA_OVER, "The data at");
        if (code != 0)
            return code;
        if (re == 0xFFFFFFFFu)
            break;
        from = re + 1;
    }
    return rfp_ok();
}

/* ---- operations on the memory --------------------------------------------------------------- */
/* At the first of the units u[0..n-1] in an area: the area event over that area's units. */
static int unit_area_ev(Sess *s, const Unit *u, int n, int i)
{
    if (i > 0 && u[i].a == u[i - 1].a)
        return 0;
    int j = i;
    while (j + 1 < n && u[j + 1].a == u[i].a)
        j++;
    return area_ev(s, KIND_AREA, u[i].a->area, u[i].b, u[j].e);
}

static uint32_t do_erase(Sess *s, const Rng *r, int nr, uint32_t pid)
{
    Unit *u;
    int n = get_units(s, r, nr, 1, &u);
    uint32_t code = 0;
    if (n < 0)
        return rfp_fail(RFPERR_INVALID_ARG, "Out of memory.");
    Prog p = {(uint64_t)n, 0, 0};
    ABORT_IF(begin(s, pid));
    for (int i = 0; i < n; i++) {
        ABORT_IF(unit_area_ev(s, u, n, i));
        hb_remove(s->mem, u[i].b, u[i].e);
        s->dirty = 1;
        ABORT_IF(progress(s, &p));
    }
    ABORT_IF(end(s));
out:
    free(u);
    return code;
}

/* Whether a write unit takes part: the file holds data in it, or the area is to be filled. */
static int unit_used(const HexBuf *hb, const Unit *u, uint32_t flag)
{
    return fills(u->a, flag) || has_data(hb, u->b, u->e);
}

static uint32_t do_write(Sess *s, HexBuf *hb, const Rng *r, int nr, uint32_t flag)
{
    Unit *u;
    int n = get_units(s, r, nr, 0, &u), used = 0;
    uint32_t code = 0;
    if (n < 0)
        return rfp_fail(RFPERR_INVALID_ARG, "Out of memory.");
    for (int i = 0; i < n; i++)                         /* only the units that take part */
        if (unit_used(hb, &u[i], flag))
            u[used++] = u[i];
    n = used;
    Prog p = {(uint64_t)n, 0, 0};
    if (!(flag & (RFLG_NOAUTOERASE | RFLG_NOERASE)))
        for (int i = 0; i < n; i++) {                   /* automatic erase of the blocks written */
            const AreaDef *a = u[i].a;
            if (a->eunit == 0 || !has_data(s->mem, u[i].b, u[i].e))
                continue;
            uint32_t eb = a->addr + (u[i].b - a->addr) / a->eunit * a->eunit;
            uint64_t ee = (uint64_t)eb + a->eunit - 1;
            hb_remove(s->mem, eb, (uint32_t)(ee < aend(a) ? ee : aend(a)));
            s->dirty = 1;
        }
    ABORT_IF(begin(s, RPID_WRITE));
    for (int i = 0; i < n; i++) {
        ABORT_IF(unit_area_ev(s, u, n, i));
        if (has_data(s->mem, u[i].b, u[i].e)) {
            uint32_t a = u[i].b;
            while (!hb_get(s->mem, a, NULL))
                a++;
            code = rfp_fail(RFPERR_DEV_WRITE, "Write error at 0x%08X: the flash memory is not erased.", a);
            goto out;
        }
        for (uint64_t a = u[i].b; a <= u[i].e; a++)
            hb_put(s->mem, (uint32_t)a, byte_at(hb, (uint32_t)a));
        s->dirty = 1;
        ABORT_IF(progress(s, &p));
    }
    ABORT_IF(end(s));
out:
    free(u);
    return code;
}

static uint32_t do_verify(Sess *s, HexBuf *hb, const Rng *r, int nr, uint32_t flag)
{
    Unit *u;
    int n = get_units(s, r, nr, 0, &u);
    uint32_t code = 0;
    if (n < 0)
        return rfp_fail(RFPERR_INVALID_ARG, "Out of memory.");
    Prog p = {(uint64_t)n, 0, 0};
    ABORT_IF(begin(s, RPID_VERIFY));
    for (int i = 0; i < n; i++) {
        ABORT_IF(unit_area_ev(s, u, n, i));
        if (unit_used(hb, &u[i], flag))
            for (uint64_t a = u[i].b; a <= u[i].e; a++) {
                uint8_t d = byte_at(s->mem, (uint32_t)a), x = byte_at(hb, (uint32_t)a);
                if (d != x) {
                    code = rfp_fail(RFPERR_COMPARE, "Verify error at 0x%08X: device 0x%02X, data 0x%02X.", (uint32_t)a, d, x);
                    goto out;
                }
            }
        ABORT_IF(progress(s, &p));
    }
    ABORT_IF(end(s));
out:
    free(u);
    return code;
}

static const char *sum_name(uint32_t t)
{
    return t == SUMTYPE_ADD32 ? "ADD32" : t == SUMTYPE_CRC32 ? "CRC32" : t == SUMTYPE_SUB16 ? "SUB16" :
           t == SUMTYPE_CRC16 ? "CRC16" : t == SUMTYPE_ADD16 ? "ADD16" : NULL;
}
static uint32_t checksum(const HexBuf *hb, uint32_t lo, uint32_t hi, uint32_t type)
{
    uint32_t add = 0, crc32 = 0xFFFFFFFFu, crc16 = 0xFFFF;
    for (uint64_t a = lo; a <= hi; a++) {
        uint8_t b = byte_at(hb, (uint32_t)a);
        add += b;
        if (type == SUMTYPE_CRC32) {
            crc32 ^= b;
            for (int k = 0; k < 8; k++)
                crc32 = (crc32 >> 1) ^ (0xEDB88320u & (0u - (crc32 & 1)));
        } else if (type == SUMTYPE_CRC16) {
            crc16 ^= (uint32_t)b << 8;
            for (int k = 0; k < 8; k++)
                crc16 = (crc16 & 0x8000) ? ((crc16 << 1) ^ 0x1021) & 0xFFFF : (crc16 << 1) & 0xFFFF;
        }
    }
    return type == SUMTYPE_CRC32 ? ~crc32 : type == SUMTYPE_CRC16 ? crc16 : type == SUMTYPE_ADD16 ? add & 0xFFFF :
           type == SUMTYPE_SUB16 ? (0x10000u - (add & 0xFFFF)) & 0xFFFF : add;
}
/* Checksums of the device or of the file data, one log line (level 1) per range or area. */
static uint32_t do_checksum(Sess *s, const HexBuf *hb, const Rng *r, int nr, uint32_t type, int device)
{
    uint32_t code = 0;
    ABORT_IF(begin(s, RPID_CHECKSUM));
    for (int k = 0; k < nr; k++)
        for (int i = 0; i < n_areas(s); i++) {
            const AreaDef *a = area_i(s, i);
            uint32_t lo = r[k].s > a->addr ? r[k].s : a->addr, hi = r[k].e < aend(a) ? r[k].e : aend(a);
            if (lo > hi)
                continue;
            ABORT_IF(area_ev(s, KIND_AREA, a->area, lo, hi));
            uint32_t sum = checksum(hb, lo, hi, type);
            ABORT_IF(logline(s, 1, type & (SUMTYPE_ADD32 | SUMTYPE_CRC32) ?
                             "%s checksum (%s) %s 0x%08X-0x%08X: 0x%08X" : "%s checksum (%s) %s 0x%08X-0x%08X: 0x%04X",
                             device ? "Device" : "File", sum_name(type), a->name, lo, hi, sum));
        }
    ABORT_IF(ev(s, RIT_PROGRESS, 100, NULL));
    ABORT_IF(end(s));
out:
    return code;
}

/* Writes (and checks) every option of the buffer; verify compares them with the device. */
static uint32_t do_options(Sess *s, HexBuf *hb, int verify)
{
    uint32_t code = 0, t, n, dn;
    const uint8_t *d, *dev;
    uint8_t tmp[64];
    ABORT_IF(begin(s, verify ? RPID_VERIFY : RPID_WRITE));
    for (int i = 0; hb_option_at(hb, i, &t, &d, &n); i++) {
        if (!opt_supported(s->f, t)) {
            code = rfp_fail(RFPERR_DEV_NOT_SUPPORTED, "The device (%s) has no flash option 0x%X.", s->f->name, t);
            goto out;
        }
        ABORT_IF(area_ev(s, KIND_OPTION, t, 0, 0));
        if (!verify)
            TRY(opt_write(s, t, d, n, 0));
        else if (is_key(t) ? !key_injected(s, t) :
                 (dev = opt_get(s, t, &dn, tmp)) == NULL || dn != n || memcmp(dev, d, n) != 0) {
            code = rfp_fail(RFPERR_COMPARE, "Verify error in the flash option 0x%X.", t);
            goto out;
        }
    }
    ABORT_IF(ev(s, RIT_PROGRESS, 100, NULL));
    ABORT_IF(end(s));
out:
    return code;
}

static uint32_t need_clock(const Sess *s)
{
    if (s->f->clock && s->clock == 0)
        return rfp_fail(RFPERR_INVALID_ARG, "The input clock of the device is not set up (RFP_SetupClock).");
    return 0;
}

uint32_t RFP_AutoProcedure(void *h, uint32_t actions, void *hex, int32_t n, const uint32_t *start,
                           const uint32_t *endaddr, uint32_t sum_type, uint32_t flag)
{
    SESSION(h);
    uint32_t code = 0;
    Rng *r = NULL, *areas = NULL;
    int nr = 0, na = 0;
    HexBuf *hb = NULL;
    if (actions & ~ACT_SUMFILE) {
        CONNECTED(s);
        TRY(need_clock(s));
    }
    if ((actions & (ACT_WRITE | ACT_VERIFY | ACT_WRITEOPT | ACT_VERIFYOPT | ACT_SUMFILE)) && (hb = hb_from_handle(hex)) == NULL)
        return RFPERR_INVALID_ARG;
    if (sum_type == 0)
        sum_type = s->f->sums & SUMTYPE_CRC32 ? SUMTYPE_CRC32 : s->f->sums & -s->f->sums;
    if ((actions & (ACT_SUMDEVICE | ACT_SUMFILE)) && sum_name(sum_type) == NULL)
        return rfp_fail(RFPERR_INVALID_ARG, "Unknown checksum type 0x%X.", sum_type);
    TRY(get_ranges(s, n, start, endaddr, (flag & RFLG_IGNORERANGE) != 0, &r, &nr));
    TRY(get_ranges(s, 0, NULL, NULL, 1, &areas, &na));
    if (actions & (ACT_ERASECHIP | ACT_ERASEALL))
        TRY(do_erase(s, areas, na, actions & ACT_ERASECHIP ? RPID_ERASECHIP : RPID_ERASE));
    else if (actions & ACT_ERASERANGE)
        TRY(do_erase(s, r, nr, RPID_ERASE));
    if (actions & ACT_WRITE)
        TRY(do_write(s, hb, r, nr, flag));
    if (actions & ACT_VERIFY)
        TRY(do_verify(s, hb, r, nr, flag));
    if (actions & ACT_WRITEOPT)
        TRY(do_options(s, hb, 0));
    if (actions & ACT_VERIFYOPT)
        TRY(do_options(s, hb, 1));
    if (actions & ACT_SUMDEVICE)
        TRY(do_checksum(s, s->mem, (flag & RFLG_AREA_CHECKSUM) ? areas : r, (flag & RFLG_AREA_CHECKSUM) ? na : nr, sum_type, 1));
    if (actions & ACT_SUMFILE)
        TRY(do_checksum(s, hb, (flag & RFLG_AREA_CHECKSUM) ? areas : r, (flag & RFLG_AREA_CHECKSUM) ? na : nr, sum_type, 0));
out:
    free(r);
    free(areas);
    return finish(s, code);
}

uint32_t RFP_Erase(void *h, uint32_t area, uint32_t flag)
{
    (void)flag;
    SESSION(h);
    CONNECTED(s);
    uint32_t code = need_clock(s);
    Rng r[8];
    int nr = select_areas(s, area, r);
    if (code == 0 && nr == 0)
        code = rfp_fail(RFPERR_DEV_ADDRESS, "The device (%s) has no area 0x%08X.", s->f->name, area);
    if (code == 0)
        code = do_erase(s, r, nr, area == AREA_CHIP ? RPID_ERASECHIP : RPID_ERASE);
    if (code == 0 && area == AREA_CHIP)
        reset_options(s);
    return finish(s, code);
}

static uint32_t blank(Sess *s, const Rng *r, int nr, uint32_t *isBlank)
{
    uint32_t code = 0;
    if (isBlank == NULL)
        return rfp_fail(RFPERR_INVALID_ARG, "No output for the blank check.");
    *isBlank = 1;
    if (!s->f->blankcheck)
        return rfp_fail(RFPERR_DEV_NOT_SUPPORTED, "The device (%s) has no blank check command.", s->f->name);
    TRY(need_clock(s));
    ABORT_IF(begin(s, RPID_BLANKCHECK));
    for (int k = 0; k < nr; k++) {
        ABORT_IF(area_ev(s, KIND_AREA, area_of(s, r[k].s)->area, r[k].s, r[k].e));
        if (has_data(s->mem, r[k].s, r[k].e))
            *isBlank = 0;
        ABORT_IF(ev(s, RIT_PROGRESS, (uint32_t)((k + 1) * 100 / nr), NULL));
    }
    ABORT_IF(end(s));
out:
    return code;
}

uint32_t RFP_BlankCheck(void *h, uint32_t area, uint32_t flag, uint32_t *isBlank)
{
    (void)flag;
    SESSION(h);
    CONNECTED(s);
    Rng r[8];
    int nr = select_areas(s, area, r);
    if (nr == 0)
        return rfp_fail(RFPERR_DEV_ADDRESS, "The device (%s) has no area 0x%08X.", s->f->name, area);
    return finish(s, blank(s, r, nr, isBlank));
}

uint32_t RFP_RangeBlankCheck(void *h, uint32_t start, uint32_t endaddr, uint32_t flag, uint32_t *isBlank)
{
    (void)flag;
    SESSION(h);
    CONNECTED(s);
    uint32_t code = check_covered(s, start, endaddr, RFPERR_DEV_ADDRESS, "Address");
    Rng r[8];
    int nr = 0;
    for (int i = 0; code == 0 && i < n_areas(s) && nr < 8; i++) {
        const AreaDef *a = area_i(s, i);
        uint32_t lo = start > a->addr ? start : a->addr, hi = endaddr < aend(a) ? endaddr : aend(a);
        if (lo <= hi)
            r[nr++] = (Rng){lo, hi};
    }
    return finish(s, code != 0 ? code : blank(s, r, nr, isBlank));
}

/* Reads [lo, hi] (inside the areas) into the buffer; skip leaves out blank erase units. */
static uint32_t read_range(Sess *s, HexBuf *hb, uint32_t lo, uint32_t hi, int skip, Prog *p)
{
    for (int i = 0; i < n_areas(s); i++) {
        const AreaDef *a = area_i(s, i);
        uint32_t l = lo > a->addr ? lo : a->addr, h = hi < aend(a) ? hi : aend(a), unit = a->eunit ? a->eunit : a->size;
        if (l > h)
            continue;
        if (area_ev(s, KIND_AREA, a->area, l, h))
            return cancelled();
        for (uint64_t b = l; b <= h; ) {
            uint64_t e = (uint64_t)a->addr + ((b - a->addr) / unit + 1) * unit - 1;
            if (e > h)
                e = h;
            if (!skip || has_data(s->mem, (uint32_t)b, (uint32_t)e))
                for (uint64_t x = b; x <= e; x++)
                    hb_put(hb, (uint32_t)x, byte_at(s->mem, (uint32_t)x));
            p->done += e - b;
            if (progress(s, p))
                return cancelled();
            b = e + 1;
        }
    }
    return 0;
}

static uint32_t read_ranges(Sess *s, void *hex, const Rng *r, int nr, uint32_t flag, int options)
{
    HexBuf *hb = hb_from_handle(hex);
    uint32_t code = 0;
    if (hb == NULL)
        return RFPERR_INVALID_ARG;
    if (!s->f->read && nr > 0)
        return rfp_fail(RFPERR_DEV_NOT_SUPPORTED, "The device (%s) has no read command.", s->f->name);
    TRY(need_clock(s));
    Prog p = {0, 0, 0};
    for (int k = 0; k < nr; k++)
        p.total += (uint64_t)r[k].e - r[k].s + 1;
    ABORT_IF(begin(s, RPID_READ));
    for (int k = 0; k < nr; k++)
        TRY(read_range(s, hb, r[k].s, r[k].e, (flag & RFLG_PARTIALREAD) != 0, &p));
    for (const uint32_t *t = s->f->opts; options && *t != 0; t++) {
        uint32_t size;
        uint8_t tmp[64];
        const uint8_t *d = is_key(*t) ? NULL : opt_get(s, *t, &size, tmp);
        if (d != NULL) {
            ABORT_IF(area_ev(s, KIND_OPTION, *t, 0, 0));
            hb_set_option(hb, *t, d, size);
        }
    }
    ABORT_IF(ev(s, RIT_PROGRESS, 100, NULL));
    ABORT_IF(end(s));
out:
    return code;
}

uint32_t RFP_Read(void *h, void *hex, uint32_t area, uint32_t flag)
{
    SESSION(h);
    CONNECTED(s);
    Rng r[8];
    int nr = select_areas(s, area, r);
    if (nr == 0 && area != AREA_OPTION)
        return rfp_fail(RFPERR_DEV_ADDRESS, "The device (%s) has no area 0x%08X.", s->f->name, area);
    return finish(s, read_ranges(s, hex, r, nr, flag, area == AREA_CHIP || area == AREA_OPTION));
}

uint32_t RFP_RangeReadArray(void *h, void *hex, uint32_t n, const uint32_t *start, const uint32_t *endaddr, uint32_t flag)
{
    SESSION(h);
    CONNECTED(s);
    Rng *r;
    int nr;
    uint32_t code = n == 0 ? rfp_fail(RFPERR_INVALID_ARG, "No address range given.") :
                    get_ranges(s, (int)n, start, endaddr, 0, &r, &nr);
    if (code == 0) {
        code = read_ranges(s, hex, r, nr, flag, 0);
        free(r);
    }
    return finish(s, code);
}

uint32_t RFP_RangeRead(void *h, void *hex, uint32_t start, uint32_t endaddr, uint32_t flag)
{
    return RFP_RangeReadArray(h, hex, 1, &start, &endaddr, flag);
}

/* Writes the ranges; touched blocks that are not blank are erased first unless flag has 0x40. */
uint32_t RFP_RangeWriteArray(void *h, void *hex, uint32_t n, const uint32_t *start, const uint32_t *endaddr, uint32_t flag)
{
    SESSION(h);
    CONNECTED(s);
    HexBuf *hb = hb_from_handle(hex);
    Rng *r = NULL;
    int nr;
    uint32_t code = hb == NULL ? RFPERR_INVALID_ARG : n == 0 ? rfp_fail(RFPERR_INVALID_ARG, "No address range given.") : need_clock(s);
    if (code == 0 && (code = get_ranges(s, (int)n, start, endaddr, 0, &r, &nr)) == 0)
        code = do_write(s, hb, r, nr, flag);
    free(r);
    return finish(s, code);
}

/* Copies the buffer's data inside the ranges (and every option) into ohex; 0x1000 / 0x2000 fill
 * the rest of the code / data areas in the ranges with 0xFF. Needs no connection. */
uint32_t RFP_RangeCopyHex(void *h, void *ihex, void *ohex, uint32_t n, const uint32_t *start, const uint32_t *endaddr, uint32_t flag)
{
    SESSION(h);
    HexBuf *in = hb_from_handle(ihex), *out = in != NULL ? hb_from_handle(ohex) : NULL;
    if (out == NULL)
        return RFPERR_INVALID_ARG;
    uint32_t t, size;
    const uint8_t *d;
    for (int i = 0; hb_option_at(in, i, &t, &d, &size); i++)
        hb_set_option(out, t, d, size);
    for (uint32_t k = 0; k < n; k++) {
        if (start[k] > endaddr[k])
            return rfp_fail(RFPERR_INVALID_ARG, "Bad address range 0x%08X-0x%08X.", start[k], endaddr[k]);
        for (uint64_t a = start[k]; a <= endaddr[k]; a++) {
            uint8_t v;
            const AreaDef *ar;
            if (hb_get(in, (uint32_t)a, &v))
                hb_put(out, (uint32_t)a, v);
            else if ((ar = area_of(s, (uint32_t)a)) != NULL && fills(ar, flag))
                hb_put(out, (uint32_t)a, 0xFF);
        }
    }
    return rfp_ok();
}

/* ---- options, boot commands ----------------------------------------------------------------- */
uint32_t RFP_WriteDeviceOption(void *h, void *hex, uint32_t opt, uint32_t flag)
{
    SESSION(h);
    CONNECTED(s);
    HexBuf *hb = hb_from_handle(hex);
    uint32_t size, code = 0;
    const uint8_t *d = hb != NULL ? hb_get_option(hb, opt, &size) : NULL;
    if (hb == NULL)
        return RFPERR_INVALID_ARG;
    if (d == NULL)
        return rfp_fail(RFPERR_OPTION_NOT_FOUND, "The buffer holds no flash option 0x%X.", opt);
    if (flag & RFLG_CHECKONLY)
        return finish(s, opt_write(s, opt, d, size, 1));
    ABORT_IF(begin(s, RPID_WRITE));
    ABORT_IF(opt_supported(s->f, opt) && area_ev(s, KIND_OPTION, opt, 0, 0));
    TRY(opt_write(s, opt, d, size, 0));
    ABORT_IF(ev(s, RIT_PROGRESS, 100, NULL));
    ABORT_IF(end(s));
out:
    return finish(s, code);
}

uint32_t RFP_ReadDeviceOption(void *h, void *hex, uint32_t opt, uint32_t flag)
{
    (void)flag;
    SESSION(h);
    CONNECTED(s);
    HexBuf *hb = hb_from_handle(hex);
    uint32_t size;
    uint8_t tmp[64];
    const uint8_t *d;
    if (hb == NULL)
        return RFPERR_INVALID_ARG;
    if (!opt_supported(s->f, opt))
        return rfp_fail(RFPERR_DEV_NOT_SUPPORTED, "The device (%s) has no flash option 0x%X.", s->f->name, opt);
    if (is_key(opt))
        return rfp_fail(RFPERR_DEV_NOT_SUPPORTED, "The key 0x%X cannot be read back.", opt);
    if ((d = opt_get(s, opt, &size, tmp)) == NULL)
        return rfp_fail(RFPERR_OPTION_NOT_FOUND, "The device holds no flash option 0x%X.", opt);
    hb_set_option(hb, opt, d, size);
    return rfp_ok();
}

/* 0 when a key is injected or when the buffer's option equals the device's. */
uint32_t RFP_VerifyDeviceOption(void *h, void *hex, uint32_t opt, uint32_t flag)
{
    (void)flag;
    SESSION(h);
    CONNECTED(s);
    if (!opt_supported(s->f, opt))
        return rfp_fail(RFPERR_DEV_NOT_SUPPORTED, "The device (%s) has no flash option 0x%X.", s->f->name, opt);
    if (is_key(opt))
        return key_injected(s, opt) ? rfp_ok() : rfp_fail(RFPERR_COMPARE, "The key 0x%X is not injected.", opt);
    HexBuf *hb = hb_from_handle(hex);
    uint32_t n, dn;
    uint8_t tmp[64];
    const uint8_t *d = hb != NULL ? hb_get_option(hb, opt, &n) : NULL, *dev = opt_get(s, opt, &dn, tmp);
    if (hb == NULL)
        return RFPERR_INVALID_ARG;
    if (d == NULL || dev == NULL || n != dn || memcmp(d, dev, n) != 0)
        return rfp_fail(RFPERR_COMPARE, "Verify error in the flash option 0x%X.", opt);
    return rfp_ok();
}

uint32_t RFP_BootCommand(void *h, uint32_t type, uint32_t flag)
{
    (void)flag;
    SESSION(h);
    CONNECTED(s);
    if (type != BOOT_SWASRECOVER)
        return rfp_fail(RFPERR_INVALID_ARG, "Unknown boot command 0x%X.", type);
    if (!s->f->swas)
        return rfp_fail(RFPERR_DEV_NOT_SUPPORTED, "The device (%s) has no SWAS recovery.", s->f->name);
    trace(s, 0x1b, 0, 0);
    if (logline(s, 5, "SWAS recovery done."))
        return cancelled();
    return rfp_ok();
}

/* ---- external loaders ------------------------------------------------------------------------
 * One text file "*.ini" per loader in the configuration folder, "key=value" lines:
 *   Name, LoaderFile, Device, StartAddress, MemoryName, MemorySize, WriteUnit,
 *   Sectors (COUNTxSIZE[,COUNTxSIZE...]). The first sector size is the erase unit. */
static int parse_loader(const char *path, const char *base, RFP_ExternalLoaderInfo *li)
{
    FILE *f = fopen(path, "r");
    char line[512], *k, *v;
    if (f == NULL)
        return 0;
    memset(li, 0, sizeof *li);
    snprintf(li->name, sizeof li->name, "%s", base);
    while (fgets(line, sizeof line, f) != NULL)
        if (keyvalue(line, &k, &v)) {
            if (strcasecmp(k, "Name") == 0) snprintf(li->name, sizeof li->name, "%s", v);
            else if (strcasecmp(k, "LoaderFile") == 0) snprintf(li->loader_file_name, sizeof li->loader_file_name, "%s", v);
            else if (strcasecmp(k, "Device") == 0) snprintf(li->device_name, sizeof li->device_name, "%s", v);
            else if (strcasecmp(k, "MemoryName") == 0) snprintf(li->external_memory_name, sizeof li->external_memory_name, "%s", v);
            else if (strcasecmp(k, "StartAddress") == 0) li->start_address = (uint32_t)strtoul(v, NULL, 0);
            else if (strcasecmp(k, "MemorySize") == 0) li->external_memory_size = (uint32_t)strtoul(v, NULL, 0);
            else if (strcasecmp(k, "WriteUnit") == 0) li->write_unit = (uint32_t)strtoul(v, NULL, 0);
            else if (strcasecmp(k, "Sectors") == 0)
                for (char *p = v; *p != '\0' && li->sector_num < 32; ) {
                    char *x;
                    li->sector_count[li->sector_num] = (uint32_t)strtoul(p, &x, 0);
                    if (*x != 'x' && *x != 'X')
                        break;
                    li->sector_size[li->sector_num++] = (uint32_t)strtoul(x + 1, &p, 0);
                    while (*p == ',' || isspace((unsigned char)*p))
                        p++;
                }
        }
    fclose(f);
    return li->external_memory_size != 0 && li->write_unit != 0 && li->sector_num != 0 && li->sector_size[0] != 0;
}

static int name_cmp(const void *a, const void *b) { return strcmp(*(char *const *)a, *(char *const *)b); }

/* The loaders of the configuration folder, sorted by file name: the count (at most max). */
static int list_loaders(const Sess *s, RFP_ExternalLoaderInfo *out, int max)
{
    DIR *d = s->loader_dir[0] ? opendir(s->loader_dir) : NULL;
    char *names[256], path[2048];
    int n = 0, count = 0;
    struct dirent *e;
    while (d != NULL && n < 256 && (e = readdir(d)) != NULL) {
        size_t len = strlen(e->d_name);
        if (len > 4 && strcasecmp(e->d_name + len - 4, ".ini") == 0 && (names[n] = strdup(e->d_name)) != NULL)
            n++;
    }
    if (d != NULL)
        closedir(d);
    qsort(names, (size_t)n, sizeof *names, name_cmp);
    for (int i = 0; i < n; i++) {
        snprintf(path, sizeof path, "%s/%s", s->loader_dir, names[i]);
        names[i][strlen(names[i]) - 4] = '\0';
        if (count < max && parse_loader(path, names[i], &out[count]))
            count++;
        free(names[i]);
    }
    return count;
}

static uint32_t find_loader(const Sess *s, const char *name, RFP_ExternalLoaderInfo *li)
{
    static RFP_ExternalLoaderInfo all[256];
    int n = list_loaders(s, all, 256);
    for (int i = 0; i < n; i++)
        if (strcmp(all[i].name, name) == 0) {
            *li = all[i];
            return 0;
        }
    if (strchr(name, '/') != NULL && parse_loader(name, name, li))
        return 0;
    return rfp_fail(RFPERR_UNSUPPORTED_EXTFLASH, "The external loader \"%s\" is not found in \"%s\".", name, s->loader_dir);
}

uint32_t RFP_SetupExternalLoader(void *h, const char *conf_path, const char *target)
{
    SESSION(h);
    snprintf(s->loader_dir, sizeof s->loader_dir, "%s", conf_path != NULL ? conf_path : "");
    s->ext_on = 0;
    if (target == NULL || target[0] == '\0')
        return rfp_ok();
    if (!s->f->ext)
        return rfp_fail(RFPERR_DEV_NOT_SUPPORTED, "The device (%s) has no external memory.", s->f->name);
    RFP_ExternalLoaderInfo li;
    uint32_t code = find_loader(s, target, &li);
    if (code != 0)
        return code;
    s->loader = li;
    s->ext = (AreaDef){AREA_EXTERNAL1, li.start_address, li.external_memory_size, li.write_unit,
                       li.sector_size[0], 4, 1, 0, "External Flash 1"};
    s->ext_on = 1;
    return rfp_ok();
}

uint32_t RFP_GetExternalLoaderInfo(void *h, const char *target, RFP_ExternalLoaderInfo *info)
{
    SESSION(h);
    if (info == NULL)
        return rfp_fail(RFPERR_INVALID_ARG, "No output for the loader information.");
    if (target == NULL || target[0] == '\0') {
        memset(info, 0, sizeof *info);
        return rfp_ok();
    }
    uint32_t code = find_loader(s, target, info);
    return code != 0 ? code : rfp_ok();
}

uint32_t RFP_GetExternalLoaderList(void *h, uint32_t max_list, RFP_ExternalLoaderInfo *infos)
{
    Sess *s = sess(h);
    if (s == NULL || infos == NULL)
        return 0;
    rfp_ok();
    return (uint32_t)list_loaders(s, infos, max_list < 256 ? (int)max_list : 256);
}
