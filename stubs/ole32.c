/* Stand-in for Windows' ole32 on a machine that has none: CoRegisterMessageFilter accepts the
   filter that MessageFilter.Register hands in, and reports no earlier filter. Built by
   src/FC/FC.csproj into libOle32.so beside FC.exe when not on Windows. */
int CoRegisterMessageFilter(void *newFilter, void **oldFilter)
{
    if (oldFilter)
        *oldFilter = 0;
    return 0; /* S_OK */
}
