/* Stand-in for the modem-control lines of a real serial port, for runs and tests on a socat pty
 * pair under Mono. Mono's SerialPort.Open sets DTR/RTS through ioctl TIOCMGET/TIOCMSET, which a
 * pty refuses (ENOTTY), so the port would not open. Preloaded (LD_PRELOAD=libptyserial.so), this
 * makes those modem-line requests succeed on a pty (lines read as all off); every other ioctl,
 * and every request on a real tty, goes to the C library unchanged. */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

int ioctl(int fd, unsigned long request, ...)
{
    static int (*real_ioctl)(int, unsigned long, ...);
    va_list args;
    void *arg;
    int result;

    va_start(args, request);
    arg = va_arg(args, void *);
    va_end(args);

    if (!real_ioctl)
        real_ioctl = (int (*)(int, unsigned long, ...))dlsym(RTLD_NEXT, "ioctl");

    result = real_ioctl(fd, request, arg);
    if (result == -1 && (errno == ENOTTY || errno == EINVAL) &&
        (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC))
    {
        if (request == TIOCMGET && arg)
            *(int *)arg = 0;
        errno = 0;
        return 0;
    }
    return result;
}
