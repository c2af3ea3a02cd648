// The names this part uses for members of MFC, ATL, Win32 and the C++/CLI runtime (stubs/Mfc).
internal partial class Module1
{
    // operator delete, and the runtime's call of it when a constructor throws
    internal static unsafe void zv(void* p) => delete(p);
    internal static unsafe void ___CxxCallUnwindDelDtor(delegate*<void*, void> pfnDelete, void* p) => pfnDelete(p);

    // CMultiLock
    internal static unsafe CMultiLock* bbd(CMultiLock* multiLock, CSyncObject** ppObjects, uint dwCount, int bInitialLock) => CMultiLockConstruct(multiLock, ppObjects, dwCount, bInitialLock);
    internal static unsafe uint bbb(CMultiLock* multiLock, uint dwTimeOut, int bWaitForAll, uint dwWakeMask) => Lock(multiLock, dwTimeOut, bWaitForAll, dwWakeMask);
    internal static unsafe void bbc(CMultiLock* multiLock)
    {
    }

    // CWnd, CDialog, CWinApp, CWinThread
    internal static unsafe int bbg(CWnd* wnd) => Default(wnd);
    internal static unsafe void bbj(CDialog* dialog) => DestroyWindow(dialog->m_hWnd);
    internal static unsafe void bbr(CWinApp* app) => CWinAppDestruct(app);
    internal static unsafe int bbo(CWinApp* app) => CWinAppExitInstance(app);
    internal static unsafe int bcc(CWinThread* thread) => CWinThreadExitInstance(thread);
    internal static unsafe CRuntimeClass* bcf() => CWinThreadGetThisClass();
    internal static unsafe CRuntimeClass* bbl() => CDialogGetThisClass();
    internal static unsafe int CopyFileW(char* lpExistingFileName, char* lpNewFileName, int bFailIfExists) => Mfc.CopyFileW(new string(lpExistingFileName), new string(lpNewFileName), bFailIfExists);

    // CString, CPlex, CArchive
    internal static unsafe ATL.q* ayl(ATL.q* destination, ATL.q* source)
    {
        *destination = *source;
        return destination;
    }
    internal static unsafe void baj(int pBlocks) => FreeDataChain(pBlocks);
    internal static unsafe void bam(CArchive* ar, void* lpBuf, uint nMax) => Write(ar, lpBuf, nMax);
    internal static unsafe uint ban(CArchive* ar, void* lpBuf, uint nMax) => Read(ar, lpBuf, nMax);
}
