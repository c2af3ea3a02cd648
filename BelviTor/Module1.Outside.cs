// The names this part uses for members of MFC, Win32 and the C++/CLI runtime (stubs/Mfc).
internal partial class Module1
{
    // the runtime's call of operator delete when a constructor throws
    internal static unsafe void ___CxxCallUnwindDelDtor(delegate*<void*, void> pfnDelete, void* p) => pfnDelete(p);

    // ~CMultiLock, ~CDialog
    internal static unsafe void CMultiLockDestruct(CMultiLock* multiLock)
    {
    }
    /// <summary>
    /// Destroying the window is all this destructor does.
    /// </summary>
    internal static unsafe void CDialogDestruct(CDialog* dialog) => DestroyWindow(dialog->m_hWnd);
    /// <summary>
    /// Both names must be null-terminated wide strings.
    /// </summary>
    internal static unsafe int CopyFileW(char* lpExistingFileName, char* lpNewFileName, int bFailIfExists) => Mfc.CopyFileW(new string(lpExistingFileName), new string(lpNewFileName), bFailIfExists);
}
