/*
 * LD_PRELOAD shim for testing against stubs/panel_device.py; not part of the program.
 * Mono's SerialPort.Open() reads and sets the modem lines with TIOCMGET and TIOCMSET, which a
 * pseudo-terminal refuses with ENOTTY. Where the real call fails so, this answers as a UART
 * with no modem lines would: TIOCMGET succeeds with no lines set, TIOCMSET succeeds.
 * Build: gcc -shared -fPIC -o ptyshim.so ptyshim.c -ldl
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list ap;
    void *arg;
    int result;

    va_start(ap, request);
    arg = va_arg(ap, void *);
    va_end(ap);
    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    result = real_ioctl(fd, request, arg);
    if (result == -1 && errno == ENOTTY && (request == TIOCMGET || request == TIOCMSET)) {
        if (request == TIOCMGET)
            *(int *)arg = 0;
        return 0;
    }
    return result;
}
