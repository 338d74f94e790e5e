/* Stand-in for Windows' Kernel32.dll: SetLocalTime only, the one Kernel32 function that a job calls.
 * It does not change this machine's clock: it prints the SYSTEMTIME it received on standard error
 * and returns TRUE. Built with gcc -shared -fPIC and loaded through LD_PRELOAD (see README). */
#include <stdio.h>

typedef struct {
    unsigned short wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

int SetLocalTime(const SYSTEMTIME *t)
{
    fprintf(stderr, "SetLocalTime %04u-%02u-%02u %02u:%02u:%02u.%03u\n", t->wYear, t->wMonth, t->wDay,
            t->wHour, t->wMinute, t->wSecond, t->wMilliseconds);
    return 1;
}
