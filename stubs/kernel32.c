/* Stand-in for the kernel32.dll entry points that NativeMethods calls, for Mono on Linux:
   LoadLibrary, GetProcAddress and FreeLibrary on top of dlopen, dlsym and dlclose. Built into
   libkernel32.so beside Delusion.exe; App.config maps kernel32.dll to it. */
#include <dlfcn.h>

void *LoadLibrary(const char *path)
{
    return dlopen(path, RTLD_NOW);
}

void *GetProcAddress(void *module, const char *name)
{
    return dlsym(module, name);
}

int FreeLibrary(void *module)
{
    return dlclose(module) == 0;
}
