// JalmeTra's start: the module's C++/CLI initialisation, the application and its hidden main
// dialog, which waits for another program's WM_COPYDATA: 1431 creates a restore job in the wizard,
// 1432 edits one; then it asks itself to close.
using System;
using System.Threading;

internal partial class Module1
{
    // resource ids and the messages the part posts to itself
    private const uint IDD_JALMETRA_DIALOG = 102, IDD_SOURCE_PST_PAGE = 130, IDD_MAILBOX_MAP_PAGE = 131, IDD_FILTER_PAGE = 132,
        IDD_SETTINGS_PAGE = 133, IDD_STATUS_PAGE = 134, IDD_PROPERTY_WINDOW_LEFT = 135, IDD_EDIT_JOB = 140, IDD_EDIT_SETTING = 141, IDD_EDIT_FILTER = 142;
    /// <summary>
    /// With WM_USER at 0x400, these are 1124, 1125 and 1126.
    /// </summary>
    internal const uint WM_CLOSE_REQUEST = WM_USER + 100, WM_SHOW_LEFT_WINDOW = WM_USER + 101, WM_SERVER_CHECK_FINISHED = WM_USER + 102;

    internal static unsafe CJalmeTraApp* theApp;

    // The module's initialisation in the CRT's order (LanguageSupport::_Initialize in the default
    // domain), then the application.
    internal static unsafe int Main(string[] args)
    {
        CrtImplementationDetails.LanguageSupport* languageSupport = LanguageSupportConstruct((CrtImplementationDetails.LanguageSupport*)@new((uint)sizeof(CrtImplementationDetails.LanguageSupport)));
        try
        {
            ResetDomainInitialized(); ResetDomainUninitialized(); ResetIsDefaultDomain(); ResetInitializedVtables(); ResetInitializedNative(); ResetInitializedPerProcess(); ResetInitializedPerAppDomain();
            IsDefaultDomain = true;
            DefaultDomainEntered = true;
            Interlocked.Increment(ref AllDomainsCount);
            // theApp exists before its at-exit destructor is registered.
            theApp = ConstructApp((CJalmeTraApp*)@new((uint)sizeof(CJalmeTraApp)));
            RegisterAtExitCallback();
            DefaultInitializedPerProcess = true;
            DomainInitialized = 1;
            InitializeUninitializer(languageSupport);
        }
        catch (Exception e)
        {
            LanguageSupportCleanup(languageSupport, e);
            // This throws, so AfxWinMain never runs after a failed initialisation.
            ThrowModuleLoadException("The C++ module failed to load.\n", e);
        }
        finally
        {
            LanguageSupportDestructor(languageSupport);
        }
        return AfxWinMain(theApp);
    }

    // theApp's destructor, registered with _atexit_m by RegisterAtExitCallback
    internal static unsafe void DestructApp()
    {
        CWinAppDestruct(theApp);
        theApp = null;
    }

    private static unsafe CRuntimeClass* s_appClass, s_dialogClass, s_sheetClass, s_sourcePageClass, s_mailboxPageClass, s_filterPageClass,
        s_simplePageClass, s_settingsPageClass, s_statusPageClass, s_leftWindowClass, s_editJobClass, s_editSettingClass, s_editFilterClass;
    private static unsafe AFX_MSGMAP* s_dialogMap;

    /// <summary>
    /// One runtime-class record per class, made on first use and shared by later constructions.
    /// </summary>
    private static unsafe CRuntimeClass* ClassRecord(ref CRuntimeClass* cache, string name, uint size, delegate*<CRuntimeClass*> pfnGetBaseClass) =>
        cache != null ? cache : cache = RuntimeClass(name, size, 0, (nint)pfnGetBaseClass);

    internal static unsafe CJalmeTraApp* ConstructApp(CJalmeTraApp* app)
    {
        CWinAppConstruct(app, ClassVtable(CWinAppVtable(), ClassRecord(ref s_appClass, "CJalmeTraApp", (uint)sizeof(CJalmeTraApp), null),
            (VtInitInstance, (nint)(delegate*<CJalmeTraApp*, int>)&AppInitInstance)));
        return app;
    }

    // The main dialog runs until it is asked to close; FALSE then ends the application.
    internal static unsafe int AppInitInstance(CJalmeTraApp* app)
    {
        CJalmeTraDlg* dialog = (CJalmeTraDlg*)@new((uint)sizeof(CJalmeTraDlg));
        CDialogConstruct(dialog, IDD_JALMETRA_DIALOG, null, ClassVtable(CDialogVtable(), ClassRecord(ref s_dialogClass, "CJalmeTraDlg", (uint)sizeof(CJalmeTraDlg), &CDialogGetThisClass),
            (VtDoDataExchange, (nint)(delegate*<CJalmeTraDlg*, CDataExchange*, void>)&CreateJobDlgDoDataExchange),
            (VtGetMessageMap, (nint)(delegate*<CJalmeTraDlg*, AFX_MSGMAP*>)&CreateJobDlgGetMessageMap),
            (VtOnCancel, (nint)(delegate*<CJalmeTraDlg*, void>)&CreateJobDlgOnCancel)));
        // Set before DoModal so the dialog is the application's main window while it runs.
        app->m_base.m_pMainWnd = (int)dialog;
        DoModal(dialog);
        delete(dialog, (uint)sizeof(CJalmeTraDlg));
        return 0;
    }

    internal static unsafe AFX_MSGMAP* CreateJobDlgGetThisMessageMap() => s_dialogMap != null ? s_dialogMap : s_dialogMap = MessageMap(CDialogGetThisMessageMap(),
        ON_WM_SYSCOMMAND<CJalmeTraDlg>(&CreateJobDlgOnSysCommand),
        ON_WM_QUERYDRAGICON<CJalmeTraDlg>(&CreateJobDlgOnQueryDragIcon),
        ON_WM_COPYDATA<CJalmeTraDlg>(&CreateJobDlgOnCopyData),
        ON_WM_WINDOWPOSCHANGING<CJalmeTraDlg>(&CreateJobDlgOnWindowPosChanging),
        ON_MESSAGE<CJalmeTraDlg>(WM_CLOSE_REQUEST, &CreateJobDlgOnCloseRequest));

    /// <summary>
    /// Reads the buffer up to its first NUL, which must lie inside it.
    /// </summary>
    private static unsafe string JobFilePath(ST_RESTORE_OPEN_CREATE_EDIT_JOB* request) => new string(request->szJobFilePath);

    // 1431: the wizard, whose Finish writes the restore job file the request names.
    internal static unsafe void CreateJobDlgOnCreateSendJobInfo(CJalmeTraDlg* dialog, ST_RESTORE_OPEN_CREATE_EDIT_JOB* request)
    {
        // The sender of WM_COPYDATA waits until this handler returns, so it waits while the wizard
        // is open.
        CDravilixImapSRSheet* sheet = ConstructImapSRSheet((CDravilixImapSRSheet*)@new((uint)sizeof(CDravilixImapSRSheet)), JobFilePath(request));
        PropertySheetDoModal(sheet);
        DestructImapSRSheet(sheet);
        // Posted, not sent, so the close runs after the WM_COPYDATA handler returns.
        PostMessageW(dialog->m_base.m_hWnd, WM_CLOSE_REQUEST, 0u, 0);
    }

    // 1432: the edit dialogs on the job the request names; OK writes it back.
    internal static unsafe void CreateJobDlgOnEditSendJobInfo(CJalmeTraDlg* dialog, ST_RESTORE_OPEN_CREATE_EDIT_JOB* request)
    {
        ST_IMAP_RESTORE_JOB* job = (ST_IMAP_RESTORE_JOB*)@new((uint)sizeof(ST_IMAP_RESTORE_JOB));
        if (LoadRestoreJob(job, JobFilePath(request)))
        {
            CDlgDravilixImapRestoreEditJob* edit = ConstructEditJob((CDlgDravilixImapRestoreEditJob*)@new((uint)sizeof(CDlgDravilixImapRestoreEditJob)), job);
            // Saved only on IDOK. After Cancel the file stays as it was, even if the settings or
            // filter dialog ended with OK.
            if (DoModal(edit) == IDOK)
            {
                SaveRestoreJob(job, JobFilePath(request));
            }
            delete(edit, (uint)sizeof(CDlgDravilixImapRestoreEditJob));
        }
        else
        {
            AfxMessageBox($"the restore job {JobFilePath(request)} cannot be read");
        }
        // Released on both paths, including a failed or partial load.
        RestoreJobRelease(job);
        PostMessageW(dialog->m_base.m_hWnd, WM_CLOSE_REQUEST, 0u, 0);
    }
}
