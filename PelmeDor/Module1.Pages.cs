// The job pages of the create-job and edit-job tabs (credentials, backup directory, filter,
// scheduler, settings, item options), the mailbox dialogs behind the credential page, and the
// page functions the tabs call under their other names.
using System;
using System.IO;

internal static unsafe partial class Module1
{
    // control ids of the job pages and mailbox dialogs
    internal const int IDC_EMAIL_FILTER = 1066, IDC_DATE_FILTER = 1067, IDC_EMAIL_LIST = 1068, IDC_ADD_MAILBOX = 1015, IDC_MAILBOX_LIST = 1090;
    /// <summary>
    /// Each class record is filled by ClassRecord on first use through its ref and reused
    /// afterwards.
    /// </summary>
    private static CRuntimeClass* s_credentialClass, s_directoryClass, s_filterClass, s_schedulerClass, s_settingsClass, s_itemsClass,
        s_exchangeClass, s_office365Class, s_editCredentialClass, s_editDirectoryClass, s_editFilterClass, s_editSchedulerClass, s_editSettingsClass, s_singleClass, s_multipleClass, s_addMailboxClass, s_validateClass;
    /// <summary>
    /// Each message map is built on its first request and cached in its field, the same way.
    /// </summary>
    private static AFX_MSGMAP* s_directoryMap, s_filterMap, s_itemsMap, s_schedulerMap, s_editDirectoryMap, s_editFilterMap, s_editSchedulerMap,
        s_singleMap, s_multipleMap, s_addMailboxMap, s_validateMap, s_emptyMap;

    /// <summary>
    /// Every page starts from the simple dialog's vtable, and only the listed slots are replaced.
    /// size is the object size given to the class record.
    /// </summary>
    private static nint* PageVtable(ref CRuntimeClass* cache, string name, uint size, params (int slot, nint fn)[] overrides) =>
        ClassVtable(SimpleDialogVtable(), ClassRecord(ref cache, name, size, &SimpleDialogClass), overrides);

    /// <summary>
    /// The pointer's first parameter type ties the override to the page type it is registered for;
    /// Map and Init below do the same.
    /// </summary>
    private static (int, nint) DDX<T>(delegate*<ref T, in CDataExchange, void> fn) where T : unmanaged => (VtDoDataExchange, (nint)fn);

    private static (int, nint) Map<T>(delegate*<ref T, AFX_MSGMAP*> fn) where T : unmanaged => (VtGetMessageMap, (nint)fn);

    private static (int, nint) Init<T>(delegate*<T*, int> fn) where T : unmanaged => (VtOnInitDialog, (nint)fn);

    // The six pages at their offsets in the tab, each a child dialog of it (CDialog::Create).
    private static void ConstructJobPages(void* tab, int[] offsets, bool edit)
    {
        // Entry i here, ids[i] and offsets[i] describe the same page, so the three must keep one
        // order. offsets may hold at most six entries. The edit filter, scheduler and settings
        // pages reuse the create pages' OnInitDialog.
        nint*[] vtables =
        {
            edit ? PageVtable(ref s_editCredentialClass, "CDlgEditJobCradencial", 5296, (VtDoDataExchange, (nint)(delegate*<CDlgEditJobCradencial*, CDataExchange*, void>)&EditJobCredentialDataExchange))
                 : PageVtable(ref s_credentialClass, "CDlgJobCradencial", 5296, DDX<CDlgJobCradencial>(&JobCredentialDataExchange)),
            edit ? PageVtable(ref s_editDirectoryClass, "CDlgEditBackupDirectory", 15536, (VtDoDataExchange, (nint)(delegate*<CDlgEditBackupDirectory*, CDataExchange*, void>)&EditBackupDirectoryDataExchange), (VtGetMessageMap, (nint)(delegate*<CDlgEditBackupDirectory*, AFX_MSGMAP*>)&GetEditBackupDirectoryMessageMap))
                 : PageVtable(ref s_directoryClass, "CDlgJobAddBackupDirectory", 15536, DDX<CDlgJobAddBackupDirectory>(&JobAddBackupDirectoryDataExchange), Map<CDlgJobAddBackupDirectory>(&GetJobAddBackupDirectoryMessageMap), Init<CDlgJobAddBackupDirectory>(&DirectoryPageOnInitDialog)),
            edit ? PageVtable(ref s_editFilterClass, "CDlgEditJobFilter", 19104, (VtDoDataExchange, (nint)(delegate*<CDlgEditJobFilter*, CDataExchange*, void>)&EditJobFilterDataExchange), (VtGetMessageMap, (nint)(delegate*<CDlgEditJobFilter*, AFX_MSGMAP*>)&GetEditJobFilterMessageMap), Init<CDlgJobFilter>(&FilterPageOnInitDialog))
                 : PageVtable(ref s_filterClass, "CDlgJobFilter", 26128, DDX<CDlgJobFilter>(&JobFilterDataExchange), Map<CDlgJobFilter>(&GetJobFilterMessageMap), Init<CDlgJobFilter>(&FilterPageOnInitDialog)),
            edit ? PageVtable(ref s_editSchedulerClass, "CDlgEditJobScheduler", 5280, DDX<CDlgEditJobScheduler>(&EditJobSchedulerDataExchange), Map<CDlgEditJobScheduler>(&GetEditJobSchedulerMessageMap), Init<CDravilixSimpleDialog>(&SchedulerOptionsOnInitDialog))
                 : PageVtable(ref s_schedulerClass, "CDlgJobScheduler", 8136, DDX<CDlgJobScheduler>(&JobSchedulerDataExchange), Map<CDlgJobScheduler>(&GetJobSchedulerMessageMap), Init<CDlgJobScheduler>(&SchedulerPageOnInitDialog)),
            edit ? PageVtable(ref s_editSettingsClass, "CDlgDravilixImapJobEditSetting", 21536, DDX<CDlgJobSettings>(&JobSettingsDataExchange), Init<CDlgJobSettings>(&SettingsPageOnInitDialog))
                 : PageVtable(ref s_settingsClass, "CDlgJobSettings", 21536, DDX<CDlgJobSettings>(&JobSettingsDataExchange), Init<CDlgJobSettings>(&SettingsPageOnInitDialog)),
            PageVtable(ref s_itemsClass, "CDlgJobItemsOption", 5284, DDX<CDlgJobItemsOption>(&JobItemsOptionDataExchange), Map<CDlgJobItemsOption>(&GetJobItemsOptionMessageMap), Init<CDlgJobItemsOption>(&ItemsOptionPageOnInitDialog)),
        };
        uint[] ids = { IDD_CREDENTIAL_PAGE, IDD_DIRECTORY_PAGE, IDD_FILTER_PAGE, IDD_SCHEDULER_PAGE, IDD_SETTINGS_PAGE, IDD_ITEMS_OPTION_PAGE };
        for (int i = 0; i < offsets.Length; i++)
        {
            // The page is not allocated on its own; it lives inside the tab's memory at its
            // offset.
            CDialog* page = (CDialog*)((nint)tab + offsets[i]);
            // The base construction comes first, then the template, parent and vtable, and only
            // then the window. This way the window's messages reach the page's overrides.
            SimpleDialog_Construct((CDravilixSimpleDialog*)page);
            CDialogConstruct(page, ids[i], (CWnd*)tab, vtables[i]);
            CreateDialogFromTemplate(*page, ids[i], *(CWnd*)tab);
        }
    }

    // ---- credentials: the single IMAP mailbox, or (type 1000) the list of mailboxes ----

    internal static void SetJobCredentialClientIcon(CDlgJobCradencial* page, int iClientIconID, uint dwData) => CredentialPageSetMode(page, dwData);

    /// <summary>
    /// The create and edit credential pages share this layout, so both go through
    /// CredentialPageSetMode.
    /// </summary>
    internal static void SetEditJobCredentialClientIcon(CDlgEditJobCradencial* page, int iClientIconID, uint dwData) => CredentialPageSetMode(page, dwData);

    /// <summary>
    /// The mode is kept at +5292. The list dialog goes to +5268, while the single, Exchange and
    /// Office 365 dialogs go to +5264.
    /// </summary>
    private static void CredentialPageSetMode(void* page, uint dwData)
    {
        *(int*)((nint)page + 5292) = (int)dwData;
        CDialog* dialog;
        if (dwData == 1000)
        {
            dialog = (CDialog*)@new((uint)sizeof(CDlgDravilixImapMultipleMailboxes));
            SimpleDialog_Construct((CDravilixSimpleDialog*)dialog);
            CDialogConstruct(dialog, IDD_MULTIPLE_MAILBOXES, (CWnd*)page, PageVtable(ref s_multipleClass, "CDlgDravilixImapMultipleMailboxes", (uint)sizeof(CDlgDravilixImapMultipleMailboxes),
                (VtDoDataExchange, (nint)(delegate*<CDlgDravilixImapMultipleMailboxes*, CDataExchange*, void>)&MultipleMailboxes_DoDataExchange),
                (VtGetMessageMap, (nint)(delegate*<CDlgDravilixImapMultipleMailboxes*, AFX_MSGMAP*>)&MultipleMailboxes_GetMessageMap),
                Init<CDlgDravilixImapMultipleMailboxes>(&MultipleMailboxesOnInitDialog)));
            *(int*)((nint)page + 5268) = (int)dialog;
        }
        else if (dwData == 1001 || dwData == 1002)
        {
            // Exchange (1001) and Office 365 (1002) mailboxes share the single mailbox's first fields and its IMAP login;
            // both get the larger size, as the single mailbox's functions read up to +8148
            bool exchange = dwData == 1001;
            dialog = (CDialog*)@new((uint)sizeof(CDlgDravilixImapExchangeSingleMailBox));
            SimpleDialog_Construct((CDravilixSimpleDialog*)dialog);
            CDialogConstruct(dialog, exchange ? IDD_EXCHANGE_MAILBOX : IDD_OFFICE365_MAILBOX, (CWnd*)page, exchange
                ? PageVtable(ref s_exchangeClass, "CDlgDravilixImapExchangeSingleMailBox", (uint)sizeof(CDlgDravilixImapExchangeSingleMailBox),
                    (VtDoDataExchange, (nint)(delegate*<CDlgDravilixImapExchangeSingleMailBox*, CDataExchange*, void>)&ExchangeSingleMailBox_DoDataExchange),
                    (VtGetMessageMap, (nint)(delegate*<CDlgDravilixImapExchangeSingleMailBox*, AFX_MSGMAP*>)&ExchangeSingleMailBox_GetMessageMap))
                : PageVtable(ref s_office365Class, "CDlgDravilixImapOffice365SingleMailBox", (uint)sizeof(CDlgDravilixImapOffice365SingleMailBox),
                    (VtDoDataExchange, (nint)(delegate*<CDlgDravilixImapOffice365SingleMailBox*, CDataExchange*, void>)&Office365SingleMailBox_DoDataExchange),
                    (VtGetMessageMap, (nint)(delegate*<CDlgDravilixImapOffice365SingleMailBox*, AFX_MSGMAP*>)&Office365SingleMailBox_GetMessageMap),
                    Init<CDlgDravilixImapOffice365SingleMailBox>(&Office365SingleMailBox_OnInitDialog)));
            *(int*)((nint)page + 5264) = (int)dialog;
        }
        else
        {
            dialog = (CDialog*)@new((uint)sizeof(CDlgDravilixImapSingleMailBox));
            SimpleDialog_Construct((CDravilixSimpleDialog*)dialog);
            CDialogConstruct(dialog, IDD_SINGLE_MAILBOX, (CWnd*)page, PageVtable(ref s_singleClass, "CDlgDravilixImapSingleMailBox", (uint)sizeof(CDlgDravilixImapSingleMailBox),
                (VtDoDataExchange, (nint)(delegate*<CDlgDravilixImapSingleMailBox*, CDataExchange*, void>)&SingleMailBox_DoDataExchange),
                (VtGetMessageMap, (nint)(delegate*<CDlgDravilixImapSingleMailBox*, AFX_MSGMAP*>)&SingleMailBox_GetMessageMap),
                Init<CDlgDravilixImapSingleMailBox>(&SingleMailBoxOnInitDialog)));
            *(int*)((nint)page + 5264) = (int)dialog;
        }
        // m_nIDTemplate is the one CDialogConstruct set in the chosen branch, and the new dialog
        // becomes a child window of the page.
        CreateDialogFromTemplate(*dialog, dialog->m_nIDTemplate, *(CWnd*)page);
    }

    // Encryption 1129: none or SSL; authentication 1117: plain login.
    private static void FillMailboxCombos(int hDlg)
    {
        // The item order matters: the Verify functions treat selection 1 as SSL/TLS and anything
        // else, including -1 for no selection, as none.
        GetControl(hDlg, 1129).Items.AddRange(new[] { "None", "SSL/TLS" });
        GetControl(hDlg, 1129).Selection = 0;
        // ImapLogin always authenticates with PLAIN, whatever this combo shows.
        GetControl(hDlg, 1117).Items.Add("Plain");
        GetControl(hDlg, 1117).Selection = 0;
    }

    internal static int SingleMailBoxOnInitDialog(CDlgDravilixImapSingleMailBox* dialog)
    {
        SimpleDialog_OnInitDialog((CDravilixSimpleDialog*)dialog);
        // The field at +32 is used as the dialog's window handle throughout these dialogs.
        FillMailboxCombos(*(int*)((nint)dialog + 32));
        // The optional controls start disabled and follow check box 1060 from then on.
        SingleMailBox_EnableOptionalControls(dialog, 0);
        return 1;
    }

    internal static AFX_MSGMAP* SingleMailBox_GetThisMessageMap() => s_singleMap != null ? s_singleMap : s_singleMap = MessageMap(SimpleDialog_GetThisMessageMap(),
        ON_BN_CLICKED<CDlgDravilixImapSingleMailBox>(1060, &SingleMailBox_OnCheckBoxClicked));

    // check: the server, port and user are given
    internal static bool SingleMailBox_Check(Ptr32<CDlgDravilixImapSingleMailBox> pDialog, ref string strError)
    {
        CDlgDravilixImapSingleMailBox* dialog = pDialog;
        // UpdateData(1) pulls the controls into the fields before the server info is read from
        // them.
        UpdateData((CWnd*)dialog, 1);
        ST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE info;
        SingleMailBox_GetServerInfo(dialog, &info);
        // The password is not required here. A port of 0 fails even when the server and user are
        // filled in.
        bool given = CString.Get(&info.strServer).Length > 0 && info.nPort > 0 && CString.Get(&info.strUser).Length > 0;
        // strError is replaced only on failure; on success the caller's text stays as it was.
        strError = given ? strError : "enter the IMAP server, its port and the user";
        return given;
    }

    // verify: log in to the IMAP server, while the validation dialog shows
    internal static bool SingleMailBox_Verify(Ptr32<CDlgDravilixImapSingleMailBox> pDialog, ref string strError)
    {
        CDlgDravilixImapSingleMailBox* dialog = pDialog;
        // Check runs first, so the validation dialog opens only once the fields are given, and the
        // controls have already been read.
        if (!SingleMailBox_Check(dialog, ref strError))
        {
            return false;
        }
        ST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE info;
        SingleMailBox_GetServerInfo(dialog, &info);
        // The encryption combo's handle sits at +8184 + 32, so index 1 in FillMailboxCombos' order
        // means SslOnConnect.
        bool ssl = SendMessageW(*(int*)((nint)dialog + 8184 + 32), CB_GETCURSEL, 0u, 0) == 1;
        string answer = ValidateMailbox((CWnd*)dialog, CString.Get(&info.strServer), info.nPort, ssl, CString.Get(&info.strUser), CString.Get(&info.strPassword));
        strError = answer ?? strError;
        return answer == null;
    }

    internal static bool SingleMailBox_Save(Ptr32<CDlgDravilixImapSingleMailBox> pDialog, in ST_IMAP_MIGRATION_JOB job)
    {
        CDlgDravilixImapSingleMailBox* dialog = pDialog;
        UpdateData((CWnd*)dialog, 1);
        // Although job comes as in, the server info is written straight into the caller's job
        // through its address.
        SingleMailBox_GetServerInfo(dialog, &Address(in job)->m_stServerInfo);
        return true;
    }

    /// <summary>
    /// These int forms take the dialog's address as a 32-bit value, and WithError carries the error
    /// text in and out of the CString.
    /// </summary>
    internal static bool SingleMailBox_Check(int dialog, CString* strError) => WithError(strError, (ref string error) => SingleMailBox_Check((CDlgDravilixImapSingleMailBox*)dialog, ref error));

    internal static bool SingleMailBox_Verify(int dialog, CString* strError) => WithError(strError, (ref string error) => SingleMailBox_Verify((CDlgDravilixImapSingleMailBox*)dialog, ref error));

    internal static bool SingleMailBox_Save(int dialog, ST_IMAP_MIGRATION_JOB* job) => SingleMailBox_Save((CDlgDravilixImapSingleMailBox*)dialog, in *job);

    // load: the job's server info into the dialog
    internal static bool SingleMailBox_Load(int dialog, ST_IMAP_MIGRATION_JOB* job)
    {
        ST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE* info = &job->m_stServerInfo;
        *(int*)(dialog + 5264) = info->nPort;
        *(CString*)(dialog + 5268) = info->strPassword;
        *(CString*)(dialog + 5272) = info->strServer;
        *(CString*)(dialog + 5276) = info->strUser;
        *(CString*)(dialog + 8144) = info->strNewMailsFrom;
        *(int*)(dialog + 8148) = info->nFolderTransferLimit;
        // The override check box (handle at +5312) is set by message. This happens before the
        // click handler runs, so the optional controls follow the loaded bOverride.
        SendMessageW(*(int*)(dialog + 5312), BM_SETCHECK, info->bOverride ? 1u : 0u, 0);
        // The fields are written first; UpdateData(0) then pushes them into the controls.
        UpdateData((CWnd*)dialog, 0);
        SingleMailBox_OnCheckBoxClicked((CDlgDravilixImapSingleMailBox*)dialog);
        return true;
    }

    private delegate bool ErrorCall(ref string error);

    private static bool WithError(CString* strError, ErrorCall call)
    {
        string error = CString.Get(strError);
        // The text is copied back even on success, where the call leaves it unchanged.
        bool result = call(ref error);
        CString.Set(strError, error);
        return result;
    }

    // ---- the list of mailboxes (type 1000): the server, and the mailboxes added to its list ----

    internal static int MultipleMailboxesOnInitDialog(CDlgDravilixImapMultipleMailboxes* dialog)
    {
        SimpleDialog_OnInitDialog((CDravilixSimpleDialog*)dialog);
        // The grid must exist before MailboxCount and MailboxRow look it up by IDC_MAILBOX_LIST.
        CreateWindowFor(null, "CCheckBoxBCGPGridCtrl", "", *(int*)((nint)dialog + 32), IDC_MAILBOX_LIST, true);
        FillMailboxCombos(*(int*)((nint)dialog + 32));
        MultipleMailboxes_EnableOptionalControls(dialog, false);
        MultipleMailboxes_EnableStopButton(dialog, false);
        return 1;
    }

    internal static AFX_MSGMAP* MultipleMailboxes_GetThisMessageMap() => s_multipleMap != null ? s_multipleMap : s_multipleMap = MessageMap(SimpleDialog_GetThisMessageMap(),
        ON_BN_CLICKED<CDlgDravilixImapMultipleMailboxes>(1060, &MultipleMailboxes_OnCheckBoxClicked),
        ON_BN_CLICKED<CDlgDravilixImapMultipleMailboxes>(IDC_ADD_MAILBOX, &MultipleMailboxesOnAdd));

    // Add: the add-mailbox dialog; its user and password become a row of the list.
    internal static void MultipleMailboxesOnAdd(CDlgDravilixImapMultipleMailboxes* dialog)
    {
        // A fresh add dialog is made on each click and freed after its modal run, whatever its
        // result; only IDOK adds a row.
        CDlgDravilixImapAddNewMailBox* add = (CDlgDravilixImapAddNewMailBox*)@new((uint)sizeof(CDlgDravilixImapAddNewMailBox));
        SimpleDialog_Construct((CDravilixSimpleDialog*)add);
        CDialogConstruct(add, IDD_ADD_NEW_MAILBOX, (CWnd*)dialog, PageVtable(ref s_addMailboxClass, "CDlgDravilixImapAddNewMailBox", (uint)sizeof(CDlgDravilixImapAddNewMailBox),
            DDX<CDlgDravilixImapAddNewMailBox>(&AddNewMailBoxDataExchange), Map<CDlgDravilixImapAddNewMailBox>(&GetAddNewMailBoxMessageMap), Init<CDlgDravilixImapAddNewMailBox>(&AddNewMailBoxOnInitDialog)));
        if (DoModal(add) == IDOK)
        {
            // Column 0 is the user and column 1 the password, which is the order MailboxRow reads.
            ListInsertRow(GetControl(*(int*)((nint)dialog + 32), IDC_MAILBOX_LIST).Handle, CString.Get(&add->m_strUserName), CString.Get(&add->m_strPassword));
        }
        delete(add, (uint)sizeof(CDlgDravilixImapAddNewMailBox));
    }

    internal static int AddNewMailBoxOnInitDialog(CDlgDravilixImapAddNewMailBox* dialog)
    {
        SimpleDialog_OnInitDialog((CDravilixSimpleDialog*)dialog);
        FillMailboxCombos(*(int*)((nint)dialog + 32));
        EnableAddNewMailBoxLimits(*dialog, 0);
        return 1;
    }

    /// <summary>
    /// The casts work because an in parameter is passed as an address, the same as the pointer the
    /// map expects.
    /// </summary>
    internal static AFX_MSGMAP* GetAddNewMailBoxThisMessageMap() => s_addMailboxMap != null ? s_addMailboxMap : s_addMailboxMap = MessageMap(SimpleDialog_GetThisMessageMap(),
        ON_BN_CLICKED<CDlgDravilixImapAddNewMailBox>(1060, (delegate*<CDlgDravilixImapAddNewMailBox*, void>)(delegate*<in CDlgDravilixImapAddNewMailBox, void>)&OnAddNewMailBoxOverrideChanged),
        ON_COMMAND<CDlgDravilixImapAddNewMailBox>(IDCANCEL, (delegate*<CDlgDravilixImapAddNewMailBox*, void>)(delegate*<in CDlgDravilixImapAddNewMailBox, void>)&CloseAddNewMailBox));

    private static string MailboxRow(CDlgDravilixImapMultipleMailboxes* dialog, int row, int column) => ListGetRow(GetControl(*(int*)((nint)dialog + 32), IDC_MAILBOX_LIST).Handle, row)[column];

    private static int MailboxCount(CDlgDravilixImapMultipleMailboxes* dialog) => ListGetItemCount(GetControl(*(int*)((nint)dialog + 32), IDC_MAILBOX_LIST).Handle);

    // check: the server and at least one mailbox
    internal static bool MultipleMailboxes_Check(Ptr32<CDlgDravilixImapMultipleMailboxes> pDialog, ref string strError)
    {
        CDlgDravilixImapMultipleMailboxes* dialog = pDialog;
        UpdateData((CWnd*)dialog, 1);
        CString error;
        // The conditions run in order: Validate first, then a non-empty server at +21232, then at
        // least one row. The message set below is fixed whichever of them failed.
        bool valid = MultipleMailboxes_Validate(dialog, &error) && CString.Get((CString*)((nint)dialog + 21232)).Length > 0 && MailboxCount(dialog) > 0;
        strError = valid ? strError : "enter the IMAP server and add its mailboxes";
        return valid;
    }

    // verify: each mailbox logs in, in the stop state
    internal static bool MultipleMailboxes_Verify(Ptr32<CDlgDravilixImapMultipleMailboxes> pDialog, ref string strError)
    {
        CDlgDravilixImapMultipleMailboxes* dialog = pDialog;
        if (!MultipleMailboxes_Check(dialog, ref strError))
        {
            return false;
        }
        // The stop button is on only while the logins run and is turned off again whatever their
        // result.
        MultipleMailboxes_EnableStopButton(dialog, true);
        bool ssl = SendMessageW(*(int*)((nint)dialog + 24112 + 32), CB_GETCURSEL, 0u, 0) == 1;
        string answer = null;
        // The loop ends at the first mailbox refused, so the answer names that one. Check has
        // already ensured at least one row.
        for (int row = 0; row < MailboxCount(dialog) && answer == null; row++)
        {
            // Every row uses the same server (+21232) and port (+21236).
            answer = ValidateMailbox((CWnd*)dialog, CString.Get((CString*)((nint)dialog + 21232)), *(int*)((nint)dialog + 21236), ssl, MailboxRow(dialog, row, 0), MailboxRow(dialog, row, 1));
        }
        MultipleMailboxes_EnableStopButton(dialog, false);
        strError = answer ?? strError;
        return answer == null;
    }

    // save: the server info, and the mailboxes as "user\tpassword" texts
    internal static bool MultipleMailboxes_Save(Ptr32<CDlgDravilixImapMultipleMailboxes> pDialog, in ST_IMAP_MIGRATION_JOB job)
    {
        CDlgDravilixImapMultipleMailboxes* dialog = pDialog;
        UpdateData((CWnd*)dialog, 1);
        ST_IMAP_MIGRATION_JOB* j = Address(in job);
        MultipleMailboxes_GetServerInfo(dialog, &j->m_stServerInfo);
        // The job's list is cleared first, so a save replaces the mailboxes rather than adding to
        // them.
        ListRemoveAll(j->m_pMailboxList);
        ListAddWindowItems(j->m_pMailboxList, GetControl(*(int*)((nint)dialog + 32), IDC_MAILBOX_LIST).Handle);
        return true;
    }

    internal static bool MultipleMailboxes_Check(int dialog, CString* strError) => WithError(strError, (ref string error) => MultipleMailboxes_Check((CDlgDravilixImapMultipleMailboxes*)dialog, ref error));

    internal static bool MultipleMailboxes_Verify(int dialog, CString* strError) => WithError(strError, (ref string error) => MultipleMailboxes_Verify((CDlgDravilixImapMultipleMailboxes*)dialog, ref error));

    internal static bool MultipleMailboxes_Save(int dialog, ST_IMAP_MIGRATION_JOB* job) => MultipleMailboxes_Save((CDlgDravilixImapMultipleMailboxes*)dialog, in *job);

    internal static bool MultipleMailboxes_IsModeSelected(Ptr32<CDlgDravilixImapMultipleMailboxes> pDialog) => MultipleMailboxes_IsModeSelected((CDlgDravilixImapMultipleMailboxes*)pDialog);

    internal static bool MultipleMailboxes_IsModeSelected(int dialog) => MultipleMailboxes_IsModeSelected((CDlgDravilixImapMultipleMailboxes*)dialog);

    internal static bool MultipleMailboxes_Load(int dialog, ST_IMAP_MIGRATION_JOB* job)
    {
        *(CString*)(dialog + 21232) = job->m_stServerInfo.strServer;
        *(int*)(dialog + 21236) = job->m_stServerInfo.nPort;
        UpdateData((CWnd*)dialog, 0);
        // The job's mailboxes are added to the rows the grid already holds.
        FindWnd(GetControl(*(int*)(dialog + 32), IDC_MAILBOX_LIST).Handle).Items.AddRange(ListGetStrings(job->m_pMailboxList));
        return true;
    }

    // ---- the mailbox validation dialog: a login in a thread of its own, the dialog closing on its finished message ----

    // each check's answer, so that a stopped check's thread cannot answer the next one
    private static System.Runtime.CompilerServices.StrongBox<string> s_validateAnswer;

    private static string ValidateMailbox(CWnd* owner, string host, int port, bool ssl, string user, string password)
    {
        CDlgMailboxValidate* dialog = (CDlgMailboxValidate*)@new((uint)sizeof(CDlgMailboxValidate));
        SimpleDialog_Construct((CDravilixSimpleDialog*)dialog);
        CDialogConstruct(dialog, IDD_MAILBOX_VALIDATE, owner, PageVtable(ref s_validateClass, "CDlgMailboxValidate", (uint)sizeof(CDlgMailboxValidate),
            DDX<CDlgMailboxValidate>(&MailboxValidateDataExchange), Map<CDlgMailboxValidate>(&GetMailboxValidateMessageMap), Init<CDlgMailboxValidate>(&MailboxValidateOnInitDialog)));
        // Each check gets a new box, so an earlier check's thread writes only into its own
        // abandoned box.
        s_validateAnswer = new System.Runtime.CompilerServices.StrongBox<string>();
        // This must be set before DoModal, because MailboxValidateOnInitDialog reads it while
        // DoModal runs.
        s_validateLogin = (host, port, ssl, user, password);
        DoModal(dialog);
        // only a login the server answered counts: a check closed before its finished message was stopped
        string answer = dialog->m_bValidating == 0 ? s_validateAnswer.Value : $"the check of {user} at {host}:{port} was stopped";
        // m_bValidating is read above before the dialog is freed.
        delete(dialog, (uint)sizeof(CDlgMailboxValidate));
        return answer;
    }

    private static (string host, int port, bool ssl, string user, string password) s_validateLogin;

    internal static int MailboxValidateOnInitDialog(CDlgMailboxValidate* dialog)
    {
        SimpleDialog_OnInitDialog((CDravilixSimpleDialog*)dialog);
        dialog->m_bValidating = 1;
        // The handle is read here on the dialog's thread. PostMessageW queues the finished message
        // to that thread, so the handler does not run on the login thread.
        int hWnd = *(int*)((nint)dialog + 32);
        // Copying to locals lets the thread keep this check's login and box even after the statics
        // move on to the next check.
        var login = s_validateLogin;
        var answer = s_validateAnswer;
        new System.Threading.Thread(() =>
        {
            answer.Value = ImapLogin(login.host, login.port, login.ssl, login.user, login.password);
            // The answer is stored before the message is posted, so the handler finds it in the
            // box.
            PostMessageW(hWnd, WM_MAILBOX_VALIDATE_FINISHED, 0u, 0);
        }) { IsBackground = true }.Start();
        return 1;
    }

    internal static AFX_MSGMAP* GetMailboxValidateThisMessageMap() => s_validateMap != null ? s_validateMap : s_validateMap = MessageMap(SimpleDialog_GetThisMessageMap(),
        ON_MESSAGE<CDlgMailboxValidate>(WM_MAILBOX_VALIDATE_FINISHED, (delegate*<CDlgMailboxValidate*, uint, int, int>)(delegate*<ref CDlgMailboxValidate, uint, int, int>)&OnMailboxValidateFinished));

    // null when the server accepts the login (PLAIN, the authentication 1117 offers), else why not
    private static string ImapLogin(string host, int port, bool ssl, string user, string password)
    {
        try
        {
            using (MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient())
            {
                // The timeout is in milliseconds, so 20000 allows 20 seconds per operation.
                client.Timeout = 20000;
                client.ServerCertificateValidationCallback = RemoteIMAPCertificateValidationHandler;
                // Without SSL the connection stays unencrypted, because None also rules out
                // STARTTLS; with it, TLS starts on connect.
                client.Connect(host, port, ssl ? MailKit.Security.SecureSocketOptions.SslOnConnect : MailKit.Security.SecureSocketOptions.None);
                // PLAIN is used explicitly, whatever mechanisms the server advertises.
                client.Authenticate(new MailKit.Security.SaslMechanismPlain(user, password));
                client.Disconnect(true);
            }
            return null;
        }
        catch (Exception e)
        {
            // Any failure, including a timeout or a refused certificate, becomes the answer text.
            return $"{user} cannot log in to {host}:{port}: {e.Message}";
        }
    }

    // ---- the credential page functions under their other names ----

    internal static bool VerifyJobCredential(CDlgJobCradencial* page, CString* strError) => WithError(strError, (ref string error) => VerifyJobCredential(in *page, ref error));

    internal static bool SaveJobCredential(CDlgJobCradencial* page, ST_IMAP_MIGRATION_JOB* job) => SaveJobCredential(in *page, ref *job);

    internal static bool IsJobCredentialConfirmed(CDlgJobCradencial* page) => IsJobCredentialConfirmed(in *page);
}
