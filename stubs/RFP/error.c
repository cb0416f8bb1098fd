/*
 * Stand-in for the native library "RFP" (libRFP.so), error side: the code and English text of
 * the last failure, set by rfp_fail on every failure and read through RFP_GetLastError and
 * RFP_GetLastErrorString. See rfp.h.
 */
#include <stdarg.h>
#include <stdio.h>
#include <string.h>
#include "rfp.h"

static uint32_t last_code;
static char last_text[1024];

uint32_t rfp_fail(uint32_t code, const char *fmt, ...)
{
    va_list ap;
    va_start(ap, fmt);
    vsnprintf(last_text, sizeof last_text, fmt, ap);
    va_end(ap);
    last_code = code;
    return code;
}

uint32_t rfp_ok(void)
{
    last_code = RFP_OK;
    last_text[0] = '\0';
    return RFP_OK;
}

uint32_t RFP_GetLastError(void)
{
    return last_code;
}

/* lang (0, 1033 English, 1041 Japanese) is accepted; the text is always English. */
uint32_t RFP_GetLastErrorString(uint32_t lang, char *buf, uint32_t bufsize)
{
    (void)lang;
    if (buf != NULL && bufsize > 0) {
        size_t n = strlen(last_text);
        if (n > bufsize - 1)
            n = bufsize - 1;
        memcpy(buf, last_text, n);
        buf[n] = '\0';
    }
    return last_code;
}
