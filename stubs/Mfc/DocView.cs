// Stand-in for MFC's application, document/view and frame classes and the BCGControlBar classes
// the parts derive from (CBCGPWinApp, CBCGPFrameWnd, CBCGPButton, CBCGPTabWnd, docking panes).
using System.Linq;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, Size = 400)]
public struct CWinApp
{
    [FieldOffset(32)] public int m_pMainWnd;
    [FieldOffset(172)] public int m_dwRestartManagerSupportFlags;
}

[StructLayout(LayoutKind.Explicit, Size = 400)]
public struct CBCGPWinApp
{
    [FieldOffset(32)] public int m_pMainWnd;
}

[StructLayout(LayoutKind.Explicit, Size = 1240)]
public struct CFrameWnd
{
    [FieldOffset(32)] public int m_hWnd;
}

[StructLayout(LayoutKind.Explicit, Size = 1240)]
public struct CBCGPFrameWnd
{
    [FieldOffset(32)] public int m_hWnd;
}

[StructLayout(LayoutKind.Explicit, Size = 1568)]
public struct CView
{
    [FieldOffset(32)] public int m_hWnd;
    [FieldOffset(64)] public int m_pDocument;
}

[StructLayout(LayoutKind.Explicit, Size = 128)]
public struct CDocument
{
    [FieldOffset(72)] public int m_bModified;

    [StructLayout(LayoutKind.Explicit, Size = 12)]
    public struct CDocumentAdapter
    {
        [FieldOffset(8)] public int m_pParentDocument;
    }
}

public struct CDC
{
}

[StructLayout(LayoutKind.Explicit, Size = 2880)]
public unsafe struct CBCGPButton
{
    [FieldOffset(32)] public int m_hWnd;

    public HWND__* GetSafeHwnd() => (HWND__*)m_hWnd;
}

[StructLayout(LayoutKind.Explicit, Size = 8)]
public struct CGdiObject
{
    [FieldOffset(4)] public int m_hObject;
}

[StructLayout(LayoutKind.Explicit, Size = 8)]
public struct CBitmap
{
    [FieldOffset(4)] public int m_hObject;
}

[StructLayout(LayoutKind.Explicit, Size = 35016)]
public struct CBCGPBaseTabWnd
{
    [FieldOffset(32)] public int m_hWnd;
}

[StructLayout(LayoutKind.Explicit, Size = 2048)]
public struct CBCGPDockingControlBar
{
    [FieldOffset(32)] public int m_hWnd;
}

public unsafe struct CSingleDocTemplate
{
    public uint m_nIDResource;
    public CRuntimeClass* m_pDocClass, m_pFrameClass, m_pViewClass;
}

public static unsafe partial class Mfc
{
    public const int AFX_IDW_PANE_FIRST = 0xE900;
    public const uint ID_APP_EXIT = 0xE141;
    static void* s_app;
    static CSingleDocTemplate* s_docTemplate;
    static void* s_creatingDocument;
    static CRuntimeClass* s_creatingViewClass;

    public static void* AfxGetApp() => s_app;

    static CRuntimeClass* BaseClass(ref CRuntimeClass* cache, string name, uint size) => cache != null ? cache : cache = RuntimeClass(name, size, 0, 0);

    static CRuntimeClass* s_appClass, s_frameClass, s_viewClass, s_docClass, s_buttonClass, s_tabClass, s_paneClass;
    static nint* s_appVtable, s_frameVtable, s_viewVtable, s_docVtable, s_buttonVtable, s_tabVtable, s_paneVtable;
    static AFX_MSGMAP* s_emptyMap, s_frameMap, s_tabMap, s_appMap;

    public static CRuntimeClass* CBCGPFrameWndGetThisClass() => BaseClass(ref s_frameClass, "CBCGPFrameWnd", 1240);

    public static CRuntimeClass* CViewGetThisClass() => BaseClass(ref s_viewClass, "CView", 1568);

    public static CRuntimeClass* CDocumentGetThisClass() => BaseClass(ref s_docClass, "CDocument", 128);

    public static CRuntimeClass* CBCGPButtonGetThisClass() => BaseClass(ref s_buttonClass, "CBCGPButton", 2880);

    public static AFX_MSGMAP* CWndGetThisMessageMap() => s_emptyMap != null ? s_emptyMap : s_emptyMap = MessageMap(null);

    public static AFX_MSGMAP* CFrameWndGetThisMessageMap() => s_frameMap != null ? s_frameMap : s_frameMap = MessageMap(null,
        ON_WM_CREATE<CWnd>(&CFrameWndOnCreate), ON_WM_SIZE<CWnd>(&CFrameWndOnSize), ON_WM_CLOSE<CWnd>(&CFrameWndOnClose));

    static AFX_MSGMAP* EmptyMessageMap(void* obj) => CWndGetThisMessageMap();

    static AFX_MSGMAP* FrameMessageMap(void* obj) => CFrameWndGetThisMessageMap();

    // A base class's vtable: its class record, its message map and the given virtuals.
    static nint* BaseVtable(ref nint* cache, CRuntimeClass* thisClass, delegate*<void*, AFX_MSGMAP*> getMap, params (int slot, nint fn)[] more) =>
        cache != null ? cache : cache = ClassVtable(null, thisClass, more.Append((VtGetMessageMap, (nint)getMap)).ToArray());

    // ---- application ----

    static CRuntimeClass* CWinAppGetThisClass() => BaseClass(ref s_appClass, "CBCGPWinApp", 400);

    /// <summary>
    /// Always 0 here. MFC's ExitInstance returns the WM_QUIT message's wParam as the process exit
    /// code.
    /// </summary>
    public static int CWinAppExitInstance(CWinApp* app) => 0;

    public static void WinHelp(CWinApp* app, uint dwData, uint nCmd) => Desktop.Print($"help: no help file here (data {dwData}, command {nCmd})");

    // CWinApp's own map: ID_APP_EXIT closes the main window.
    public static AFX_MSGMAP* CWinAppGetThisMessageMap() => s_appMap != null ? s_appMap : s_appMap = MessageMap(null, ON_COMMAND<CWinApp>(ID_APP_EXIT, &CWinAppOnAppExit));

    static void CWinAppOnAppExit(CWinApp* app) => SendMessageW(((CWnd*)app->m_pMainWnd)->m_hWnd, WM_CLOSE, 0, 0);

    public static nint* CWinAppVtable() => BaseVtable(ref s_appVtable, CWinAppGetThisClass(), &EmptyMessageMap,
        (VtExitInstance, (nint)(delegate*<CWinApp*, int>)&CWinAppExitInstance),
        (VtWinHelp, (nint)(delegate*<CWinApp*, uint, uint, void>)&WinHelp));

    public static void CWinAppConstruct(void* app, nint* vtable)
    {
        SetVtable(app, vtable);
        s_app = app;
    }

    // AfxWinMain: InitInstance through the vtable, the message loop, then ExitInstance.
    // (An InitInstance that returns FALSE, as a dialog-based application's does, skips the loop.)
    public static int AfxWinMain(void* app)
    {
        if (((delegate*<void*, int>)Virtual(app, VtInitInstance))(app) != 0)
        {
            Desktop.RunLoop(() => false);
        }
        return ((delegate*<void*, int>)Virtual(app, VtExitInstance))(app);
    }

    // ~CWinApp: the application object is gone.
    public static void CWinAppDestruct(void* app)
    {
        if (s_app == app)
        {
            s_app = null;
        }
    }

    public static CSingleDocTemplate* NewSingleDocTemplate(uint nIDResource, CRuntimeClass* pDocClass, CRuntimeClass* pFrameClass, CRuntimeClass* pViewClass)
    {
        CSingleDocTemplate* t = (CSingleDocTemplate*)malloc((uint)sizeof(CSingleDocTemplate));
        t->m_nIDResource = nIDResource;
        t->m_pDocClass = pDocClass;
        t->m_pFrameClass = pFrameClass;
        t->m_pViewClass = pViewClass;
        return t;
    }

    /// <summary>
    /// This stub keeps only the last template given. CWinApp::AddDocTemplate adds each template to
    /// the application's list.
    /// </summary>
    public static void AddDocTemplate(void* app, CSingleDocTemplate* pTemplate) => s_docTemplate = pTemplate;

    // CWinApp::OnFileNew through CSingleDocTemplate::OpenDocumentFile: document, frame, view.
    public static int OnFileNew(void* app)
    {
        CSingleDocTemplate* t = s_docTemplate;
        void* doc = t->m_pDocClass->CreateObject();
        if (doc == null || ((delegate*<void*, int>)Virtual(doc, VtOnNewDocument))(doc) == 0)
        {
            return 0;
        }
        void* frame = t->m_pFrameClass->CreateObject();
        tagCREATESTRUCTW* cs = (tagCREATESTRUCTW*)malloc((uint)sizeof(tagCREATESTRUCTW));
        cs->cx = 1024;
        cs->cy = 768;
        if (((delegate*<void*, tagCREATESTRUCTW*, int>)Virtual(frame, VtPreCreateWindow))(frame, cs) == 0)
        {
            return 0;
        }
        s_creatingDocument = doc;
        s_creatingViewClass = t->m_pViewClass;
        int hFrame = CreateWindowFor(frame, KindOf(frame, "frame"), "Dravilix", 0, (int)t->m_nIDResource, false, cs->x, cs->y, cs->cx, cs->cy);
        s_creatingViewClass = null;
        if (hFrame == 0)
        {
            return 0;
        }
        ((CWinApp*)app)->m_pMainWnd = (int)frame;
        Wnd view = Children(hFrame).FirstOrDefault(w => w.Id == AFX_IDW_PANE_FIRST);
        if (view != null)
        {
            ((delegate*<void*, void>)Virtual(view.Object, VtOnInitialUpdate))(view.Object);
        }
        MoveWindow((CWnd*)frame, cs->x, cs->y, cs->cx, cs->cy, 1);
        return 1;
    }

    // ---- frame ----

    public static int CFrameWndPreCreateWindow(CWnd* frame, tagCREATESTRUCTW* cs) => 1;

    public static nint* CFrameWndVtable() => BaseVtable(ref s_frameVtable, CBCGPFrameWndGetThisClass(), &FrameMessageMap,
        (VtPreCreateWindow, (nint)(delegate*<CWnd*, tagCREATESTRUCTW*, int>)&CFrameWndPreCreateWindow));

    // CFrameWnd::OnCreate: OnCreateClient makes the view of the document being opened.
    public static int CFrameWndOnCreate(CWnd* frame, tagCREATESTRUCTW* cs)
    {
        if (s_creatingViewClass == null)
        {
            return 0;
        }
        void* view = s_creatingViewClass->CreateObject();
        ((CView*)view)->m_pDocument = (int)s_creatingDocument;
        ((delegate*<void*, tagCREATESTRUCTW*, int>)Virtual(view, VtPreCreateWindow))(view, cs);
        return CreateWindowFor(view, KindOf(view, "view"), "", frame->m_hWnd, AFX_IDW_PANE_FIRST, true) != 0 ? 0 : -1;
    }

    // RecalcLayout: the docking panes keep their width on the left, the view takes the rest.
    static void CFrameWndOnSize(CWnd* frame, uint nType, int cx, int cy)
    {
        int left = 0;
        foreach (Wnd pane in Children(frame->m_hWnd).Where(w => IsPane(w.Object)))
        {
            pane.Cy = cy;
            left += pane.Cx;
        }
        Wnd view = Children(frame->m_hWnd).FirstOrDefault(w => w.Id == AFX_IDW_PANE_FIRST);
        if (view != null)
        {
            MoveWindow((CWnd*)view.Object, left, 0, cx - left, cy, 1);
        }
    }

    static void CFrameWndOnClose(CWnd* frame)
    {
        DestroyWindow(frame->m_hWnd);
        Desktop.PostQuitMessage(0);
    }

    // ---- view and document ----

    public static int CViewPreCreateWindow(CView* view, tagCREATESTRUCTW* cs) => 1;

    static void CViewNoOp(void* view)
    {
    }

    public static nint* CViewVtable() => BaseVtable(ref s_viewVtable, CViewGetThisClass(), &EmptyMessageMap,
        (VtPreCreateWindow, (nint)(delegate*<CView*, tagCREATESTRUCTW*, int>)&CViewPreCreateWindow),
        (VtOnInitialUpdate, (nint)(delegate*<void*, void>)&CViewNoOp));

    public static int CDocumentOnNewDocument(CDocument* doc)
    {
        doc->m_bModified = 0;
        return 1;
    }

    public static nint* CDocumentVtable() => BaseVtable(ref s_docVtable, CDocumentGetThisClass(), &EmptyMessageMap,
        (VtOnNewDocument, (nint)(delegate*<CDocument*, int>)&CDocumentOnNewDocument));

    // ---- BCGControlBar controls ----

    public static nint* CBCGPButtonVtable() => BaseVtable(ref s_buttonVtable, CBCGPButtonGetThisClass(), &EmptyMessageMap);

    // ---- drawing: there is no screen, so colours, brushes and bitmaps are kept as handles and not drawn ----

    static int s_lastGdiHandle;

    public static int CreateSolidBrush(uint color) => System.Threading.Interlocked.Increment(ref s_lastGdiHandle);

    public static int DeleteObject(uint hObject) => hObject != 0 ? 1 : 0;

    /// <summary>
    /// Always 0 here, which Win32's SetBkMode returns only on failure. The real call returns the
    /// previous background mode.
    /// </summary>
    public static int SetBkMode(CDC* pDC, int nBkMode) => 0;

    // No resources are built into the programs here: a bitmap resource is never found.
    public static int AfxFindResourceHandle(ushort lpszName, int lpszType) => 0;

    public static int LoadBitmapW(int hInstance, ushort lpBitmapName) => 0;

    public static int Attach(CGdiObject* obj, void* hObject)
    {
        obj->m_hObject = (int)hObject;
        return hObject != null ? 1 : 0;
    }

    /// <summary>
    /// The colours are dropped here. CBCGPButton keeps them and uses them when it draws the button.
    /// </summary>
    public static void SetFaceColor(CBCGPButton* button, uint crFace, int bRedraw, int bIsPressed)
    {
    }

    public static void SetTextColor(CBCGPButton* button, uint clrText)
    {
    }

    public static void SetTextHotColor(CBCGPButton* button, uint clrTextHot)
    {
    }

    public static void SetBackgroundColor(CBCGPDialog* dialog, uint color, int bRepaint)
    {
    }

    public static HBRUSH__* OnCtlColor(void* wnd, CDC* pDC, CWnd* pWnd, uint nCtlColor) => null;

    public static CObject* AfxDynamicDownCast(CRuntimeClass* pClass, CObject* pObject)
    {
        CRuntimeClass* c = pObject == null ? null : GetRuntimeClass(pObject);
        return c != null && CRuntimeClass.IsDerivedFrom(c, pClass) ? pObject : null;
    }

    public static int GetDlgCtrlID(CWnd* wnd) => FindWnd(wnd->m_hWnd)?.Id ?? 0;

    // CBCGPButton::SetMouseCursorHand: there is no mouse cursor here.
    public static void SetMouseCursorHand(CBCGPButton* button)
    {
    }

    public static CRuntimeClass* CBCGPTabWndGetThisClass() => BaseClass(ref s_tabClass, "CBCGPTabWnd", 35016);

    static AFX_MSGMAP* TabMessageMap(void* tab) => s_tabMap != null ? s_tabMap : s_tabMap = MessageMap(null, ON_WM_SIZE<CBCGPBaseTabWnd>(&CBCGPTabWndOnSize));

    // The tab strip's height from the stand-in's font: 16-pixel text and 3 pixels above and below.
    public static int GetTabsHeight(CBCGPBaseTabWnd* tab) => 16 + 2 * 3;

    public static nint* CBCGPTabWndVtable() => BaseVtable(ref s_tabVtable, CBCGPTabWndGetThisClass(), &TabMessageMap,
        (VtGetTabsHeight, (nint)(delegate*<CBCGPBaseTabWnd*, int>)&GetTabsHeight));

    // RecalcLayout: the tab strip takes the height the (virtual) GetTabsHeight gives.
    static void CBCGPTabWndOnSize(CBCGPBaseTabWnd* tab, uint nType, int cx, int cy)
    {
        int height = ((delegate*<void*, int>)Virtual(tab, VtGetTabsHeight))(tab);
        FindWnd(tab->m_hWnd).Text = $"tabs height {height}";
    }

    public static CRuntimeClass* CBCGPDockingControlBarGetThisClass() => BaseClass(ref s_paneClass, "CBCGPDockingControlBar", 2048);

    public static nint* CBCGPDockingControlBarVtable() => BaseVtable(ref s_paneVtable, CBCGPDockingControlBarGetThisClass(), &EmptyMessageMap);

    static bool IsPane(void* obj)
    {
        CRuntimeClass* c = obj == null ? null : GetRuntimeClass(obj);
        return c != null && CRuntimeClass.IsDerivedFrom(c, CBCGPDockingControlBarGetThisClass());
    }
}
