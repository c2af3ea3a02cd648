// BelviTor's start: the application loads the restore job named on the command line, and its
// hidden main dialog starts the restore threads: CThreadRestoreImapMailboxes with its dialog, which
// starts the CThreadRestoreSingleImapUserMailbox of the job's source type. Each restore dialog runs
// its restore thread; the 1312 at a thread's end closes its dialog, which ends its UI thread, and so
// up to the main dialog. Another program's WM_COPYDATA 2048/2049 pauses, resumes or stops the job.
using System;
using System.IO;
using System.Linq;

internal partial class Module1
{
    // resource ids and the message a restore thread posts at its end
    private const uint IDD_BELVITOR_DIALOG = 102, IDD_RESTORE_ALL_MAILBOXES = 130, IDD_RESTORE_PST = 131, IDD_RESTORE_OLM = 132,
        IDD_RESTORE_MBOX = 133, IDD_RESTORE_MSG = 134, IDD_RESTORE_EML = 135;
    /// <summary>
    /// WM_USER is 0x400, so this is 0x400 + 0x120 = 0x520, the 1312 the comments name.
    /// </summary>
    internal const uint WM_RESTORE_THREAD_END = WM_USER + 0x120;

    // the job's state: 1 running, 3 paused, 0 stopped
    internal static volatile uint g_dwJobRunningStatus;
    /// <summary>
    /// Both are allocated in AppInitInstance (80 and 496 bytes) before any restore thread starts
    /// reading them.
    /// </summary>
    internal static unsafe ST_RESTORE_JOB_NAME* g_pST_RESTORE_JOB_NAME;
    internal static unsafe ST_IMAP_RESTORE_JOB* g_pST_IMAP_RESTORE_JOB;

    internal static unsafe CBelviTorApp* theApp;
    private static string s_jobFile;

    internal static unsafe int Main(string[] args)
    {
        // With no argument the file name stays empty, and AppInitInstance then reports the job as
        // unreadable without opening anything.
        s_jobFile = args.Length > 0 ? args[0] : "";
        theApp = (CBelviTorApp*)@new((uint)sizeof(CBelviTorApp));
        CWinAppConstruct(theApp, ClassVtable(CWinAppVtable(), RuntimeClass("CBelviTorApp", (uint)sizeof(CBelviTorApp), 0, 0),
            (VtInitInstance, (nint)(delegate*<CBelviTorApp*, int>)&AppInitInstance),
            (VtExitInstance, (nint)(delegate*<CBelviTorApp*, int>)&AppExitInstance),
            (VtGetMessageMap, (nint)(delegate*<CBelviTorApp*, AFX_MSGMAP*>)&GetAppMessageMap),
            (VtDestructor, (nint)(delegate*<CBelviTorApp*, void>)&DestructApp)));
        // AfxWinMain calls AppInitInstance, which runs the whole job before it returns.
        int result = AfxWinMain(theApp);
        DestructApp(theApp);
        theApp = null;
        return result;
    }

    // The job runs while the main dialog is open; FALSE then ends the application.
    internal static unsafe int AppInitInstance(CBelviTorApp* app)
    {
        g_pST_RESTORE_JOB_NAME = (ST_RESTORE_JOB_NAME*)@new(80u);
        // The name is the file name without folder or extension: "jobs\Daily.job" gives "Daily".
        CString.Set((CString*)g_pST_RESTORE_JOB_NAME, Path.GetFileNameWithoutExtension(s_jobFile));
        CString.Set((CString*)((nint)g_pST_RESTORE_JOB_NAME + 4), s_jobFile);
        g_pST_IMAP_RESTORE_JOB = (ST_IMAP_RESTORE_JOB*)@new(496u);
        // The length test comes first, so an empty name never reaches SerializeFile.
        if (s_jobFile.Length > 0 && SerializeFile(s_jobFile, CArchive.load, g_pST_IMAP_RESTORE_JOB, &RestoreJobLoad))
        {
            // This is set before the dialog exists, so the restore threads it starts see a running
            // job.
            g_dwJobRunningStatus = 1u;
            CBelviTorDlg* dialog = (CBelviTorDlg*)@new((uint)sizeof(CBelviTorDlg));
            CDialogConstruct(dialog, IDD_BELVITOR_DIALOG, null, ClassVtable(CDialogVtable(), RuntimeClass("CBelviTorDlg", (uint)sizeof(CBelviTorDlg), 0, (nint)(delegate*<CRuntimeClass*>)&CDialogGetThisClass),
                (VtDoDataExchange, (nint)(delegate*<CBelviTorDlg*, CDataExchange*, void>)&MainDialogDoDataExchange),
                (VtGetMessageMap, (nint)(delegate*<CBelviTorDlg*, AFX_MSGMAP*>)&GetMainDialogMessageMap),
                (VtOnInitDialog, (nint)(delegate*<CBelviTorDlg*, int>)&MainDialogOnInitDialog),
                (VtDestructor, (nint)(delegate*<CBelviTorDlg*, void>)&DestructMainDialog)));
            // This must be set before DoModal, because RestoreImapMailboxesRelease finds the
            // window for 1312 through AfxGetApp()->m_pMainWnd.
            app->m_base.m_pMainWnd = (int)dialog;
            // DoModal returns only once OnRestoreThreadEnded ends the dialog, that is after the
            // whole job.
            DoModal(dialog);
            DestructMainDialog(dialog);
            delete(dialog, (uint)sizeof(CBelviTorDlg));
        }
        else
        {
            AfxMessageBox($"the restore job \"{s_jobFile}\" cannot be read");
        }
        // This runs on both paths, after a failed load as well.
        ReleaseAllResource(app);
        return 0;
    }

    // The restore job file JalmeTra.exe writes: server, user, password, the job's ints (port, SSL,
    // timeout, filter type, the account rights, the settings check, the index levels, EML, log size and
    // level, delete source), the filter (flags, date ranges, folder names), then the sources.
    private static readonly int[] RestoreJobIntFields = { 12, 16, 28, 32, 36, 40, 4, 368, 372, 376, 380, 412, 420, 424, 428 };

    internal static unsafe void RestoreJobLoad(ST_IMAP_RESTORE_JOB* job, CArchive* ar)
    {
        LoadString(ar, &job->strIPAddress);
        LoadString(ar, &job->strID);
        LoadString(ar, &job->strPassword);
        // The offsets follow the file's order, not the struct's: offset 4 is read after 40, and
        // all 15 ints come after the three strings.
        foreach (int offset in RestoreJobIntFields)
        {
            LoadInt(ar, (int*)((nint)job + offset));
        }
        ST_IMAP_RESTORE_FILTER* filter = &job->stFilter;
        LoadInt(ar, &filter->bMultiTo);
        // The bool flags are read through Serialize and the int flags through LoadInt.
        Serialize(ar, &filter->bMultiDateInclude);
        // The list is allocated only here, so it stays zero when the load stops earlier;
        // RestoreJobDestruct checks for that.
        filter->nListStrTo = @new((uint)sizeof(CList));
        SerializeStringList(ar, filter->nListStrTo);
        LoadInt(ar, &filter->bFolderName);
        Serialize(ar, &filter->bFolderNameInclude);
        SerializeStringList(ar, &filter->listFolderName);
        // A count of zero leaves the source list empty, and RestoreTypeOf then picks MBOX.
        for (uint count = ReadCount(ar); count > 0; count--)
        {
            // ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME: five texts, four ints, two sizes, two dates
            int* source = (int*)@new(72u);
            // Each source joins the list before its fields are read, so a partly read source is
            // still freed by RestoreJobDestruct.
            ListAddTail(&job->listSource, (int)source);
            for (int i = 0; i < 5; i++)
            {
                LoadString(ar, (CString*)(source + i));
            }
            for (int i = 5; i < 9; i++)
            {
                LoadInt(ar, source + i);
            }
            // Int slot 9 (bytes 36 to 39) is not read; the four longs fill bytes 40, 48, 56 and 64
            // and end at the 72 allocated.
            for (int i = 10; i < 18; i += 2)
            {
                LoadLong(ar, (long*)(source + i));
            }
        }
    }

    // ~ST_RESTORE_JOB_NAME
    internal static unsafe void RestoreJobNameDestruct(ST_RESTORE_JOB_NAME* jobName)
    {
        CString.Release((CString*)jobName);
        CString.Release((CString*)((nint)jobName + 4));
    }

    // ~ST_IMAP_RESTORE_JOB: its sources and the filter's lists
    internal static unsafe void RestoreJobDestruct(ST_IMAP_RESTORE_JOB* job)
    {
        // The sources are reached through the nodes, so they must be freed before
        // RemoveAllListNodes removes those nodes.
        for (CList.CNode* node = job->listSource.m_pNodeHead; node != null; node = node->pNext)
        {
            delete((void*)node->data, 72u);
        }
        RemoveAllListNodes(&job->listSource);
        // This is zero when the load stopped before allocating the date-range list.
        if (job->stFilter.nListStrTo.value != 0)
        {
            RemoveAllListNodes(job->stFilter.nListStrTo);
            delete(job->stFilter.nListStrTo, (uint)sizeof(CList));
        }
        RemoveAllListNodes(&job->stFilter.listFolderName);
    }

    private static unsafe AFX_MSGMAP* s_appMap, s_mainDialogMap;

    /// <summary>
    /// The map is built on the first call and cached for every later one.
    /// </summary>
    internal static unsafe AFX_MSGMAP* AppGetThisMessageMap() => s_appMap != null ? s_appMap : s_appMap = MessageMap(null);

    /// <summary>
    /// Here 1312 comes from RestoreImapMailboxesRelease, once the whole job has ended.
    /// </summary>
    internal static unsafe AFX_MSGMAP* MainDialogGetThisMessageMap() => s_mainDialogMap != null ? s_mainDialogMap : s_mainDialogMap = MessageMap(CDialogGetThisMessageMap(),
        ON_WM_COPYDATA<CBelviTorDlg>(&MainDialogOnCopyData),
        ON_WM_WINDOWPOSCHANGING<CBelviTorDlg>(&MainDialogOnWindowPosChanging),
        ON_WM_QUERYDRAGICON<CBelviTorDlg>(&GetMainDialogIcon),
        ON_MESSAGE<CWnd>(WM_RESTORE_THREAD_END, &OnRestoreThreadEnded));

    // 1312: the restore thread behind this dialog has ended
    internal static unsafe int OnRestoreThreadEnded(CWnd* dialog, uint wParam, int lParam)
    {
        // The main dialog and the all-mailboxes dialog share this handler; for the main dialog it
        // lets DoModal return.
        EndDialog(dialog, IDOK);
        return 0;
    }

    // 2048: the job's pause and stop
    internal static unsafe void PauseRestoreJob(CBelviTorDlg* dialog) => g_dwJobRunningStatus = 3u;

    internal static unsafe void StopRestoreJob(CBelviTorDlg* dialog) => g_dwJobRunningStatus = 0u;

    internal static unsafe int MainDialogOnInitDialog(CBelviTorDlg* dialog)
    {
        CDialogOnInitDialog(dialog);
        // The thread starts suspended so that its dialog exists before its InitInstance runs.
        CWinThread* thread = AfxBeginThread(RestoreImapMailboxesClass(), 0, 0u, CREATE_SUSPENDED);
        RestoreImapMailboxesCreateDialog((CThreadRestoreImapMailboxes*)thread);
        ResumeThread(thread);
        return 1;
    }

    // ---- the two UI thread classes ----

    private static unsafe CRuntimeClass* s_allMailboxesThreadClass, s_singleMailboxThreadClass;

    /// <summary>
    /// The sizes 72 and 92 match CThreadRestoreImapMailboxes and
    /// CThreadRestoreSingleImapUserMailbox.
    /// </summary>
    internal static unsafe CRuntimeClass* RestoreImapMailboxesClass() => s_allMailboxesThreadClass != null ? s_allMailboxesThreadClass :
        s_allMailboxesThreadClass = RuntimeClass("CThreadRestoreImapMailboxes", 72u, (nint)(delegate*<CObject*>)&CreateRestoreImapMailboxesThread, (nint)(delegate*<CRuntimeClass*>)&GetRestoreImapMailboxesBaseClass);

    internal static unsafe CRuntimeClass* SingleImapUserMailboxClass() => s_singleMailboxThreadClass != null ? s_singleMailboxThreadClass :
        s_singleMailboxThreadClass = RuntimeClass("CThreadRestoreSingleImapUserMailbox", 92u, (nint)(delegate*<CObject*>)&CreateSingleImapUserMailboxThread, (nint)(delegate*<CRuntimeClass*>)&GetSingleImapUserMailboxBaseClass);

    internal static unsafe CObject* CreateRestoreImapMailboxesThread()
    {
        // 72 bytes is the size that RestoreImapMailboxesClass registers.
        CObject* thread = (CObject*)@new(72u);
        SetVtable(thread, ClassVtable(null, RestoreImapMailboxesClass(),
            (VtInitInstance, (nint)(delegate*<CThreadRestoreImapMailboxes*, int>)&RestoreImapMailboxesInitInstance),
            (VtExitInstance, (nint)(delegate*<CThreadRestoreImapMailboxes*, int>)&RestoreImapMailboxesExitInstance)));
        return thread;
    }

    internal static unsafe CThreadRestoreSingleImapUserMailbox* SingleImapUserMailboxConstruct(CThreadRestoreSingleImapUserMailbox* thread)
    {
        SetVtable(thread, ClassVtable(null, SingleImapUserMailboxClass(),
            (VtInitInstance, (nint)(delegate*<CThreadRestoreSingleImapUserMailbox*, int>)&SingleImapUserMailboxInitInstance),
            (VtExitInstance, (nint)(delegate*<CThreadRestoreSingleImapUserMailbox*, int>)&SingleImapUserMailboxExitInstance)));
        return thread;
    }

    // ExitInstance: the dialog goes, and the main dialog learns that the job has ended.
    internal static unsafe void RestoreImapMailboxesRelease(CThreadRestoreImapMailboxes* thread)
    {
        // +68 holds the CDlgThreadRestoreAllMailboxes created for this thread.
        CDialog* dialog = (CDialog*)*(int*)((nint)thread + 68);
        CDialogDestruct(dialog);
        delete(dialog);
        // This is posted after the dialog is gone; the main dialog then ends and the job is over.
        PostMessageW(((CWnd*)((CWinApp*)AfxGetApp())->m_pMainWnd)->m_hWnd, WM_RESTORE_THREAD_END, 0u, 0);
    }

    // ExitInstance: the restore dialog of the thread's type goes.
    internal static unsafe void SingleImapUserMailboxRelease(CThreadRestoreSingleImapUserMailbox* thread)
    {
        int type = *(int*)((nint)thread + 68);
        // Types 0 (PST) and 1 (OST) share the slot at +72; 2 (OLM) uses +88, 3 (MBOX) +84, 4 (MSG)
        // +76, and anything above 4 (EML) +80.
        int* slot = (int*)((nint)thread + (type <= 1 ? 72 : type == 2 ? 88 : type == 3 ? 84 : type == 4 ? 76 : 80));
        // An empty slot is skipped, and the slot is cleared so a second call frees nothing.
        if (*slot != 0)
        {
            CDialogDestruct((CDialog*)*slot);
            delete((void*)*slot);
            *slot = 0;
        }
    }

    // ---- CDlgThreadRestoreAllMailboxes ----

    private static unsafe nint* s_allMailboxesDialogVtable;
    private static unsafe AFX_MSGMAP* s_allMailboxesDialogMap;

    internal static unsafe CDlgThreadRestoreAllMailboxes* AllMailboxesDialogConstruct(CDlgThreadRestoreAllMailboxes* dialog, CWnd* pParentWnd)
    {
        // The vtable is built on the first construction and shared by every later one.
        if (s_allMailboxesDialogVtable == null)
        {
            s_allMailboxesDialogVtable = ClassVtable(CDialogVtable(), RuntimeClass("CDlgThreadRestoreAllMailboxes", 200u, 0, (nint)(delegate*<CRuntimeClass*>)&CDialogGetThisClass),
                (VtGetMessageMap, (nint)(delegate*<CDlgThreadRestoreAllMailboxes*, AFX_MSGMAP*>)&AllMailboxesDialogGetMessageMap),
                (VtOnInitDialog, (nint)(delegate*<CDlgThreadRestoreAllMailboxes*, int>)&AllMailboxesDialogOnInitDialog));
        }
        CDialogConstruct(dialog, IDD_RESTORE_ALL_MAILBOXES, pParentWnd, s_allMailboxesDialogVtable);
        // CreateDialog makes the dialog modeless, so the creating UI thread keeps running.
        CreateDialog(dialog, 0);
        return dialog;
    }

    internal static unsafe AFX_MSGMAP* AllMailboxesDialogGetMessageMap(CDlgThreadRestoreAllMailboxes* dialog) => s_allMailboxesDialogMap != null ? s_allMailboxesDialogMap :
        s_allMailboxesDialogMap = MessageMap(CDialogGetThisMessageMap(), ON_MESSAGE<CWnd>(WM_RESTORE_THREAD_END, &OnRestoreThreadEnded));

    // The single-mailbox thread for the job's source type; 1312 comes when it has ended.
    internal static unsafe int AllMailboxesDialogOnInitDialog(CDlgThreadRestoreAllMailboxes* dialog)
    {
        // The thread starts suspended so that its restore dialog for the source type is made
        // before it runs.
        CWinThread* thread = AfxBeginThread(SingleImapUserMailboxClass(), 0, 0u, CREATE_SUSPENDED);
        SingleImapUserMailboxCreateRestoreDialog((CThreadRestoreSingleImapUserMailbox*)thread, RestoreTypeOf(g_pST_IMAP_RESTORE_JOB));
        *(int*)((nint)dialog + 196) = thread->m_hThread;
        // The handle was copied to +196 while the thread was still suspended and could not yet
        // end.
        ResumeThread(thread);
        // A worker thread does the waiting, so this dialog's UI thread stays free for messages.
        AfxBeginThread(&WaitForSingleMailboxThread, dialog);
        return 1;
    }

    private static unsafe uint WaitForSingleMailboxThread(void* dialog)
    {
        // The wait has no timeout, so 1312 reaches this dialog only once the thread has ended.
        WaitForSingleObject(*(int*)((nint)dialog + 196), INFINITE);
        PostMessageW(((CWnd*)dialog)->m_hWnd, WM_RESTORE_THREAD_END, 0u, 0);
        return 0u;
    }

    // The restore type of the job's first source (0 PST, 1 OST, 2 OLM, 3 MBOX, 4 MSG, 5 EML): its
    // extension, or that of the first file of a folder; MBOX where no other is known.
    internal static unsafe int RestoreTypeOf(ST_IMAP_RESTORE_JOB* job)
    {
        CList.CNode* node = job->listSource.m_pNodeHead;
        // With no source the path is empty; it is no folder and has no extension, so the type is
        // MBOX.
        string path = node == null ? "" : CString.Get((CString*)(node->data + 4));
        if (Directory.Exists(path))
        {
            // Only files directly in the folder count, and the first by name is taken; an empty
            // folder gives "" and so MBOX.
            path = Directory.GetFiles(path).OrderBy(file => file).FirstOrDefault() ?? "";
        }
        // Case does not matter: "Inbox.PST" gives ".pst", index 0. An unlisted extension gives -1.
        int type = Array.IndexOf(new[] { ".pst", ".ost", ".olm", ".mbox", ".msg", ".eml" }, Path.GetExtension(path).ToLowerInvariant());
        return type < 0 ? 3 : type;
    }
}
