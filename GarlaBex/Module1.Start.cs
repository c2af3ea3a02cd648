// GarlaBex's start: the application, its SDI document template (document, main frame, view),
// the frame's left tool-box pane, the view's tab window, the About box, and the class records,
// vtables and message maps that join the part's functions.
internal partial class Module1
{
    // resource and command ids
    private const uint IDR_MAINFRAME = 128, IDD_ABOUTBOX = 100, IDD_INFO_BOX = 131, IDD_TOOL_BOX = 132, IDD_SHOW_REPORT = 133,
        IDD_BACKUP_JOB_DASHBOARD = 134, IDD_UPDATE_LICENSE = 135, IDD_UPDATE_ONLINE_LICENSE = 136;
    /// <summary>
    /// Child-window ids. The pane and the dashboard share the frame as parent, so their ids must
    /// differ.
    /// </summary>
    private const int IDC_LEFT_TOOL_BOX_PANE = 1001, IDC_DEMO_TAB = 1002, IDC_BACKUP_JOB_DASHBOARD = 1003;
    private const uint ID_APP_ABOUT = 0xE140, ID_VIEW_INFO_BOX = 32900, ID_VIEW_RESET_INFO_BOX = 32901, ID_VIEW_FAILED_ITEMS_REPORT = 32902,
        ID_VIEW_BACKUP_JOB_DASHBOARD = 32903, ID_HELP_UPDATE_LICENSE = 32904, ID_HELP_UPDATE_ONLINE_LICENSE = 32905,
        ID_REPORT_EXPORT_HTML = 32906, ID_TOOLS_REFRESH_BACKUP_DIRECTORY = 32907, ID_TOOLS_STOP_REFRESH = 32908;

    internal static unsafe int Main(string[] args)
    {
        // The app object is built before AfxWinMain, which calls its InitInstance through the
        // vtable set in ConstructApp.
        CDravilixExchangeMigratorApp* app = (CDravilixExchangeMigratorApp*)@new((uint)sizeof(CDravilixExchangeMigratorApp));
        ConstructApp(app);
        return AfxWinMain(app);
    }

    private static unsafe CRuntimeClass* s_docClass, s_mainFrameClass, s_viewClass, s_demoTabClass, s_imageButtonClass, s_paneClass, s_aboutClass, s_appClass;
    private static unsafe AFX_MSGMAP* s_appMap, s_aboutMap, s_mainFrameMap, s_paneMap, s_viewMap, s_imageButtonMap;

    /// <summary>
    /// The first call fills the cache; later calls return that record and ignore their arguments.
    /// So each name must always be registered with the same size and base.
    /// </summary>
    private static unsafe CRuntimeClass* ClassRecord(ref CRuntimeClass* cache, string name, uint size, nint pfnCreateObject, delegate*<CRuntimeClass*> pfnGetBaseClass) =>
        cache != null ? cache : cache = RuntimeClass(name, size, pfnCreateObject, (nint)pfnGetBaseClass);

    // =========================================================================
    // Application
    // =========================================================================

    internal static unsafe CDravilixExchangeMigratorApp* ConstructApp(CDravilixExchangeMigratorApp* app)
    {
        // No create function and no base-class getter: the application is only ever built here,
        // never through its class record.
        CWinAppConstruct(app, ClassVtable(CWinAppVtable(), ClassRecord(ref s_appClass, "CDravilixExchangeMigratorApp", 400, 0, null),
            (VtInitInstance, (nint)(delegate*<CDravilixExchangeMigratorApp*, int>)&AppInitInstance),
            (VtExitInstance, (nint)(delegate*<CDravilixExchangeMigratorApp*, int>)&AppExitInstance),
            (VtGetMessageMap, (nint)(delegate*<CDravilixExchangeMigratorApp*, AFX_MSGMAP*>)&AppGetMessageMap),
            (VtWinHelp, (nint)(delegate*<CDravilixExchangeMigratorApp*, uint, uint, void>)&AppWinHelp)));
        return app;
    }

    internal static unsafe int AppInitInstance(CDravilixExchangeMigratorApp* app)
    {
        // The template must be registered before OnFileNew, which builds the document, main frame
        // and view from these three records.
        AddDocTemplate(app, NewSingleDocTemplate(IDR_MAINFRAME, DocClass(), MainFrameClass(), ViewClass()));
        return OnFileNew(app);
    }

    private static unsafe CRuntimeClass* DocClass() => ClassRecord(ref s_docClass, "CDravilixExchangeMigratorDoc", 128, (nint)(delegate*<CObject*>)&DocCreateObject, &DocGetBaseClass);

    private static unsafe CRuntimeClass* MainFrameClass() => ClassRecord(ref s_mainFrameClass, "CMainFrame", 13120, (nint)(delegate*<CObject*>)&MainFrameCreateObject, &MainFrameGetBaseClass);

    private static unsafe CRuntimeClass* ViewClass() => ClassRecord(ref s_viewClass, "CDravilixExchangeMigratorView", 36624, (nint)(delegate*<CObject*>)&ViewCreateObject, &ViewGetBaseClass);

    internal static unsafe AFX_MSGMAP* AppGetThisMessageMap() => s_appMap != null ? s_appMap : s_appMap = MessageMap(CWinAppGetThisMessageMap(),
        ON_COMMAND<CDravilixExchangeMigratorApp>(ID_APP_ABOUT, &AppOnAppAbout));

    internal static unsafe void AppOnAppAbout(CDravilixExchangeMigratorApp* app)
    {
        CAboutDlg* dialog = (CAboutDlg*)@new((uint)sizeof(CAboutDlg));
        CDialogConstruct(dialog, IDD_ABOUTBOX, null, ClassVtable(CDialogVtable(), ClassRecord(ref s_aboutClass, "CAboutDlg", 7040, 0, &GetBCGPDialogClass),
            (VtDoDataExchange, (nint)(delegate*<CAboutDlg*, CDataExchange*, void>)&AboutDlgDoDataExchange),
            (VtGetMessageMap, (nint)(delegate*<CAboutDlg*, AFX_MSGMAP*>)&AboutDlgGetMessageMap)));
        DoModal(dialog);
        delete(dialog, (uint)sizeof(CAboutDlg));
    }

    internal static unsafe AFX_MSGMAP* AboutDlgGetThisMessageMap() => s_aboutMap != null ? s_aboutMap : s_aboutMap = MessageMap(CDialogGetThisMessageMap());

    // =========================================================================
    // Document
    // =========================================================================

    internal static unsafe CObject* DocCreateObject()
    {
        // 128 bytes, the size in DocClass's record.
        CDravilixExchangeMigratorDoc* doc = (CDravilixExchangeMigratorDoc*)@new(128u);
        SetVtable(doc, ClassVtable(CDocumentVtable(), DocClass(),
            (VtOnNewDocument, (nint)(delegate*<CDravilixExchangeMigratorDoc*, int>)&DocOnNewDocument),
            (VtSerialize, (nint)(delegate*<CDravilixExchangeMigratorDoc*, CArchive*, void>)&DocSerialize)));
        return (CObject*)doc;
    }

    // =========================================================================
    // MainFrame and its left tool-box pane
    // =========================================================================

    internal static unsafe CMainFrame* ConstructMainFrame(CMainFrame* frame)
    {
        SetVtable(frame, ClassVtable(CFrameWndVtable(), MainFrameClass(),
            (VtGetMessageMap, (nint)(delegate*<CMainFrame*, AFX_MSGMAP*>)&MainFrameGetMessageMap),
            (VtPreCreateWindow, (nint)(delegate*<CMainFrame*, tagCREATESTRUCTW*, int>)&MainFramePreCreateWindow)));
        return frame;
    }

    internal static unsafe AFX_MSGMAP* MainFrameGetThisMessageMap() => s_mainFrameMap != null ? s_mainFrameMap : s_mainFrameMap = MessageMap(CFrameWndGetThisMessageMap(),
        ON_WM_CREATE<CMainFrame>(&MainFrameOnCreate),
        ON_MESSAGE<CMainFrame>(InfoBoxButtonMessage, &MainFrameOnInfoBoxButton),
        ON_COMMAND<CMainFrame>(ID_VIEW_INFO_BOX, &MainFrameOnViewInfoBox),
        ON_COMMAND<CMainFrame>(ID_VIEW_RESET_INFO_BOX, &MainFrameOnViewResetInfoBox),
        ON_COMMAND<CMainFrame>(ID_VIEW_FAILED_ITEMS_REPORT, &MainFrameOnViewFailedItemsReport),
        ON_COMMAND<CMainFrame>(ID_VIEW_BACKUP_JOB_DASHBOARD, &MainFrameOnViewBackupJobDashboard),
        ON_COMMAND<CMainFrame>(ID_HELP_UPDATE_LICENSE, &MainFrameOnHelpUpdateLicense),
        ON_COMMAND<CMainFrame>(ID_HELP_UPDATE_ONLINE_LICENSE, &MainFrameOnHelpUpdateOnlineLicense),
        ON_COMMAND<CMainFrame>(ID_TOOLS_REFRESH_BACKUP_DIRECTORY, &MainFrameOnToolsRefreshBackupDirectory),
        ON_COMMAND<CMainFrame>(ID_TOOLS_STOP_REFRESH, &MainFrameOnToolsStopRefresh));

    // The base makes the view; then the left tool-box pane is docked and the frame keeps its view.
    internal static unsafe int MainFrameOnCreate(CMainFrame* frame, tagCREATESTRUCTW* cs)
    {
        // The base OnCreate must run first because it makes the view. A result of -1 from it
        // aborts the frame.
        if (CFrameWndOnCreate((CWnd*)frame, cs) == -1)
        {
            return -1;
        }
        CLeftToolBoxPane* pane = (CLeftToolBoxPane*)@new((uint)sizeof(CLeftToolBoxPane));
        // The pane's record takes its size from the struct itself.
        SetVtable(pane, ClassVtable(CBCGPDockingControlBarVtable(), ClassRecord(ref s_paneClass, "CLeftToolBoxPane", (uint)sizeof(CLeftToolBoxPane), 0, &CBCGPDockingControlBarGetThisClass),
            (VtGetMessageMap, (nint)(delegate*<CLeftToolBoxPane*, AFX_MSGMAP*>)&LeftToolBoxPaneGetMessageMap)));
        // 200 pixels wide from the left edge, and the full height of the create request.
        CreateWindowFor(pane, "CLeftToolBoxPane", "Tool Box", ((CWnd*)frame)->m_hWnd, IDC_LEFT_TOOL_BOX_PANE, true, 0, 0, 200, cs->cy);
        // The view is found by its child id, so this lookup only works once the base OnCreate has
        // made it.
        MainFrameSetView(frame, (CDravilixExchangeMigratorView*)FindWnd(GetDlgItem(((CWnd*)frame)->m_hWnd, AFX_IDW_PANE_FIRST)).Object);
        return 0;
    }

    internal static unsafe AFX_MSGMAP* LeftToolBoxPaneGetThisMessageMap() => s_paneMap != null ? s_paneMap : s_paneMap = MessageMap(CWndGetThisMessageMap(),
        ON_WM_CREATE<CLeftToolBoxPane>(&LeftToolBoxPaneOnCreate));

    internal static unsafe int LeftToolBoxPaneOnCreate(CLeftToolBoxPane* pane, tagCREATESTRUCTW* cs)
    {
        // The tool box is embedded at 2048. With its 18568 bytes, the pane must be at least 20616
        // bytes.
        CDlgToolBox* toolBox = (CDlgToolBox*)((nint)pane + 2048);
        ConstructToolBox(toolBox, (CWnd*)pane);
        // If the dialog cannot be created, -1 is returned, which aborts creation of the pane.
        return CreateDialog(toolBox, ((CWnd*)pane)->m_hWnd, true) != 0 ? 0 : -1;
    }

    // =========================================================================
    // View and its tab window
    // =========================================================================

    internal static unsafe CDravilixExchangeMigratorView* ConstructView(CDravilixExchangeMigratorView* view)
    {
        SetVtable(view, ClassVtable(CViewVtable(), ViewClass(),
            (VtGetMessageMap, (nint)(delegate*<CDravilixExchangeMigratorView*, AFX_MSGMAP*>)&ViewGetMessageMap),
            (VtPreCreateWindow, (nint)(delegate*<CDravilixExchangeMigratorView*, tagCREATESTRUCTW*, int>)&ViewPreCreateWindow),
            (VtOnDraw, (nint)(delegate*<CDravilixExchangeMigratorView*, CDC*, void>)&ViewOnDraw),
            (VtOnInitialUpdate, (nint)(delegate*<CDravilixExchangeMigratorView*, void>)&ViewOnInitialUpdate)));
        *(byte*)((nint)view + 1572) = 0;
        // The tab window is embedded at 1576. Its 35024 bytes end at 36600, inside the view's
        // 36624.
        CDemoTab* tab = (CDemoTab*)((nint)view + 1576);
        SetVtable(tab, ClassVtable(CBCGPTabWndVtable(), ClassRecord(ref s_demoTabClass, "CDemoTab", 35024, 0, null),
            (VtGetTabsHeight, (nint)(delegate*<CDemoTab*, int>)&DemoTabGetTabsHeight)));
        return view;
    }

    internal static unsafe AFX_MSGMAP* ViewGetThisMessageMap() => s_viewMap != null ? s_viewMap : s_viewMap = MessageMap(CWndGetThisMessageMap(),
        ON_WM_SIZE<CDravilixExchangeMigratorView>(&ViewOnSize));

    // The tab window is made under the view's 61-pixel header; from then on WM_SIZE lays it out.
    internal static unsafe void ViewOnInitialUpdate(CDravilixExchangeMigratorView* view)
    {
        // The flag at 1572, cleared in the constructor, is set only after this call returns.
        CreateWindowFor((void*)((nint)view + 1576), "CDemoTab", "", ((CWnd*)view)->m_hWnd, IDC_DEMO_TAB, true);
        *(byte*)((nint)view + 1572) = 1;
    }

    // The job controls live in the tab pages, which this program does not hold.
    internal static unsafe void ViewResetJobControlGroup1(CDravilixExchangeMigratorView* view, bool bIsPStop)
    {
    }

    internal static unsafe void ViewResetJobControlGroup2(CDravilixExchangeMigratorView* view, bool bIsPStop)
    {
    }

    internal static unsafe void ViewResetJobControlGroup3(CDravilixExchangeMigratorView* view, bool bIsPStop)
    {
    }

    // =========================================================================
    // DravilixImageButton
    // =========================================================================

    internal static unsafe void ConstructImageButton(CDravilixImageButton* button)
    {
        // 2880 bytes, the stride the info box and tool box use when constructing their buttons.
        SetVtable(button, ClassVtable(CBCGPButtonVtable(), ClassRecord(ref s_imageButtonClass, "CDravilixImageButton", 2880, 0, &ImageButtonGetBaseClass),
            (VtGetMessageMap, (nint)(delegate*<CDravilixImageButton*, AFX_MSGMAP*>)&ImageButtonGetMessageMap)));
        // Runs after the vtable is set, so the button already behaves as a CDravilixImageButton.
        ImageButtonInitialize(button);
    }

    internal static unsafe AFX_MSGMAP* ImageButtonGetThisMessageMap() => s_imageButtonMap != null ? s_imageButtonMap : s_imageButtonMap = MessageMap(CWndGetThisMessageMap());
}
