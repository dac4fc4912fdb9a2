/* Stand-in for the Windows host (not Windows): the kernel32, user32 and winmm functions that the
   libraries import, for running under Mono on Linux. Built by the build with gcc into libwin32.so
   and reached through each assembly's dllmap. There is no console window, no message box and no
   window to move: those calls do nothing and say so. */
#include <stdint.h>
#include <time.h>

int QueryPerformanceCounter(int64_t *count)
{
    struct timespec ts;
    clock_gettime(CLOCK_MONOTONIC, &ts);
    *count = (int64_t)ts.tv_sec * 1000000000LL + ts.tv_nsec;
    return 1;
}

int QueryPerformanceFrequency(int64_t *frequency)
{
    *frequency = 1000000000LL;
    return 1;
}

/* 100-ns intervals since 1601-01-01, low half first. */
void GetSystemTimeAsFileTime(uint32_t *fileTime)
{
    struct timespec ts;
    clock_gettime(CLOCK_REALTIME, &ts);
    uint64_t t = (uint64_t)ts.tv_sec * 10000000ULL + ts.tv_nsec / 100 + 116444736000000000ULL;
    fileTime[0] = (uint32_t)t;
    fileTime[1] = (uint32_t)(t >> 32);
}

void *GetConsoleWindow(void) { return 0; }
int SetProcessAffinityMask(void *process, uint32_t mask) { return 1; }

/* No dialog can be shown: answers IDOK. */
int MessageBox(void *hwnd, const void *text, const void *caption, uint32_t options) { return 1; }
int MessageBoxW(void *hwnd, const void *text, const void *caption, uint32_t options) { return 1; }
int MoveWindow(void *hwnd, int x, int y, int w, int h, int repaint) { return 0; }
int GetWindowRect(void *hwnd, int32_t *rect) { rect[0] = rect[1] = rect[2] = rect[3] = 0; return 0; }
int GetIconInfo(void *icon, void *info) { return 0; }
void *CreateIconIndirect(void *info) { return 0; }

/* Linux timers already have 1 ms resolution. */
uint32_t timeGetDevCaps(uint32_t *caps, uint32_t size) { caps[0] = 1; caps[1] = 1000000; return 0; }
uint32_t timeBeginPeriod(uint32_t period) { return 0; }
uint32_t timeEndPeriod(uint32_t period) { return 0; }
