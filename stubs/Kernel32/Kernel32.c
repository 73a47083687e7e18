/* Stand-in for Kernel32's QueryPerformanceCounter/QueryPerformanceFrequency, which Linux lacks.
   Built as libKernel32.so, which Mono's DllImport("Kernel32.dll") finds; answers from the
   monotonic clock in nanoseconds. */
#include <stdint.h>
#include <time.h>

int QueryPerformanceFrequency(int64_t *frequency)
{
    *frequency = 1000000000;
    return 1;
}

int QueryPerformanceCounter(int64_t *count)
{
    struct timespec now;
    if (clock_gettime(CLOCK_MONOTONIC, &now) != 0)
        return 0;
    *count = (int64_t)now.tv_sec * 1000000000 + now.tv_nsec;
    return 1;
}
