/*
 * Stand-in for the native flash-programming library "RFP" (libRFP.so).
 *
 * The real library drives a programming tool (E1/E2/E2 Lite/J-Link/COM port) wired to a target
 * microcontroller; neither the library nor a tool nor a device can be had here. This stand-in
 * exports the RFP_* and RFPHex_* functions that RFPV3 (API.cs) and the command-line programmer
 * (CaltaTor.FlashProgrammer.Api) call, with their signatures and struct layouts:
 *   - hex.c     the buffer side (RFPHex_*): a sparse memory image with options, file loading
 *               and saving (Intel HEX, Motorola S-record, binary, the .rpi image container).
 *   - device.c  the device side (RFP_*): one simulated tool and target whose state persists
 *               between runs in the folder named by RFP_SIM_DIR (default ~/.rfp_sim).
 *   - error.c   the last-error code and text (RFP_GetLastError / RFP_GetLastErrorString).
 * This header is the internal interface between those files.
 */
#ifndef RFP_STANDIN_H
#define RFP_STANDIN_H

#include <stdint.h>
#include <stddef.h>

/* ---- error.c ---------------------------------------------------------------------------- */
/* Error codes: the numbers of the library's error table (ErrorCodeRFP in RFPV3's RFPLib.cs). */
#define RFP_OK                     0x00000000u
#define RFPERR_CANCEL              0xE3000001u  /* aborted by the information callback */
#define RFPERR_FILE_NOT_FOUND      0xE3000002u  /* a file cannot be opened or read */
#define RFPERR_BAD_FILE            0xE3000008u  /* a bad record, checksum or container */
#define RFPERR_UNSUPPORTED_FILE    0xE3000007u  /* an encrypted or secure file type */
#define RFPERR_INVALID_ARG         0xE2000001u  /* a bad argument (handle 0, size, option type) */
#define RFPERR_AREA_OVER           0xE3000109u  /* data lies outside every area of the device */
#define RFPERR_COMM_NOT_FOUND      0xE3000201u  /* the requested tool is not found */
#define RFPERR_ILLEGAL_CALL        0xE2000106u  /* no device connection */
#define RFPERR_DEV_NOT_SUPPORTED   0xE1000003u  /* the device family has no such command */
#define RFPERR_DEV_WRITE           0xE1000011u  /* writing onto memory that is not erased */
#define RFPERR_COMPARE             0xE300010Au  /* verify found different data */
#define RFPERR_DEV_ADDRESS         0xE1000008u  /* an address outside the memory map */
#define RFPERR_DEV_AUTHENTICATION  0xE1000007u  /* ID code / password authentication failed */

/* Records a failure (printf-style English text) and returns the code, so that a function can
 * end with `return rfp_fail(CODE, "...")`. */
uint32_t rfp_fail(uint32_t code, const char *fmt, ...);
/* Clears the last error and returns 0. */
uint32_t rfp_ok(void);

/* ---- hex.c: the buffer (what an RFPHex_Create handle points at) ------------------------- */
typedef struct HexBuf HexBuf;

/* The buffer behind a handle from RFPHex_Create; NULL (and the last error set) for 0. */
HexBuf *hb_from_handle(void *handle);
/* 1 and *value when the address holds data, else 0. */
int  hb_get(const HexBuf *hb, uint32_t addr, uint8_t *value);
void hb_put(HexBuf *hb, uint32_t addr, uint8_t value);
/* Removes every byte in [start, end] (inclusive). */
void hb_remove(HexBuf *hb, uint32_t start, uint32_t end);
/* The first run of consecutive data at or after `from`: 1 with [*start, *end], else 0. */
int  hb_next_run(const HexBuf *hb, uint32_t from, uint32_t *start, uint32_t *end);
/* An option's bytes (NULL when absent) and its size. */
const uint8_t *hb_get_option(const HexBuf *hb, uint32_t opt_type, uint32_t *size);
void hb_set_option(HexBuf *hb, uint32_t opt_type, const uint8_t *data, uint32_t size);
void hb_remove_option(HexBuf *hb, uint32_t opt_type);
/* The index-th option (0-based, ascending opt_type): 1 and its fields, else 0. */
int  hb_option_at(const HexBuf *hb, int index, uint32_t *opt_type, const uint8_t **data, uint32_t *size);
/* A whole buffer to and from a file in the .rpi container (used for the device state too). */
uint32_t hb_save_rpi(const HexBuf *hb, const char *path);
uint32_t hb_load_rpi(HexBuf *hb, const char *path);
/* A buffer not handed out through a handle (the device side's simulated memory). */
HexBuf *hb_new(void);
void hb_free(HexBuf *hb);

#endif
