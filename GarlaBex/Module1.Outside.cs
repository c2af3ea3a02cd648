// The names this part uses for members of MFC, BCGControlBar, ATL and the CRT (stubs/Mfc).
internal partial class Module1
{
    /// <summary>
    /// Each wrapper forwards its arguments unchanged and in the same order.
    /// </summary>
    internal static unsafe void ArchiveStoreString(CArchive* ar, CString* s) => StoreString(ar, s);
    internal static unsafe void ArchiveStoreValue(CArchive* ar, int value) => StoreInt(ar, value);
    internal static unsafe void ArchiveStoreValue(CArchive* ar, long value) => StoreLong(ar, value);
    internal static unsafe void ArchiveLoadString(CArchive* ar, CString* s) => LoadString(ar, s);
    internal static unsafe void ArchiveLoadValue(CArchive* ar, int* value) => LoadInt(ar, value);
    internal static unsafe void ArchiveLoadValue(CArchive* ar, long* value) => LoadLong(ar, value);
    internal static unsafe void ArchiveWrite(CArchive* ar, void* lpBuf, uint nMax) => Write(ar, lpBuf, nMax);
    internal static unsafe uint ArchiveRead(CArchive* ar, void* lpBuf, uint nMax) => Read(ar, lpBuf, nMax);
    /// <summary>
    /// The lock object arrives as an int and is used as a CMultiLock pointer, so it must hold the
    /// address of one.
    /// </summary>
    internal static unsafe uint WaitForLockObject(int pMultiLock, uint dwTimeOut, int bWaitForAll, uint dwWakeMask) => Lock((CMultiLock*)pMultiLock, dwTimeOut, bWaitForAll, dwWakeMask);
    /// <summary>
    /// The BCGP dialog class resolves to CDialog's class record, so classes derived this way report
    /// CDialog as their base.
    /// </summary>
    internal static unsafe CRuntimeClass* GetBCGPDialogClass() => CDialogGetThisClass();
    internal static unsafe CRuntimeClass* GetBCGPFrameWndClass() => CBCGPFrameWndGetThisClass();
    internal static unsafe CRuntimeClass* GetBCGPButtonClass() => CBCGPButtonGetThisClass();
    internal static unsafe CRuntimeClass* GetDocumentBaseClass() => CDocumentGetThisClass();
    internal static unsafe CRuntimeClass* GetViewBaseClass() => CViewGetThisClass();
    /// <summary>
    /// The default handler runs CDialog's OnOK, which exchanges data and then ends a modal dialog
    /// with IDOK.
    /// </summary>
    internal static unsafe void BCGPDialogDefaultHandler(CBCGPDialog* dialog) => CDialogOnOK(dialog);
    /// <summary>
    /// Frame and view creation use the plain MFC PreCreateWindow of their base.
    /// </summary>
    internal static unsafe int BCGPFrameWndPreCreateWindow(CBCGPFrameWnd* frame, tagCREATESTRUCTW* cs) => CFrameWndPreCreateWindow((CWnd*)frame, cs);
    internal static unsafe int BCGPWinAppExitInstance(CBCGPWinApp* app) => CWinAppExitInstance((CWinApp*)app);
    internal static unsafe void WinAppWinHelp(CWinApp* app, uint dwData, uint nCmd) => WinHelp(app, dwData, nCmd);
    internal static unsafe int DocumentOnNewDocument(CDocument* doc) => CDocumentOnNewDocument(doc);
    internal static unsafe int ViewBasePreCreateWindow(CView* view, tagCREATESTRUCTW* cs) => CViewPreCreateWindow(view, cs);
    internal static unsafe int BCGPBaseTabWndGetTabsHeight(CBCGPBaseTabWnd* tab) => GetTabsHeight(tab);
}
