// The restore job wizard CDravilixImapSRSheet: its pages (source PST, PST-to-IMAP mailbox map,
// filter, settings, status), the left picture pane, the server check, and Finish gathering the
// pages into an ST_IMAP_RESTORE_JOB.
using System.IO;

internal partial class Module1
{
    // control ids
    internal const int IDC_PORT = 1052, IDC_CHECK_SERVER = 1034, IDC_STOP_CHECK = 1049, IDC_STATUS_TEXT = 1090, IDC_GRID_DATE_RANGES = 1025,
        IDC_MULTI_TO = 1028, IDC_FOLDER_NAME = 1029, IDC_ADD_DATE_RANGE = 1022, IDC_ADD_FOLDER_NAME = 1027, IDC_DELETE_FOLDER_NAME = 1026;
    /// <summary>
    /// SheetJobFilePath and SheetPages are byte offsets into the sheet. The page table holds
    /// PageCount 32-bit pointers, so page 4 sits at 40264 + 16 = 40280. MailboxPageChecking is an
    /// offset into the mailbox page, not into the sheet.
    /// </summary>
    private const int SheetJobFilePath = 40260, SheetPages = 40264, PageCount = 5, MailboxPageChecking = 1304;

    /// <summary>
    /// Each map is built on first request and then kept for the life of the process.
    /// </summary>
    private static unsafe AFX_MSGMAP* s_sheetMap, s_simpleSheetMap, s_sourcePageMap, s_mailboxPageMap, s_leftWindowMap, s_simpleDialogMap, s_simplePageMap, s_filterPageMap;

    /// <summary>
    /// The index follows the order in which pages are added: 0 source, 1 mailbox map, 2 filter, 3
    /// settings, 4 status. SheetGetRestoreJob and SheetCanClose rely on that order.
    /// </summary>
    private static unsafe void* SheetPage(CDravilixImapSRSheet* sheet, int index) => (void*)*(int*)((nint)sheet + SheetPages + 4 * index);

    /// <summary>
    /// Builds the sheet in storage the caller provides and allocates the five pages.
    /// DestructImapSRSheet frees all of them.
    /// </summary>
    internal static unsafe CDravilixImapSRSheet* ConstructImapSRSheet(CDravilixImapSRSheet* sheet, string jobFilePath)
    {
        CPropertySheetConstruct(sheet, "Dravilix IMAP restore job", ClassVtable(CBCGPPropertySheetVtable(), ClassRecord(ref s_sheetClass, "CDravilixImapSRSheet", (uint)sizeof(CDravilixImapSRSheet), &SheetGetBaseClass),
            (VtGetMessageMap, (nint)(delegate*<CDravilixImapSRSheet*, AFX_MSGMAP*>)&SheetGetMessageMap),
            (VtOnInitDialog, (nint)(delegate*<CDravilixSimplePropertySheet*, int>)&SimplePropertySheetOnInitDialog)));
        // Five 32-byte colour blocks start at 35440, in the order Next, Back, Finish, Cancel,
        // Help, which is how SimplePropertySheetSetButtonColors reads them. The last block ends at
        // 35440 + 5 * 32 = 35600, where the left pane starts.
        for (int i = 0; i < 5; i++)
        {
            ButtonPropertyConstruct((ST_BUTTON_PRPPERTY*)((nint)sheet + 35440 + 32 * i));
        }
        // The left pane is only constructed here. Its window is created in
        // SimplePropertySheetOnInitDialog.
        CDialogConstruct((void*)((nint)sheet + 35600), IDD_PROPERTY_WINDOW_LEFT, null, ClassVtable(CDialogVtable(), ClassRecord(ref s_leftWindowClass, "CDravilixPropertyWindowLeft", (uint)sizeof(CDravilixPropertyWindowLeft), &LeftWindowGetBaseClass),
            (VtDoDataExchange, (nint)(delegate*<CDravilixPropertyWindowLeft*, CDataExchange*, void>)&LeftWindowDoDataExchange),
            (VtGetMessageMap, (nint)(delegate*<CDravilixPropertyWindowLeft*, AFX_MSGMAP*>)&LeftWindowGetMessageMap),
            (VtOnOK, (nint)(delegate*<CDravilixPropertyWindowLeft*, void>)&LeftWindowOnOK),
            (VtOnCancel, (nint)(delegate*<CDravilixPropertyWindowLeft*, void>)&LeftWindowOnCancel)));
        // Read again when the status page activates and when Finish writes the job.
        CString.Set((CString*)((nint)sheet + SheetJobFilePath), jobFilePath);

        void* source = @new((uint)sizeof(CDravilixImapSRSourcePSTPage));
        CPropertyPageConstruct(source, IDD_SOURCE_PST_PAGE, ClassVtable(CBCGPPropertyPageVtable(), ClassRecord(ref s_sourcePageClass, "CDravilixImapSRSourcePSTPage", (uint)sizeof(CDravilixImapSRSourcePSTPage), &SourcePageGetBaseClass),
            (VtDoDataExchange, (nint)(delegate*<CDravilixImapSRSourcePSTPage*, CDataExchange*, void>)&SourcePageDoDataExchange),
            (VtGetMessageMap, (nint)(delegate*<CDravilixImapSRSourcePSTPage*, AFX_MSGMAP*>)&SourcePageGetMessageMap),
            (VtOnKillActive, (nint)(delegate*<CDravilixImapSRSourcePSTPage*, int>)&SourcePageOnKillActive)));
        void* mailbox = @new((uint)sizeof(CDravilixImapSRSourcePSTToImapMailboxMapPage));
        CPropertyPageConstruct(mailbox, IDD_MAILBOX_MAP_PAGE, ClassVtable(CBCGPPropertyPageVtable(), ClassRecord(ref s_mailboxPageClass, "CDravilixImapSRSourcePSTToImapMailboxMapPage", (uint)sizeof(CDravilixImapSRSourcePSTToImapMailboxMapPage), &MailboxMapPageGetBaseClass),
            (VtDoDataExchange, (nint)(delegate*<CDravilixImapSRSourcePSTToImapMailboxMapPage*, CDataExchange*, void>)&MailboxMapPageDoDataExchange),
            (VtGetMessageMap, (nint)(delegate*<CDravilixImapSRSourcePSTToImapMailboxMapPage*, AFX_MSGMAP*>)&MailboxMapPageGetMessageMap),
            (VtOnInitDialog, (nint)(delegate*<CDravilixImapSRSourcePSTToImapMailboxMapPage*, int>)&MailboxMapPageOnInitDialog),
            (VtOnKillActive, (nint)(delegate*<CDravilixImapSRSourcePSTToImapMailboxMapPage*, int>)&MailboxMapPageOnKillActive)));
        void* filter = @new((uint)sizeof(CDravilixImapSRFilterPage));
        CPropertyPageConstruct(filter, IDD_FILTER_PAGE, ClassVtable(CBCGPPropertyPageVtable(), ClassRecord(ref s_filterPageClass, "CDravilixImapSRFilterPage", (uint)sizeof(CDravilixImapSRFilterPage), &FilterPageGetBaseClass),
            (VtDoDataExchange, (nint)(delegate*<CDravilixImapSRFilterPage*, CDataExchange*, void>)&FilterPageDoDataExchange),
            (VtGetMessageMap, (nint)(delegate*<CDravilixImapSRFilterPage*, AFX_MSGMAP*>)&FilterPageGetMessageMap),
            (VtOnInitDialog, (nint)(delegate*<CDravilixImapSRFilterPage*, int>)&FilterPageOnInitDialog),
            (VtOnSetActive, (nint)(delegate*<CDravilixImapSRFilterPage*, int>)&FilterPageOnSetActive),
            (VtOnKillActive, (nint)(delegate*<CDravilixImapSRFilterPage*, int>)&FilterPageOnKillActive)));
        void* settings = @new((uint)sizeof(CDravilixImapSRSettingsPage));
        CPropertyPageConstruct(settings, IDD_SETTINGS_PAGE, ClassVtable(SimplePropertyPageVtable(), ClassRecord(ref s_settingsPageClass, "CDravilixImapSRSettingsPage", (uint)sizeof(CDravilixImapSRSettingsPage), &SettingsPageGetBaseClass),
            (VtDoDataExchange, (nint)(delegate*<CDravilixImapSRSettingsPage*, CDataExchange*, void>)&SettingsPageDoDataExchange),
            (VtOnInitDialog, (nint)(delegate*<CDravilixImapSRSettingsPage*, int>)&SettingsPageOnInitDialog),
            (VtOnOK, (nint)(delegate*<CDravilixImapSRSettingsPage*, void>)&SettingsPageOnOK),
            (VtOnCancel, (nint)(delegate*<CDravilixImapSRSettingsPage*, void>)&SettingsPageOnCancel),
            (VtOnKillActive, (nint)(delegate*<CDravilixImapSRSettingsPage*, int>)&SettingsPageOnKillActive)));
        void* status = @new((uint)sizeof(CDravilixImapSRStatusPage));
        CPropertyPageConstruct(status, IDD_STATUS_PAGE, ClassVtable(CBCGPPropertyPageVtable(), ClassRecord(ref s_statusPageClass, "CDravilixImapSRStatusPage", (uint)sizeof(CDravilixImapSRStatusPage), &StatusPageGetBaseClass),
            (VtDoDataExchange, (nint)(delegate*<CDravilixImapSRStatusPage*, CDataExchange*, void>)&StatusPageDoDataExchange),
            (VtOnSetActive, (nint)(delegate*<CDravilixImapSRStatusPage*, int>)&StatusPageOnSetActive),
            (VtOnKillActive, (nint)(delegate*<CDravilixImapSRStatusPage*, int>)&StatusPageOnKillActive),
            (VtOnWizardFinish, (nint)(delegate*<CDravilixImapSRStatusPage*, int>)&StatusPageOnWizardFinish)));
        // This order must match the sizes array in DestructImapSRSheet and the indices used with
        // SheetPage.
        void*[] pages = { source, mailbox, filter, settings, status };
        for (int i = 0; i < PageCount; i++)
        {
            *(int*)((nint)sheet + SheetPages + 4 * i) = (int)pages[i];
            AddPage(sheet, pages[i]);
        }
        return sheet;
    }

    /// <summary>
    /// Frees each page with its own size, in table order, then the sheet itself.
    /// </summary>
    internal static unsafe void DestructImapSRSheet(CDravilixImapSRSheet* sheet)
    {
        uint[] sizes = { (uint)sizeof(CDravilixImapSRSourcePSTPage), (uint)sizeof(CDravilixImapSRSourcePSTToImapMailboxMapPage), (uint)sizeof(CDravilixImapSRFilterPage), (uint)sizeof(CDravilixImapSRSettingsPage), (uint)sizeof(CDravilixImapSRStatusPage) };
        for (int i = 0; i < PageCount; i++)
        {
            delete(SheetPage(sheet, i), sizes[i]);
        }
        delete(sheet, (uint)sizeof(CDravilixImapSRSheet));
    }

    // CDravilixSimplePropertySheet::OnInitDialog: the buttons' colours, the left picture pane beside the pages
    internal static unsafe int SimplePropertySheetOnInitDialog(CDravilixSimplePropertySheet* sheet)
    {
        // The base init runs first, so the sheet window and its buttons exist before they are
        // coloured and before the pane is parented to the sheet.
        CPropertySheetOnInitDialog(sheet);
        SimplePropertySheetSetButtonColors(sheet);
        // The pane is created as a child of the sheet window, whose handle is read at offset 32.
        CreateDialog((void*)((nint)sheet + 35600), *(int*)((nint)sheet + 32), true);
        // Posted rather than called, so the pane is shown only after this init returns.
        PostMessageW(*(int*)((nint)sheet + 32), WM_SHOW_LEFT_WINDOW, 0u, 0);
        // Returning nonzero lets the system set the default focus.
        return 1;
    }

    // The sheet may close unless a server check runs.
    internal static unsafe bool SheetCanClose(CDravilixImapSRSheet* sheet) => *(int*)((nint)SheetPage(sheet, 1) + MailboxPageChecking) == 0;

    // The status page shows where the restore job will be written.
    internal static unsafe bool StatusPageUpdate(CDravilixImapSRStatusPage* page)
    {
        // The path shown here is the one StatusPageOnSetActive copied from the sheet.
        GetControl(*(int*)((nint)page + 32), IDC_STATUS_TEXT, null, "static").Text = "The restore job will be written to " + CString.Get((CString*)((nint)page + 9536));
        return true;
    }

    // Finish: the job from every page, written to the restore job file.
    internal static unsafe int StatusPageOnWizardFinish(CDravilixImapSRStatusPage* page)
    {
        // The page's parent window is the sheet; the page keeps no pointer to it.
        CDravilixImapSRSheet* sheet = (CDravilixImapSRSheet*)FromHandle((int)GetParent((HWND__*)*(int*)((nint)page + 32)));
        // The job is released right after it is written. Returning 1 lets the wizard close.
        ST_IMAP_RESTORE_JOB* job = (ST_IMAP_RESTORE_JOB*)@new((uint)sizeof(ST_IMAP_RESTORE_JOB));
        SheetGetRestoreJob(sheet, job);
        SaveRestoreJob(job, CString.Get((CString*)((nint)sheet + SheetJobFilePath)));
        RestoreJobRelease(job);
        return 1;
    }

    // The source PST, the server and account, the filter and the settings.
    internal static unsafe void SheetGetRestoreJob(CDravilixImapSRSheet* sheet, ST_IMAP_RESTORE_JOB* job)
    {
        void* sourcePage = SheetPage(sheet, 0);
        ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME* source = (ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME*)@new((uint)sizeof(ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME));
        CString* path = (CString*)((nint)sourcePage + 1312);
        // The first string gets only the file name and offset 4 gets the full path. For
        // C:\mail\box.pst these are box.pst and C:\mail\box.pst.
        CString.Set((CString*)source, Path.GetFileName(CString.Get(path)));
        *(CString*)((nint)source + 4) = *path;
        ListAddTail(&job->listSource, (int)source);
        // These are the checkboxes 1080 and 1081 as the source page last exchanged them.
        job->bUserAccountFullControl = *(int*)((nint)sourcePage + 24496);
        job->bUserAccountReadOnly = *(int*)((nint)sourcePage + 24500);

        CDravilixImapSRSourcePSTToImapMailboxMapPage* mailboxPage = (CDravilixImapSRSourcePSTToImapMailboxMapPage*)SheetPage(sheet, 1);
        ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE info;
        // Parses the port box again, so a port typed after the last check is still taken.
        MailboxMapPageGetServerInfoAndPort(mailboxPage, &info);
        job->strIPAddress = info.strIPAddress;
        job->nProtocol = info.nProtocol;
        job->bSSL = info.bSSL ? 1 : 0;
        job->strID = info.strID;
        job->nConnectionTimeout = info.nConnectionTimeout;
        // The password is taken from the edit window's text, not from a data-exchange member.
        CString.Set(&job->strPassword, FindWnd(*(int*)((nint)mailboxPage + 11568 + 32)).Text);

        CString error;
        FilterPageGetFilter((CDravilixImapSRFilterPage*)SheetPage(sheet, 2), job, &error);
        // SettingsPageGetJobSetting calls UpdateData itself, so its values are current even if the
        // page was never left.
        SettingsPageGetJobSetting((CDravilixImapSRSettingsPage*)SheetPage(sheet, 3), job);
    }

    // ---- source PST to IMAP mailbox map: the server and account, and their check ----

    // The page's port box, and its check buttons with Stop hidden.
    internal static unsafe int MailboxMapPageOnInitDialog(CDravilixImapSRSourcePSTToImapMailboxMapPage* page)
    {
        CDialogOnInitDialog(page);
        GetControl(*(int*)((nint)page + 32), IDC_PORT, null, "edit");
        // Stop starts hidden, with the check and navigation controls enabled.
        MailboxMapPageEnableStopButton(page, false);
        return 1;
    }

    // The port (nProtocol) is typed beside the server.
    private static unsafe void MailboxMapPageGetServerInfoAndPort(CDravilixImapSRSourcePSTToImapMailboxMapPage* page, ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE* info)
    {
        // A port that is empty or not a number leaves 0. This must run before
        // MailboxMapPageGetServerInfo, which copies the same member into the port field.
        int.TryParse(GetControl(*(int*)((nint)page + 32), IDC_PORT, null, "edit").Text, out *(int*)((nint)page + 8692));
        MailboxMapPageGetServerInfo(page, info);
    }

    internal static unsafe void MailboxMapPageOnCheck(CDravilixImapSRSourcePSTToImapMailboxMapPage* page)
    {
        // Pulls the server and account boxes into their members before they are copied.
        UpdateData(page, 1);
        ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE info;
        MailboxMapPageGetServerInfoAndPort(page, &info);
        *(int*)((nint)page + MailboxPageChecking) = 1;
        // The flag is set before the controls are locked and the check starts, so SheetCanClose
        // refuses any close that arrives meanwhile.
        MailboxMapPageEnableStopButton(page, true);
        StartServerCheck(*(int*)((nint)page + 32), &info, FindWnd(*(int*)((nint)page + 11568 + 32)).Text);
    }

    /// <summary>
    /// This only asks the check to stop. The flag stays set until the finished message arrives.
    /// </summary>
    internal static unsafe void MailboxMapPageOnStop(CDravilixImapSRSourcePSTToImapMailboxMapPage* page) => StopServerCheck();

    /// <summary>
    /// Handles WM_SERVER_CHECK_FINISHED. The flag is cleared and the controls restored before the
    /// modal answer box, so the sheet can close once the box is dismissed.
    /// </summary>
    internal static unsafe int MailboxMapPageOnCheckFinished(CDravilixImapSRSourcePSTToImapMailboxMapPage* page, uint wParam, int lParam)
    {
        *(int*)((nint)page + MailboxPageChecking) = 0;
        MailboxMapPageEnableStopButton(page, false);
        AfxMessageBox(ServerCheckAnswer);
        return 0;
    }

    // ---- settings page ----

    internal static unsafe int SettingsPageOnInitDialog(CDravilixImapSRSettingsPage* page)
    {
        CDialogOnInitDialog(page);
        FillSettingCombos(*(int*)((nint)page + 32));
        return 1;
    }

    // The four index levels (1-3) and whether EML files are saved; the first item is chosen.
    private static unsafe void FillSettingCombos(int hDlg)
    {
        // Controls 1063, 1064, 1067 and 1068 get levels 1 to 3; 1069 gets No and Yes.
        // SettingsPageGetJobSetting maps index 0 to level 1 and index 1 of 1069 to saving, so the
        // defaults are level 1 and no EML files.
        foreach (int id in new[] { 1063, 1064, 1067, 1068, 1069 })
        {
            Wnd combo = GetControl(hDlg, id);
            combo.Items.AddRange(id == 1069 ? new[] { "No", "Yes" } : new[] { "1", "2", "3" });
            combo.Selection = 0;
        }
    }

    // ---- filter page (and the edit-filter dialog) ----

    internal static unsafe int FilterPageOnInitDialog(CDravilixImapSRFilterPage* page)
    {
        CDialogOnInitDialog(page);
        FilterInitControls(page->m_base.m_hWnd, &page->m_gridCtrlDataTo);
        FilterPageSetToControlsStatus(page, 0);
        FilterPageSetFolderNameControlsStatus(page, 0);
        return 1;
    }

    // The date-range grid and the include/exclude choices (include first).
    private static unsafe void FilterInitControls(int hDlg, CBCGPGridCtrl* grid)
    {
        CreateWindowFor(grid, "CBCGPGridCtrl", "", hDlg, IDC_GRID_DATE_RANGES, true);
        // Index 0 is Include on both combos, so Include is the default.
        foreach (int id in new[] { 1023, 1030 })
        {
            GetControl(hDlg, id).Items.AddRange(new[] { "Include", "Exclude" });
            GetControl(hDlg, id).Selection = 0;
        }
    }

    /// <summary>
    /// Handles clicks on the five filter buttons. Every other message falls through to the BCGP
    /// page map.
    /// </summary>
    internal static unsafe AFX_MSGMAP* FilterPageGetThisMessageMap() => s_filterPageMap != null ? s_filterPageMap : s_filterPageMap = MessageMap(CBCGPPropertyPageGetThisMessageMap(),
        ON_BN_CLICKED<CDravilixImapSRFilterPage>(IDC_MULTI_TO, &FilterPageOnMultiToClicked),
        ON_BN_CLICKED<CDravilixImapSRFilterPage>(IDC_FOLDER_NAME, &FilterPageOnFolderNameClicked),
        ON_BN_CLICKED<CDravilixImapSRFilterPage>(IDC_ADD_DATE_RANGE, &FilterPageOnAddDateRange),
        ON_BN_CLICKED<CDravilixImapSRFilterPage>(IDC_ADD_FOLDER_NAME, &FilterPageOnAddFolderName),
        ON_BN_CLICKED<CDravilixImapSRFilterPage>(IDC_DELETE_FOLDER_NAME, &FilterPageOnDeleteFolderName));

    internal static unsafe void FilterPageOnAddDateRange(CDravilixImapSRFilterPage* page)
    {
        // Pulls both dates into m_DateFrom and m_DateTo so that their status is current.
        UpdateData(page, 1);
        FilterAddDateRange(&page->m_DateFrom, &page->m_DateTo, page->m_gridCtrlDataTo.m_hWnd);
    }

    internal static unsafe void FilterPageOnAddFolderName(CDravilixImapSRFilterPage* page) => FilterAddFolderName(page->m_editFolderNameText.m_hWnd, page->m_editFolderName.m_hWnd);

    internal static unsafe void FilterPageOnDeleteFolderName(CDravilixImapSRFilterPage* page) => FilterDeleteFolderName(&page->m_editFolderName);

    private static unsafe void FilterAddDateRange(COleDateTime* from, COleDateTime* to, int hGrid)
    {
        // A nonzero status means a date is not valid, for instance an empty picker.
        if (from->m_status != 0 || to->m_status != 0)
        {
            AfxMessageBox("enter the first and the last day of the date range");
        }
        else if (OleDateTimeGreater(from, to))
        {
            AfxMessageBox("the first day of the date range is after its last day");
        }
        else
        {
            // Each row holds both ends as yyyy-MM-dd text.
            ListInsertRow(hGrid, System.DateTime.FromOADate(from->m_dt).ToString("yyyy-MM-dd"), System.DateTime.FromOADate(to->m_dt).ToString("yyyy-MM-dd"));
        }
    }

    private static unsafe void FilterAddFolderName(int hText, int hList)
    {
        Wnd text = FindWnd(hText);
        // Blank or whitespace-only text adds nothing and leaves the box as it is. Otherwise the
        // trimmed text is added and the box is emptied.
        if (text.Text.Trim().Length > 0)
        {
            ListInsertRow(hList, text.Text.Trim());
            text.Text = "";
        }
    }

    private static unsafe void FilterDeleteFolderName(CListCtrl* list)
    {
        // LVM_GETNEXTITEM from -1 with LVNI_SELECTED gives the first selected index, or -1 if
        // none. Adding one turns this into a position where null means none: index 3 becomes 4,
        // and no selection becomes null.
        __POSITION* pos = (__POSITION*)(SendMessageW(list->m_hWnd, LVM_GETNEXTITEM, uint.MaxValue, 2) + 1);
        if (pos != null)
        {
            // Only the first selected row is deleted.
            SendMessageW(list->m_hWnd, LVM_DELETEITEM, (uint)ListCtrlGetNextSelectedItem(list, &pos), 0);
        }
    }

    // ---- the other classes' message maps, class records and base vtables ----

    internal static unsafe AFX_MSGMAP* SheetGetThisMessageMap() => s_sheetMap != null ? s_sheetMap : s_sheetMap = MessageMap(SimplePropertySheetGetThisMessageMap(),
        ON_WM_SYSCOMMAND<CDravilixImapSRSheet>(&SheetOnSysCommand),
        ON_WM_CLOSE<CDravilixImapSRSheet>(&SheetOnClose));

    /// <summary>
    /// Adds the colour hook and the left-pane message to every simple sheet.
    /// </summary>
    internal static unsafe AFX_MSGMAP* SimplePropertySheetGetThisMessageMap() => s_simpleSheetMap != null ? s_simpleSheetMap : s_simpleSheetMap = MessageMap(CBCGPPropertySheetGetThisMessageMap(),
        ON_WM_CTLCOLOR<CDravilixSimplePropertySheet>(&SimplePropertySheetOnCtlColor),
        ON_MESSAGE<CDravilixSimplePropertySheet>(WM_SHOW_LEFT_WINDOW, &SimplePropertySheetOnShowLeftWindow));

    internal static unsafe AFX_MSGMAP* SourcePageGetThisMessageMap() => s_sourcePageMap != null ? s_sourcePageMap : s_sourcePageMap = MessageMap(CBCGPPropertyPageGetThisMessageMap());

    /// <summary>
    /// 1054 is the same checkbox that MailboxMapPageGetServerInfo reads as SSL. It also enables or
    /// disables the account controls.
    /// </summary>
    internal static unsafe AFX_MSGMAP* MailboxMapPageGetThisMessageMap() => s_mailboxPageMap != null ? s_mailboxPageMap : s_mailboxPageMap = MessageMap(CBCGPPropertyPageGetThisMessageMap(),
        ON_BN_CLICKED<CDravilixImapSRSourcePSTToImapMailboxMapPage>(1054, &MailboxMapPageOnProtocolClicked),
        ON_BN_CLICKED<CDravilixImapSRSourcePSTToImapMailboxMapPage>(IDC_CHECK_SERVER, &MailboxMapPageOnCheck),
        ON_BN_CLICKED<CDravilixImapSRSourcePSTToImapMailboxMapPage>(IDC_STOP_CHECK, &MailboxMapPageOnStop),
        ON_MESSAGE<CDravilixImapSRSourcePSTToImapMailboxMapPage>(WM_SERVER_CHECK_FINISHED, &MailboxMapPageOnCheckFinished));

    internal static unsafe AFX_MSGMAP* LeftWindowGetThisMessageMap() => s_leftWindowMap != null ? s_leftWindowMap : s_leftWindowMap = MessageMap(CDialogGetThisMessageMap());

    internal static unsafe AFX_MSGMAP* SimpleDialogGetThisMessageMap() => s_simpleDialogMap != null ? s_simpleDialogMap : s_simpleDialogMap = MessageMap(CDialogGetThisMessageMap(),
        ON_WM_CTLCOLOR<CDravilixSimpleDialog>(&SimpleDialogOnCtlColor));

    internal static unsafe AFX_MSGMAP* SimplePropertyPageGetThisMessageMap() => s_simplePageMap != null ? s_simplePageMap : s_simplePageMap = MessageMap(CBCGPPropertyPageGetThisMessageMap(),
        ON_WM_CTLCOLOR<CDravilixSimplePropertyPage>(&SimplePropertyPageOnCtlColor));

    internal static unsafe CRuntimeClass* SimplePropertyPageGetThisClass() => ClassRecord(ref s_simplePageClass, "CDravilixSimplePropertyPage", (uint)sizeof(CDravilixSimplePropertyPage), &SimplePropertyPageGetBaseClass);

    private static unsafe nint* s_simplePageVtable;

    /// <summary>
    /// Built once. The settings page uses it as its base vtable, so that page shares the simple
    /// page's message map.
    /// </summary>
    private static unsafe nint* SimplePropertyPageVtable() => s_simplePageVtable != null ? s_simplePageVtable : s_simplePageVtable = ClassVtable(CBCGPPropertyPageVtable(), SimplePropertyPageGetThisClass(),
        (VtGetMessageMap, (nint)(delegate*<CDravilixSimplePropertyPage*, AFX_MSGMAP*>)&SimplePropertyPageGetMessageMap));
}
