/*
 * Stand-in for the three Win32 loader calls that src/mc2xxstd/SscApi.cs imports from kernel32
 * (LoadLibrary, GetProcAddress, FreeLibrary), over dlopen, dlsym and dlclose, so that the
 * project's code loads the board DLL on Linux under Mono as it does on Windows. stubs/run
 * builds it and preloads it.
 */
#include <dlfcn.h>

void *LoadLibrary(const char *name)
{
    return dlopen(name, RTLD_NOW);
}

void *GetProcAddress(void *module, const char *name)
{
    return dlsym(module, name);
}

int FreeLibrary(void *module)
{
    return dlclose(module) == 0;
}
