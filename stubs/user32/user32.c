/* Stand-in for the Windows user32 library (libuser32.so beside galnonia.exe, for Mono's
   DllImport("user32")): RegisterWindowMessage gives every process the same id in 0xC000..0xFFFF
   for the same name; PostMessage reaches no other process here. */
#include <stdint.h>

int RegisterWindowMessage(const char *name)
{
    uint32_t hash = 2166136261u;
    for (; *name; name++)
    {
        hash = (hash ^ (unsigned char)*name) * 16777619u;
    }
    return 0xC000 + (int)(hash % 0x4000);
}

int PostMessage(void *hwnd, int msg, void *wparam, void *lparam)
{
    return 1;
}
