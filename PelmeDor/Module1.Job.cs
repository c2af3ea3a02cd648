// The pages' own functions (filter, backup directory, scheduler, settings, item options), their
// message maps, the list housekeeping, and the migration job file (written with CArchive).
using System;
using System.IO;

internal static unsafe partial class Module1
{
    internal const int IDC_SCHEDULER_OFF = 1109, IDC_SCHEDULER_ON = 1110;

    /// <summary>
    /// Fills a combo and selects its first entry, so a page never opens with nothing chosen and
    /// CB_GETCURSEL reads 0 until the user picks.
    /// </summary>
    private static void SetItems(int hDlg, int id, params string[] items)
    {
        Wnd combo = GetControl(hDlg, id);
        combo.Items.AddRange(items);
        combo.Selection = 0;
    }

    /// <summary>
    /// Gives "" rather than null when no window is found for the control, so callers can test
    /// Length directly.
    /// </summary>
    private static string TextOf<T>(in T control) where T : unmanaged => FindWnd(HandleOf(in control))?.Text ?? "";

    // ---- filter: e-mail addresses (grid) and date ranges (list 1017), each with include/exclude ----

    internal static int FilterPageOnInitDialog(CDlgJobFilter* d)
    {
        GetControl(*(int*)((nint)d + 32), IDC_EMAIL_FILTER, null, "button");
        GetControl(*(int*)((nint)d + 32), IDC_DATE_FILTER, null, "button");
        SimpleDialog_OnInitDialog((CDravilixSimpleDialog*)d);
        CreateWindowFor(&d->m_cListFrom, "CBCGPGridCtrl", "", *(int*)((nint)d + 32), IDC_EMAIL_LIST, true);
        // Include must stay at index 0 and Exclude at 1: the save code reads selection 0 as
        // include, and the load code selects 0 for include and 1 for exclude.
        SetItems(*(int*)((nint)d + 32), 1069, "Include", "Exclude");
        SetItems(*(int*)((nint)d + 32), 1070, "Include", "Exclude");
        // Both groups open disabled; only the toggle handlers switch them on.
        EnableJobFilterEmailControls(*d, 0);
        EnableJobFilterDateControls(*d, 0);
        return 1;
    }

    /// <summary>
    /// Built on first call and kept in s_filterMap; every later call returns the same map.
    /// </summary>
    internal static AFX_MSGMAP* GetJobFilterThisMessageMap() => s_filterMap != null ? s_filterMap : s_filterMap = MessageMap(SimpleDialog_GetThisMessageMap(),
        ON_BN_CLICKED<CDlgJobFilter>(IDC_EMAIL_FILTER, (delegate*<CDlgJobFilter*, void>)(delegate*<ref CDlgJobFilter, void>)&ToggleJobFilterEmailAddress),
        ON_BN_CLICKED<CDlgJobFilter>(IDC_DATE_FILTER, (delegate*<CDlgJobFilter*, void>)(delegate*<ref CDlgJobFilter, void>)&ToggleJobFilterDateBased),
        ON_BN_CLICKED<CDlgJobFilter>(1065, &FilterOnAddEmail),
        ON_BN_CLICKED<CDlgJobFilter>(1060, &FilterOnAddDate));

    internal static AFX_MSGMAP* GetEditJobFilterThisMessageMap() => s_editFilterMap != null ? s_editFilterMap : s_editFilterMap = MessageMap(SimpleDialog_GetThisMessageMap(),
        ON_BN_CLICKED<CDlgEditJobFilter>(IDC_EMAIL_FILTER, (delegate*<CDlgEditJobFilter*, void>)(delegate*<ref CDlgEditJobFilter, void>)&ToggleEditJobFilterEmailAddress),
        ON_BN_CLICKED<CDlgEditJobFilter>(IDC_DATE_FILTER, (delegate*<CDlgEditJobFilter*, void>)(delegate*<ref CDlgEditJobFilter, void>)&ToggleEditJobFilterDateBased),
        ON_BN_CLICKED<CDlgJobFilter>(1065, &FilterOnAddEmail),
        ON_BN_CLICKED<CDlgJobFilter>(1060, &FilterOnAddDate));

    // Add: the address typed in 1062 becomes a row of the grid (both filter pages share this layout).
    internal static void FilterOnAddEmail(CDlgJobFilter* d)
    {
        Wnd text = GetControl(*(int*)((nint)d + 32), 1062, null, "edit");
        // Blank or whitespace-only input adds nothing and leaves the box as typed. Otherwise the
        // trimmed text is stored.
        if (text.Text.Trim().Length > 0)
        {
            ListInsertRow(HandleOf(in d->m_cListFrom), text.Text.Trim());
            // The box is cleared only after a row was added.
            text.Text = "";
        }
    }

    // Add: the range From 1063 - To 1064 becomes a row of list 1017, unless it ends before it starts.
    internal static void FilterOnAddDate(CDlgJobFilter* d)
    {
        // Pulls From and To out of the date controls first; without it the check below would test
        // the previous values.
        UpdateData((CWnd*)d, 1);
        // A non-zero status is refused like a reversed range. A single-day range passes, since
        // only a first day after the last is refused.
        if (d->m_dtFrom.m_status != 0 || d->m_dtTo.m_status != 0 || DateIsAfter(&d->m_dtFrom, &d->m_dtTo))
        {
            AfxMessageBox("enter a date range whose first day is not after its last day");
            return;
        }
        // The format keeps only the day, so the time of day in either value is dropped and rows
        // are whole-day ranges.
        ListInsertRow(HandleOf(in d->m_cmbDateCreaterion), DateTime.FromOADate(d->m_dtFrom.m_dt).ToString("yyyy-MM-dd"), DateTime.FromOADate(d->m_dtTo.m_dt).ToString("yyyy-MM-dd"));
    }

    // The filter's e-mail list emptied (the date list is replaced when it is saved).
    internal static void ClearMailFilter(ST_MAIL_FILTER filter) => RemoveAllNodes(ref *(GridItemList*)(CList*)filter.m_pEmailAddressList);

    /// <summary>
    /// These Add variants append to the list. The Set variants below empty it first.
    /// </summary>
    internal static void AddEditJobFilterEmails(in CDlgEditJobFilter d, Ptr32<CList> list) => ListAddWindowItems(list, HandleOf(in d.m_cListFrom));

    internal static void AddJobFilterEmails(in CDlgJobFilter d, Ptr32<CList> list) => ListAddWindowItems(list, HandleOf(in d.m_cListFrom));

    internal static void SetEditJobFilterDates(in CDlgEditJobFilter d, Ptr32<CList> list) => ListSetWindowItems(list, HandleOf(in d.m_cmbDateCreaterion));

    internal static void SetJobFilterDates(in CDlgJobFilter d, Ptr32<CList> list) => ListSetWindowItems(list, HandleOf(in d.m_cmbDateCreaterion));

    /// <summary>
    /// Pointer entry points for the message and page code; the work is in the ref overloads.
    /// </summary>
    internal static bool SaveEditJobFilter(CDlgEditJobFilter* d, ST_IMAP_MIGRATION_JOB* job) => SaveEditJobFilter(ref *d, ref *job);

    internal static bool SaveJobFilter(CDlgJobFilter* d, ST_IMAP_MIGRATION_JOB* job) => SaveJobFilter(ref *d, ref *job);

    // The job's filter into the edit page: toggles, include choices, addresses and ranges.
    internal static bool LoadEditJobFilter(CDlgEditJobFilter* d, ST_IMAP_MIGRATION_JOB* job)
    {
        // Stored as 0/1 because the toggles and enable calls compare with 1.
        d->bEmailAddress = job->chEnableEmailAddress ? 1 : 0;
        d->bDateBased = job->chEnableDateBased ? 1 : 0;
        d->m_bIsMultiple = job->nMultiDateOption;
        SelectEditJobFilterEmailInclude(*d, ref job->chEmailAddressFilterInclude);
        SelectEditJobFilterDateInclude(*d, ref job->chDateBasedInclude);
        FindWnd(HandleOf(in d->m_cListFrom)).Items.AddRange(ListGetStrings(job->m_objMailFilter.m_pEmailAddressList));
        FindWnd(HandleOf(in d->m_cmbDateCreaterion)).Items.AddRange(ListGetStrings(job->m_arrDateList));
        // Enabled state follows the loaded toggles. The check boxes are then set to match, so the
        // next click flips a state the user can see.
        EnableEditJobFilterEmailControls(*d, d->bEmailAddress);
        EnableEditJobFilterDateControls(*d, d->bDateBased);
        SendMessageW(GetDlgItem(*d, IDC_EMAIL_FILTER).m_hWnd, BM_SETCHECK, (uint)d->bEmailAddress, 0);
        SendMessageW(GetDlgItem(*d, IDC_DATE_FILTER).m_hWnd, BM_SETCHECK, (uint)d->bDateBased, 0);
        return true;
    }

    // ---- backup directory: option 0 keeps the job's data in the directory typed in 1083 ----

    internal static int DirectoryPageOnInitDialog(CDlgJobAddBackupDirectory* d)
    {
        GetControl(*(int*)((nint)d + 32), 1121, null, "button");
        return SimpleDialog_OnInitDialog((CDravilixSimpleDialog*)d);
    }

    /// <summary>
    /// Only option 0 needs the typed directory to exist, and an empty path is refused there. Any
    /// other option passes without looking at the text.
    /// </summary>
    internal static bool CheckJobAddBackupDirectory(CDlgJobAddBackupDirectory* d)
    {
        UpdateData((CWnd*)d, 1);
        string path = TextOf(in d->m_editBackupDirectory);
        if (d->m_nDirectoryOption == 0 && (path.Length == 0 || !Directory.Exists(path)))
        {
            AfxMessageBox($"the backup directory \"{path}\" does not exist");
            return false;
        }
        return true;
    }

    internal static bool SaveJobAddBackupDirectory(CDlgJobAddBackupDirectory* d, ST_IMAP_MIGRATION_JOB* job)
    {
        // No UpdateData here, so m_nDirectoryOption is whatever the last exchange left.
        // CheckJobAddBackupDirectory runs that exchange.
        job->m_nDirectoryOption = d->m_nDirectoryOption;
        CString.Set(&job->m_strBackupDirectory, TextOf(in d->m_editBackupDirectory));
        return true;
    }

    internal static bool SaveEditBackupDirectory(CDlgEditBackupDirectory* d, ST_IMAP_MIGRATION_JOB* job)
    {
        // The edit page's option and edit control are reached by offset. LoadEditBackupDirectory
        // uses the same two places, so both must change together.
        job->m_nDirectoryOption = *(int*)((nint)d + 15528);
        CString.Set(&job->m_strBackupDirectory, FindWnd(*(int*)((nint)d + 12664 + 32)).Text);
        return true;
    }

    internal static bool LoadEditBackupDirectory(CDlgEditBackupDirectory* d, ST_IMAP_MIGRATION_JOB* job)
    {
        *(int*)((nint)d + 15528) = job->m_nDirectoryOption;
        FindWnd(*(int*)((nint)d + 12664 + 32)).Text = CString.Get(&job->m_strBackupDirectory);
        return true;
    }

    // ---- scheduler: off (1109) runs after the job chosen in 1060, on (1110) by the file-based schedule 1111 ----

    internal static int SchedulerPageOnInitDialog(CDlgJobScheduler* d)
    {
        // Creates the option buttons before UpdateJobSchedulerOption enables or disables controls
        // by the current option.
        SchedulerOptionsOnInitDialog((CDravilixSimpleDialog*)d);
        UpdateJobSchedulerOption(*d);
        return 1;
    }

    // both scheduler pages, create and edit: their two option buttons
    internal static int SchedulerOptionsOnInitDialog(CDravilixSimpleDialog* d)
    {
        GetControl(*(int*)((nint)d + 32), IDC_SCHEDULER_OFF, null, "button");
        GetControl(*(int*)((nint)d + 32), IDC_SCHEDULER_ON, null, "button");
        return SimpleDialog_OnInitDialog(d);
    }

    internal static AFX_MSGMAP* GetJobSchedulerThisMessageMap() => s_schedulerMap != null ? s_schedulerMap : s_schedulerMap = MessageMap(SimpleDialog_GetThisMessageMap(),
        ON_BN_CLICKED<CDlgJobScheduler>(IDC_SCHEDULER_OFF, (delegate*<CDlgJobScheduler*, void>)(delegate*<ref CDlgJobScheduler, void>)&OnJobSchedulerOptionOff),
        ON_BN_CLICKED<CDlgJobScheduler>(IDC_SCHEDULER_ON, (delegate*<CDlgJobScheduler*, void>)(delegate*<ref CDlgJobScheduler, void>)&OnJobSchedulerOptionOn));

    internal static AFX_MSGMAP* GetEditJobSchedulerThisMessageMap() => s_editSchedulerMap != null ? s_editSchedulerMap : s_editSchedulerMap = MessageMap(SimpleDialog_GetThisMessageMap(),
        ON_BN_CLICKED<CDlgEditJobScheduler>(IDC_SCHEDULER_OFF, (delegate*<CDlgEditJobScheduler*, void>)(delegate*<ref CDlgEditJobScheduler, void>)&OnEditJobSchedulerOptionOff),
        ON_BN_CLICKED<CDlgEditJobScheduler>(IDC_SCHEDULER_ON, (delegate*<CDlgEditJobScheduler*, void>)(delegate*<ref CDlgEditJobScheduler, void>)&OnEditJobSchedulerOptionOn));

    // Choosing the schedule opens the hidden CDlgOpenScheduler, which hands the scheduler settings and theme
    // to the Dravilix scheduler program and ends on the finished message it posts when that has answered.
    internal static void OpenEditJobScheduler(in CDlgEditJobScheduler d) => OpenScheduler((CWnd*)Address(in d));

    internal static void OpenJobScheduler(in CDlgJobScheduler d) => OpenScheduler((CWnd*)Address(in d));

    private static CRuntimeClass* s_openSchedulerClass;

    /// <summary>
    /// This function owns the dialog: it is allocated here, runs modally, and is freed once DoModal
    /// returns. The class record is made once into s_openSchedulerClass.
    /// </summary>
    private static void OpenScheduler(CWnd* owner)
    {
        CDlgOpenScheduler* dialog = (CDlgOpenScheduler*)@new((uint)sizeof(CDlgOpenScheduler));
        CDialogConstruct(dialog, IDD_OPEN_SCHEDULER, owner, ClassVtable(CDialogVtable(), ClassRecord(ref s_openSchedulerClass, "CDlgOpenScheduler", (uint)sizeof(CDlgOpenScheduler), &CDialogGetThisClass),
            DDX<CDlgOpenScheduler>(&OpenSchedulerDataExchange), Map<CDlgOpenScheduler>(&GetOpenSchedulerMessageMap), Init<CDlgOpenScheduler>(&OpenSchedulerOnInitDialog)));
        DoModal(dialog);
        delete(dialog, (uint)sizeof(CDlgOpenScheduler));
    }

    internal static int OpenSchedulerOnInitDialog(CDlgOpenScheduler* dialog)
    {
        ST_OPEN_SCHDULAR settings = default;
        ST_OPEN_SCHDULAR_GUI_THEME theme = default;
        // Settings and theme start zeroed and are released after the call whatever it answers.
        int answer = SchedulerProgram.Open(&settings, &theme);
        ReleaseOpenSchedulerSettings(settings);
        ReleaseOpenSchedulerTheme(theme);
        // Posted rather than acted on here, so the dialog ends from its own modal loop after init
        // has returned. The answer travels in wParam.
        PostMessageW(*(int*)((nint)dialog + 32), WM_OPEN_SCHEDULER_FINISHED, (uint)answer, 0);
        return 1;
    }

    internal static bool SaveJobScheduler(CDlgJobScheduler* d, ST_IMAP_MIGRATION_JOB* job)
    {
        job->m_nSchedulerOption = d->m_nOptionUser;
        // Stores the combo index; with nothing chosen CB_GETCURSEL returns -1, which is stored as
        // is.
        job->m_nSchedulerJob = SendMessageW(HandleOf(in d->m_cmbJobList), CB_GETCURSEL, 0u, 0);
        return true;
    }

    internal static bool SaveEditJobScheduler(CDlgEditJobScheduler* d, ST_IMAP_MIGRATION_JOB* job)
    {
        // The edit page saves only the option; the job picked at creation stays.
        job->m_nSchedulerOption = d->m_nOptionFilebased;
        return true;
    }

    internal static bool LoadEditJobScheduler(CDlgEditJobScheduler* d, ST_IMAP_MIGRATION_JOB* job)
    {
        d->m_nOptionFilebased = job->m_nSchedulerOption;
        UpdateEditJobSchedulerOption(*d);
        return true;
    }

    // ---- settings: the header mappings (columns 1-4), TO-file creation, log level, interval and timeout ----

    internal static int SettingsPageOnInitDialog(CDlgJobSettings* d)
    {
        SimpleDialog_OnInitDialog((CDravilixSimpleDialog*)d);
        // The four header combos offer 1-4; the save code stores index + 1, so picking "3" (index
        // 2) saves 3.
        foreach (int id in new[] { 1072, 1073, 1076, 1077 })
        {
            SetItems(*(int*)((nint)d + 32), id, "1", "2", "3", "4");
        }
        // "Yes" must stay at index 1: the save code turns only selection 1 into TO-file creation.
        SetItems(*(int*)((nint)d + 32), 1078, "No", "Yes");
        return 1;
    }

    internal static void EnableJobSettingsLog(CDlgJobSettings* d, int bIsEnable, int bIsGUIUpdate) => EnableJobSettingsLog(ref *d, bIsEnable, bIsGUIUpdate);

    /// <summary>
    /// The edit settings dialog is handled as a CDlgJobSettings, so the fields these touch must sit
    /// at the same places in both.
    /// </summary>
    internal static void EnableEditJobSettingsLog(CDlgDravilixImapJobEditSetting* d, int bIsEnable, int bIsGUIUpdate) => EnableJobSettingsLog(ref *(CDlgJobSettings*)d, bIsEnable, bIsGUIUpdate);

    internal static bool SaveJobSettings(CDlgJobSettings* d, ST_IMAP_MIGRATION_JOB* job) => SaveJobSettings(ref *d, ref *job);

    // ---- item options ----

    internal static int ItemsOptionPageOnInitDialog(CDlgJobItemsOption* d)
    {
        foreach (int id in new[] { 1135, 1139, 1140, 1060 })
        {
            GetControl(*(int*)((nint)d + 32), id, null, "button");
        }
        SimpleDialog_OnInitDialog((CDravilixSimpleDialog*)d);
        // Runs after the base init so the option buttons exist when their enabled state is set
        // from bOption.
        UpdateJobItemsOptionControls(ref *d);
        return 1;
    }

    internal static AFX_MSGMAP* GetJobItemsOptionThisMessageMap() => s_itemsMap != null ? s_itemsMap : s_itemsMap = MessageMap(SimpleDialog_GetThisMessageMap(),
        ON_BN_CLICKED<CDlgJobItemsOption>(1060, (delegate*<CDlgJobItemsOption*, void>)(delegate*<ref CDlgJobItemsOption, void>)&ToggleJobItemsOption),
        ON_BN_CLICKED<CDlgJobItemsOption>(1138, (delegate*<CDlgJobItemsOption*, void>)(delegate*<ref CDlgJobItemsOption, void>)&OnFileOptionFirst),
        ON_BN_CLICKED<CDlgJobItemsOption>(1139, (delegate*<CDlgJobItemsOption*, void>)(delegate*<ref CDlgJobItemsOption, void>)&OnFileOptionSecond),
        ON_BN_CLICKED<CDlgJobItemsOption>(1140, (delegate*<CDlgJobItemsOption*, void>)(delegate*<ref CDlgJobItemsOption, void>)&OnFileOptionThird));

    internal static bool SaveJobItemsOption(CDlgJobItemsOption* d, ST_IMAP_MIGRATION_JOB* job) => SaveJobItemsOption(ref *d, ref *job);

    internal static bool LoadJobItemsOption(CDlgJobItemsOption* d, ST_IMAP_MIGRATION_JOB* job) => LoadJobItemsOption(ref *d, in *job);

    // ---- the message maps with no handler the code names ----

    private static AFX_MSGMAP* SimpleMap() => s_emptyMap != null ? s_emptyMap : s_emptyMap = MessageMap(SimpleDialog_GetThisMessageMap());

    internal static AFX_MSGMAP* GetJobAddBackupDirectoryThisMessageMap() => SimpleMap();
    internal static AFX_MSGMAP* GetAddBackupDirThisMessageMap() => SimpleMap();
    internal static AFX_MSGMAP* GetEditBackupDirectoryThisMessageMap() => SimpleMap();
    internal static AFX_MSGMAP* Office365MultipleMailboxes_GetThisMessageMap() => SimpleMap();
    internal static AFX_MSGMAP* ExchangeSingleMailBox_GetThisMessageMap() => SimpleMap();
    internal static AFX_MSGMAP* Office365SingleMailBox_GetThisMessageMap() => SimpleMap();
    /// <summary>
    /// This one uses the plain dialog map, not the simple-dialog map.
    /// </summary>
    internal static AFX_MSGMAP* PropertyWindowLeft_GetThisMessageMap() => CDialogGetThisMessageMap();

    internal static AFX_MSGMAP* GetOpenSchedulerThisMessageMap() => s_openSchedulerMap != null ? s_openSchedulerMap : s_openSchedulerMap = MessageMap(CDialogGetThisMessageMap(),
        ON_MESSAGE<CDlgOpenScheduler>(WM_OPEN_SCHEDULER_FINISHED, (delegate*<CDlgOpenScheduler*, uint, int, int>)(delegate*<ref CDlgOpenScheduler, uint, int, int>)&OnOpenSchedulerFinished),
        ON_WM_WINDOWPOSCHANGING<CDlgOpenScheduler>((delegate*<CDlgOpenScheduler*, tagWINDOWPOS*, void>)(delegate*<ref CDlgOpenScheduler, tagWINDOWPOS*, void>)&OnOpenSchedulerWindowPosChanging));

    private static AFX_MSGMAP* s_openSchedulerMap;

    // ---- the check-box grid has no screen to refresh ----

    internal static void auf(CCheckBoxBCGPGridCtrl* grid)
    {
    }

    internal static void auh(CCheckBoxBCGPGridCtrl* grid)
    {
    }

    // ~ST_JOB_NAME, ~ST_BACKUP_DIRECTORY_NAME: their texts
    internal static void ReleaseJobName(ST_JOB_NAME* job) => ReleaseStrings(job, 7);

    /// <summary>
    /// Five strings, the first 20 bytes of the record.
    /// </summary>
    internal static void ReleaseBackupDirectoryName(ST_BACKUP_DIRECTORY_NAME* directory) => ReleaseStrings(directory, 5);

    private static void ReleaseStrings(void* record, int count)
    {
        for (int i = 0; i < count; i++)
        {
            CString.Release((CString*)((nint)record + 4 * i));
        }
    }

    // ---- lists of texts ----

    private static void ListAddWindowItems(CList* list, int hWnd)
    {
        foreach (string item in FindWnd(hWnd).Items)
        {
            ListAddString(list, item);
        }
    }

    /// <summary>
    /// Replace means empty, then append, so repeated saves never duplicate rows.
    /// </summary>
    private static void ListSetWindowItems(CList* list, int hWnd)
    {
        RemoveAllNodes(ref *(GridItemList*)list);
        ListAddWindowItems(list, hWnd);
    }

    private static void ListRemoveAll(CList* list) => RemoveAllNodes(ref *(GridItemList*)list);

    // ---- the migration job and its file ----

    internal static ST_IMAP_MIGRATION_JOB* MigrationJobConstruct(ST_IMAP_MIGRATION_JOB* job)
    {
        // Only the three lists are allocated here. The serializer dereferences all of them, so a
        // job must pass through this before it is saved or loaded.
        job->m_objMailFilter.m_pEmailAddressList = @new((uint)sizeof(CList));
        job->m_arrDateList = @new((uint)sizeof(CList));
        job->m_pMailboxList = @new((uint)sizeof(CList));
        return job;
    }

    // the job's int fields in the file: credential type, port, folder transfer limit, directory option,
    // multi-date option, item options, scheduler, header mappings, TO-file creation, interval, timeout, log level
    private static readonly int[] MigrationJobIntFields = { 0, 16, 28, 36, 52, 56, 60, 64, 68, 72, 76, 640, 644, 648, 652, 684, 692, 696, 700 };

    internal static void MigrationJobSerialize(ST_IMAP_MIGRATION_JOB* job, CArchive* ar)
    {
        // Strings first, then ints, then flags, then the three lists. One routine serves both
        // directions, which keeps the read order equal to the write order.
        foreach (int offset in new[] { 4, 8, 12, 24, 32 })
        {
            Serialize(ar, (CString*)((nint)job + offset));
        }
        foreach (int offset in MigrationJobIntFields)
        {
            Serialize(ar, (int*)((nint)job + offset));
        }
        foreach (bool* flag in new[] { &job->m_stServerInfo.bOverride, &job->chEnableEmailAddress, &job->chEmailAddressFilterInclude, &job->chEnableDateBased, &job->chDateBasedInclude })
        {
            Serialize(ar, flag);
        }
        SerializeStringList(ar, job->m_objMailFilter.m_pEmailAddressList);
        SerializeStringList(ar, job->m_arrDateList);
        SerializeStringList(ar, job->m_pMailboxList);
    }

    /// <summary>
    /// Store and load share MigrationJobSerialize, so a field added to one direction is added to
    /// both.
    /// </summary>
    internal static void SaveMigrationJob(ST_IMAP_MIGRATION_JOB* job, string path) => SerializeFile(path, CArchive.store, job, &MigrationJobSerialize);

    internal static bool LoadMigrationJob(ST_IMAP_MIGRATION_JOB* job, string path) => SerializeFile(path, CArchive.load, job, &MigrationJobSerialize);
}
