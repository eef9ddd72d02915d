/*
 * Stand-in for the modem lines of a serial port, for LD_PRELOAD (not part of the program).
 * Mono's SerialPort.Open sets DTR and RTS, and on a pseudo-terminal the kernel answers the
 * modem-line ioctls with ENOTTY, so the port cannot be opened. This library lets the four
 * modem-line requests succeed on such a terminal, with all lines low; every other call, and
 * every real serial port, is left to the C library.
 */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>
#include <unistd.h>

int ioctl (int fd, unsigned long request, ...)
{
	static int (*echt) (int, unsigned long, void *);
	va_list args;
	void *arg;
	int ergebnis;

	va_start (args, request);
	arg = va_arg (args, void *);
	va_end (args);
	if (!echt)
		echt = (int (*) (int, unsigned long, void *)) dlsym (RTLD_NEXT, "ioctl");
	ergebnis = echt (fd, request, arg);
	if (ergebnis < 0 && errno == ENOTTY && isatty (fd)
	    && (request == TIOCMGET || request == TIOCMSET || request == TIOCMBIS || request == TIOCMBIC)) {
		if (request == TIOCMGET)
			*(int *) arg = 0;
		return 0;
	}
	return ergebnis;
}
