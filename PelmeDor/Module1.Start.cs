// PelmeDor's start: the module's C++/CLI initialisation, the single-instance application and its
// hidden main dialog, which waits for another program's WM_COPYDATA: 1433 creates a migration
// job in the create-job tabs, 1432 edits one in the edit-job tabs; OK writes the job file the
// request names, and the program then asks itself to close.
using System;
using System.Threading;

internal static unsafe partial class Module1
{
    private const uint IDD_PELMEDOR_DIALOG = 102, IDD_CREDENTIAL_PAGE = 130, IDD_DIRECTORY_PAGE = 131, IDD_FILTER_PAGE = 132, IDD_SCHEDULER_PAGE = 133,
        IDD_SETTINGS_PAGE = 134, IDD_ITEMS_OPTION_PAGE = 135, IDD_SINGLE_MAILBOX = 140, IDD_MULTIPLE_MAILBOXES = 141, IDD_ADD_NEW_MAILBOX = 142, IDD_MAILBOX_VALIDATE = 143, IDD_EXCHANGE_MAILBOX = 144, IDD_OFFICE365_MAILBOX = 145, IDD_OPEN_SCHEDULER = 146;
    internal const uint WM_CLOSE_REQUEST = WM_USER + 100, WM_MAILBOX_VALIDATE_FINISHED = WM_USER + 101, WM_OPEN_SCHEDULER_FINISHED = WM_USER + 102;
    internal const int IDC_JOB_TAB = 1200;

    internal static CPelmeDorApp* theApp;
    private static CRuntimeClass* s_appClass, s_dialogClass, s_simpleDialogClass;
    private static AFX_MSGMAP* s_mainDialogMap, s_simpleDialogMap, s_aboutMap;
    private static nint* s_simpleDialogVtable;

    // The job being created or edited: its tab window, its job and its file.
    private static void* s_jobTab;
    private static bool s_jobTabIsEdit;
    private static ST_IMAP_MIGRATION_JOB* s_job;
    private static string s_jobFilePath;

    internal static int Main(string[] args)
    {
        // The language-support block outlives this method because InitializeUninitializer takes it
        // last. Its gcroot slot holds a GCHandle that starts out pointing at null.
        CrtImplementationDetails.LanguageSupport* languageSupport = (CrtImplementationDetails.LanguageSupport*)@new((uint)sizeof(CrtImplementationDetails.LanguageSupport));
        ((gcroot*)languageSupport)->handle = (int)System.Runtime.InteropServices.GCHandle.ToIntPtr(System.Runtime.InteropServices.GCHandle.Alloc(null));
        try
        {
            // Every module flag is cleared before any is set, so a flag reads true only once the
            // steps below it have run.
            ResetDomainInitialized(); ResetDomainUninitialized(); ResetIsDefaultDomain(); ResetInitializedVtables(); ResetInitializedNative(); ResetInitializedPerProcess(); ResetInitializedPerAppDomain();
            IsDefaultDomain = true;
            DefaultDomainEntered = true;
            // theApp must exist before AfxWinMain runs. Its constructor also takes the
            // single-instance mutex, so the later second-instance check sees this process's own
            // result.
            theApp = ConstructApp((CPelmeDorApp*)@new((uint)sizeof(CPelmeDorApp)));
            // This is registered after construction, so the exit callback only ever tears down an
            // app that was fully built.
            RegisterAtExitCallback();
            DefaultInitializedPerProcess = true;
            // DomainUnload runs the exit callback only when this is non-zero.
            DomainInitialized = 1;
            InitializeUninitializer(languageSupport);
        }
        catch (Exception e)
        {
            // Any failure during start-up surfaces as a module-load exception, and AfxWinMain is
            // then never reached.
            ThrowModuleLoadException("The C++ module failed to load.\n", e);
        }
        // The process exit code is whatever AfxWinMain returns.
        return AfxWinMain(theApp);
    }

    // theApp's destructor (registered by RegisterAtExitCallback): the single-instance mutex goes.
    internal static void DestructApp()
    {
        SingleInstance_Destruct(&theApp->m_singleInstance);
        CWinAppDestruct(theApp);
        theApp = null;
    }

    // LanguageSupport::DomainUnload
    internal static void DomainUnload(object sender, EventArgs e)
    {
        // Interlocked.Exchange lets only the first unload past this test, so the exit callback
        // runs at most once, even if the event is raised again or concurrently.
        if (DomainInitialized != 0 && Interlocked.Exchange(ref DomainUninitialized, 1) == 0)
        {
            AppExitCallback();
        }
    }

    /// <summary>
    /// The first call builds the record. Every later call returns the cached one and ignores name,
    /// size and base.
    /// </summary>
    private static CRuntimeClass* ClassRecord(ref CRuntimeClass* cache, string name, uint size, delegate*<CRuntimeClass*> pfnGetBaseClass) =>
        cache != null ? cache : cache = RuntimeClass(name, size, 0, (nint)pfnGetBaseClass);

    internal static CPelmeDorApp* ConstructApp(CPelmeDorApp* app)
    {
        // Only InitInstance is overridden. Below, GetLastError is read straight after
        // CreateMutexW, before any other call can change it. It goes to +0 and the mutex handle to
        // +4, the layout CSingleInstanceApp gives.
        CWinAppConstruct(app, ClassVtable(CWinAppVtable(), ClassRecord(ref s_appClass, "CPelmeDorApp", (uint)sizeof(CPelmeDorApp), null),
            (VtInitInstance, (nint)(delegate*<CPelmeDorApp*, int>)&AppInitInstance)));
        // CSingleInstanceApp: the mutex, and whether another instance had it first
        int mutex = CreateMutexW(null, 0, "PelmeDor");
        *(int*)&app->m_singleInstance = GetLastError();
        *(int*)((nint)(&app->m_singleInstance) + 4) = mutex;
        return app;
    }

    // A second instance ends at once; the first runs its main dialog until it is asked to close.
    internal static int AppInitInstance(CPelmeDorApp* app)
    {
        // Returning 0 from InitInstance makes MFC end the application without running its message
        // loop.
        if (SingleInstance_AlreadyExists(&app->m_singleInstance) == 1)
        {
            return 0;
        }
        CPelmeDorDlg* dialog = (CPelmeDorDlg*)@new((uint)sizeof(CPelmeDorDlg));
        // The base constructor runs first and installs the simple-dialog vtable. CDialogConstruct
        // then replaces it with the one below, whose OK and Cancel go to the job handlers; those
        // post WM_CLOSE_REQUEST rather than ending the dialog.
        SimpleDialog_Construct((CDravilixSimpleDialog*)dialog);
        CDialogConstruct(dialog, IDD_PELMEDOR_DIALOG, null, ClassVtable(SimpleDialogVtable(), ClassRecord(ref s_dialogClass, "CPelmeDorDlg", (uint)sizeof(CPelmeDorDlg), &SimpleDialogClass),
            (VtDoDataExchange, (nint)(delegate*<CPelmeDorDlg*, CDataExchange*, void>)&MainDlg_DoDataExchange),
            (VtGetMessageMap, (nint)(delegate*<CPelmeDorDlg*, AFX_MSGMAP*>)&MainDlg_GetMessageMap),
            (VtOnOK, (nint)(delegate*<CPelmeDorDlg*, void>)&MainDlgOnJobOK),
            (VtOnCancel, (nint)(delegate*<CPelmeDorDlg*, void>)&MainDlgOnJobCancel)));
        // MFC treats the dialog as the main window. The 32-bit pointer is stored as an int.
        app->m_base.m_pMainWnd = (int)dialog;
        DoModal(dialog);
        // DoModal returns only after the dialog has ended, so the dialog is freed only then.
        // InitInstance again returns 0 and the app ends.
        delete(dialog, (uint)sizeof(CPelmeDorDlg));
        return 0;
    }

    /// <summary>
    /// The map is built once and chained to the simple dialog's map, so WM_CTLCOLOR handling still
    /// applies. CBN_SELCHANGE from IDC_JOB_TAB is how a tab change arrives.
    /// </summary>
    internal static AFX_MSGMAP* MainDlg_GetThisMessageMap() => s_mainDialogMap != null ? s_mainDialogMap : s_mainDialogMap = MessageMap(SimpleDialog_GetThisMessageMap(),
        ON_WM_COPYDATA<CPelmeDorDlg>(&MainDlg_OnCopyData),
        ON_WM_WINDOWPOSCHANGING<CPelmeDorDlg>(&MainDlg_OnWindowPosChanging),
        ON_WM_QUERYDRAGICON<CPelmeDorDlg>(&MainDlg_GetIcon),
        ON_MESSAGE<CPelmeDorDlg>(WM_CLOSE_REQUEST, &MainDlg_OnCloseRequest),
        ON_CONTROL<CPelmeDorDlg>(CBN_SELCHANGE, IDC_JOB_TAB, &MainDlgOnTabChanged));

    // ---- CDravilixSimpleDialog, the base of the main dialog, the pages and the mailbox dialogs ----

    internal static CRuntimeClass* SimpleDialogClass() => ClassRecord(ref s_simpleDialogClass, "CDravilixSimpleDialog", 5264, &CDialogGetThisClass);

    /// <summary>
    /// One vtable, built on first use, is shared by every simple dialog.
    /// </summary>
    private static nint* SimpleDialogVtable() => s_simpleDialogVtable != null ? s_simpleDialogVtable : s_simpleDialogVtable = ClassVtable(CDialogVtable(), SimpleDialogClass(),
        (VtGetMessageMap, (nint)(delegate*<CDravilixSimpleDialog*, AFX_MSGMAP*>)&SimpleDialog_GetMessageMap),
        (VtOnInitDialog, (nint)(delegate*<CDravilixSimpleDialog*, int>)&SimpleDialog_OnInitDialog));

    // CDravilixSimpleDialog's constructor: no border lines yet
    internal static void SimpleDialog_Construct(CDravilixSimpleDialog* dialog)
    {
        SetVtable(dialog, SimpleDialogVtable());
        // The bound is inclusive: five 4-byte slots, covering 4288 to 4307.
        for (int offset = 4288; offset <= 4304; offset += 4)
        {
            *(int*)((nint)dialog + offset) = 0;
        }
    }

    internal static int SimpleDialog_OnInitDialog(CDravilixSimpleDialog* dialog) => CDialogOnInitDialog(dialog);

    internal static AFX_MSGMAP* SimpleDialog_GetThisMessageMap() => s_simpleDialogMap != null ? s_simpleDialogMap : s_simpleDialogMap = MessageMap(CDialogGetThisMessageMap(),
        ON_WM_CTLCOLOR<CDravilixSimpleDialog>(&SimpleDialog_OnCtlColor));

    internal static AFX_MSGMAP* AboutDlg_GetThisMessageMap() => s_aboutMap != null ? s_aboutMap : s_aboutMap = MessageMap(SimpleDialog_GetThisMessageMap(),
        ON_COMMAND<CAboutDlg>(IDOK, &AboutDlg_Handler));

    // ---- the requests ----

    private static string JobFilePath(ST_OPEN_CREATE_EDIT_JOB* request) => new string(request->szJobFilePath);

    // 1433: the create-job tabs in the main dialog, the credential page in the requested mode.
    internal static void MainDlg_CreateJob(CPelmeDorDlg* dialog, ST_OPEN_CREATE_EDIT_JOB* request)
    {
        CCreateJobTab* tab = (CCreateJobTab*)@new((uint)sizeof(CCreateJobTab));
        OpenJobTab(dialog, tab, request, false);
        // The pages are built only after OpenJobTab has created the tab window and made it the
        // current job tab.
        ConstructJobPages(tab, new[] { 16064, 77160, 21360, 47488, 55624, 92696 }, false);
        // The icon follows the credential type the request carries. Tab 0 is Credentials.
        CreateJobTab_SetClientIcon(tab, 0, (uint)request->nCredentialType);
        CreateJobTab_SetActiveTab(tab, 0);
    }

    // 1432: the job file into the edit-job tabs.
    internal static void MainDlg_EditJob(CPelmeDorDlg* dialog, ST_OPEN_CREATE_EDIT_JOB* request)
    {
        // The job file is read before any tab is created, so a failed read opens no tab and leaves
        // s_job as it was.
        ST_IMAP_MIGRATION_JOB* job = MigrationJobConstruct((ST_IMAP_MIGRATION_JOB*)@new((uint)sizeof(ST_IMAP_MIGRATION_JOB)));
        if (!LoadMigrationJob(job, JobFilePath(request)))
        {
            AfxMessageBox($"the migration job {JobFilePath(request)} cannot be read");
            PostMessageW(dialog->m_hWnd, WM_CLOSE_REQUEST, 0u, 0);
            return;
        }
        CEditJobTab* tab = (CEditJobTab*)@new((uint)sizeof(CEditJobTab));
        OpenJobTab(dialog, tab, request, true);
        // This is set before the pages are built. OK later writes the pages back into this same
        // job and saves it.
        s_job = job;
        ConstructJobPages(tab, new[] { 16064, 67280, 21360, 40464, 45744, 82816 }, true);
        // Here the icon follows the credential type in the job file; the request's own type is not
        // read on this path.
        EditJobTab_SetClientIcon(tab, 0, (uint)job->m_nCredentialType);
        EditJobTab_SetJobData(tab, job);
        EditJobTab_SetActiveTab(tab, 0);
    }

    private static CRuntimeClass* s_createTabClass, s_editTabClass;
    private static AFX_MSGMAP* s_createTabMap, s_editTabMap;

    private static void OpenJobTab(CPelmeDorDlg* dialog, void* tab, ST_OPEN_CREATE_EDIT_JOB* request, bool edit)
    {
        // The vtable goes in before the window is created, so the window's messages already reach
        // the tab's own message map.
        SetVtable(tab, edit
            ? ClassVtable(CBCGPTabWndVtable(), ClassRecord(ref s_editTabClass, "CEditJobTab", (uint)sizeof(CEditJobTab), &EditJobTab_GetBaseClass), (VtGetMessageMap, (nint)(delegate*<CEditJobTab*, AFX_MSGMAP*>)&EditJobTab_GetMessageMap))
            : ClassVtable(CBCGPTabWndVtable(), ClassRecord(ref s_createTabClass, "CCreateJobTab", (uint)sizeof(CCreateJobTab), &CreateJobTab_GetBaseClass), (VtGetMessageMap, (nint)(delegate*<CCreateJobTab*, AFX_MSGMAP*>)&CreateJobTab_GetMessageMap)));
        CreateWindowFor(tab, edit ? "CEditJobTab" : "CCreateJobTab", "", dialog->m_hWnd, IDC_JOB_TAB, true);
        // The label order fixes the index MainDlgOnTabChanged passes on: 0 is Credentials through
        // 4, Settings.
        FindWnd(((CWnd*)tab)->m_hWnd).Items.AddRange(new[] { "Credentials", "Backup directory", "Filter", "Scheduler", "Settings" });
        s_jobTab = tab;
        s_jobTabIsEdit = edit;
        // The path is copied out now because the request is WM_COPYDATA data, which is valid only
        // while that message is handled.
        s_jobFilePath = JobFilePath(request);
    }

    internal static AFX_MSGMAP* CreateJobTab_GetThisMessageMap() => s_createTabMap != null ? s_createTabMap : s_createTabMap = MessageMap(CWndGetThisMessageMap(), ON_WM_SIZE<CCreateJobTab>(&CreateJobTab_OnSize));

    internal static AFX_MSGMAP* EditJobTab_GetThisMessageMap() => s_editTabMap != null ? s_editTabMap : s_editTabMap = MessageMap(CWndGetThisMessageMap(), ON_WM_SIZE<CEditJobTab>(&EditJobTab_OnSize));

    // The tab the user chose: one page shows.
    internal static void MainDlgOnTabChanged(CPelmeDorDlg* dialog)
    {
        // The selection index is the position among the labels OpenJobTab added.
        int tab = FindWnd(((CWnd*)s_jobTab)->m_hWnd).Selection;
        if (s_jobTabIsEdit) EditJobTab_SetActiveTab((CEditJobTab*)s_jobTab, tab); else CreateJobTab_SetActiveTab((CCreateJobTab*)s_jobTab, tab);
    }

    // OK: the credentials verified, the directory checked, every page into the job, the job file written.
    internal static void MainDlgOnJobOK(CPelmeDorDlg* dialog)
    {
        // OK with no job open does nothing.
        if (s_jobTab == null)
        {
            return;
        }
        CString error;
        bool done;
        if (s_jobTabIsEdit)
        {
            // && short-circuits, so the job is written only after validation passes.
            done = EditJobTab_Validate((CEditJobTab*)s_jobTab, &error) && EditJobTab_GetJobData((CEditJobTab*)s_jobTab, s_job);
        }
        else
        {
            // Each OK in create mode starts from a fresh job.
            s_job = MigrationJobConstruct((ST_IMAP_MIGRATION_JOB*)@new((uint)sizeof(ST_IMAP_MIGRATION_JOB)));
            // The tab's credential type sits in the last 4 bytes of the 97988-byte CCreateJobTab:
            // 97988 - 4 = 97984.
            s_job->m_nCredentialType = *(int*)((nint)s_jobTab + 97984);
            done = CreateJobTab_Validate((CCreateJobTab*)s_jobTab, &error) && CreateJobTab_CheckDirectory((CCreateJobTab*)s_jobTab) && CreateJobTab_GetJobData((CCreateJobTab*)s_jobTab, s_job);
        }
        if (!done)
        {
            // A step can fail without filling in the error. Then nothing is shown and the tab
            // stays open for another try.
            if (error.m_pszData != 0)
            {
                AfxMessageBox(CString.Get(&error));
            }
            return;
        }
        // The file goes to the path taken from the request when the tab was opened.
        SaveMigrationJob(s_job, s_jobFilePath);
        CloseJobTab(dialog);
    }

    internal static void MainDlgOnJobCancel(CPelmeDorDlg* dialog)
    {
        if (s_jobTab != null)
        {
            CloseJobTab(dialog);
        }
    }

    /// <summary>
    /// The statics are cleared after the window goes, so a later OK or Cancel finds no job. Only
    /// then does the dialog ask itself to close.
    /// </summary>
    private static void CloseJobTab(CPelmeDorDlg* dialog)
    {
        DestroyWindow(((CWnd*)s_jobTab)->m_hWnd);
        s_jobTab = null;
        s_job = null;
        PostMessageW(dialog->m_hWnd, WM_CLOSE_REQUEST, 0u, 0);
    }
}
