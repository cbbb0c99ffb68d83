/* Stand-in for a serial port's modem lines (DTR, RTS, ...) on a pseudo-terminal (a device):
   Linux refuses the modem-line ioctls on a pty, which Mono's SerialPort.Open sets, so COMSend
   could not open a socat pty linked as COM1. Preloaded (LD_PRELOAD), this keeps the lines in
   memory for a pty and leaves every other call to the C library's ioctl. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int modem_lines;

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    va_start(args, request);
    int *arg = va_arg(args, int *);
    va_end(args);
    if (!real_ioctl) real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");
    int result = real_ioctl(fd, request, arg);
    if (result == 0 || errno != ENOTTY) return result;
    switch (request)
    {
    case TIOCMGET: *arg = modem_lines; return 0;
    case TIOCMSET: modem_lines = *arg; return 0;
    case TIOCMBIS: modem_lines |= *arg; return 0;
    case TIOCMBIC: modem_lines &= ~*arg; return 0;
    }
    return result;
}
