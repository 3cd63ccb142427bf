/* Stand-in helper for the SCR controller stand-in (stubs/ScrDevice), not a real driver: an
 * LD_PRELOAD shim for mono so System.IO.Ports.SerialPort can open the socat pseudo-terminal.
 * A pty has no modem lines, so TIOCMGET/TIOCMSET/TIOCMBIS/TIOCMBIC fail with ENOTTY; this
 * answers them from a kept line state instead.
 * Build: gcc -shared -fPIC -o stubs/ScrDevice/bin/ptyshim.so stubs/ptyshim.c -ldl
 * Use:   LD_PRELOAD=$PWD/stubs/ScrDevice/bin/ptyshim.so mono bin/scr1000_gui.exe */
#define _GNU_SOURCE
#include <dlfcn.h>
#include <errno.h>
#include <stdarg.h>
#include <sys/ioctl.h>

static int lines = TIOCM_DTR | TIOCM_RTS | TIOCM_CTS | TIOCM_DSR | TIOCM_CD;

int ioctl(int fd, unsigned long req, ...)
{
  static int (*real)(int, unsigned long, void *);
  va_list ap;
  va_start(ap, req);
  void *arg = va_arg(ap, void *);
  va_end(ap);
  if (!real)
    real = (int (*)(int, unsigned long, void *))dlsym(RTLD_NEXT, "ioctl");
  int r = real(fd, req, arg);
  if (r < 0 && errno == ENOTTY && (req == TIOCMGET || req == TIOCMSET || req == TIOCMBIS || req == TIOCMBIC)) {
    if (req == TIOCMGET) *(int *)arg = lines;
    else if (req == TIOCMSET) lines = *(int *)arg;
    else if (req == TIOCMBIS) lines |= *(int *)arg;
    else lines &= ~*(int *)arg;
    return 0;
  }
  return r;
}
