/* Stand-in for the outside Windows libraries user32.dll and kernel32.dll: the functions the
 * program P/Invokes, answering as Windows does on a machine without a touch device. The
 * screen-saver flag given to SystemParametersInfo(SPI_SETSCREENSAVEACTIVE) is kept and read
 * back by SPI_GETSCREENSAVEACTIVE. */
#include <stdint.h>

typedef int BOOL;
typedef uint32_t UINT;

#define ERROR_INVALID_HANDLE 6
#define ERROR_PROC_NOT_FOUND 127
#define SPI_GETSCREENSAVEACTIVE 0x0010
#define SPI_SETSCREENSAVEACTIVE 0x0011

static int last_error = 0;
static BOOL screen_saver_active = 1;

/* Not in the shipped user32 (pre-release Windows 7 names): fail. */
BOOL RegisterGestureHandlerWindow(void *hwnd, UINT flags) { last_error = ERROR_PROC_NOT_FOUND; return 0; }
BOOL UnregisterGestureHandlerWindow(void *hwnd, UINT flags) { last_error = ERROR_PROC_NOT_FOUND; return 0; }

/* Without a touch device no gesture handle is ever valid. */
BOOL GetGestureInfo(void *gesture, void *info) { last_error = ERROR_INVALID_HANDLE; return 0; }
BOOL CloseGestureInfoHandle(void *gesture) { last_error = ERROR_INVALID_HANDLE; return 0; }

/* Windows accepts a gesture configuration with or without a touch device. */
BOOL SetGestureConfig(void *hwnd, int reserved, UINT count, void *config, int size) { return 1; }

BOOL SystemParametersInfo(UINT action, UINT param, void *pvparam, UINT winini)
{
    if (action == SPI_SETSCREENSAVEACTIVE) {
        screen_saver_active = param != 0;
        return 1;
    }
    if (action == SPI_GETSCREENSAVEACTIVE && pvparam != 0) {
        *(BOOL *)pvparam = screen_saver_active;
        return 1;
    }
    return 0;
}

BOOL SetWindowPos(void *hwnd, void *after, int x, int y, int cx, int cy, UINT flags) { return 1; }

/* kernel32 */
int GetLastError(void) { return last_error; }
