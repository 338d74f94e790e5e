/* Stand-in for Windows' Kernel32.dll: SetLocalTime only, the one Kernel32 function that a job calls.
 * It does not change this machine's clock. Like Windows, it refuses (returns FALSE) when the calling
 * thread lacks the system-time privilege, here Linux's CAP_SYS_TIME; else it prints the SYSTEMTIME it
 * received on standard error and returns TRUE. Built with gcc -shared -fPIC and loaded through
 * LD_PRELOAD (see README). */
#include <stdio.h>
#include <linux/capability.h>
#include <sys/syscall.h>
#include <unistd.h>

typedef struct {
    unsigned short wYear, wMonth, wDayOfWeek, wDay, wHour, wMinute, wSecond, wMilliseconds;
} SYSTEMTIME;

int SetLocalTime(const SYSTEMTIME *t)
{
    struct __user_cap_header_struct header = { _LINUX_CAPABILITY_VERSION_3, 0 };
    struct __user_cap_data_struct caps[2];
    if (syscall(SYS_capget, &header, caps) != 0 || !(caps[0].effective & (1u << CAP_SYS_TIME)))
        return 0;
    fprintf(stderr, "SetLocalTime %04u-%02u-%02u %02u:%02u:%02u.%03u\n", t->wYear, t->wMonth, t->wDay,
            t->wHour, t->wMinute, t->wSecond, t->wMilliseconds);
    return 1;
}
