// JalmeTra's own structs: the sizes the code allocates them with, named fields where the
// code names them, at the offsets the code uses elsewhere.
using System.Runtime.InteropServices;

// The restore job the wizard builds and the restore engine (BelviTor) runs.
[StructLayout(LayoutKind.Explicit, Size = 496)]
internal struct ST_IMAP_RESTORE_JOB
{
    /// <summary>
    /// The job uses 32-bit pointers, so each CString and each Ptr32 takes 4 bytes. That is why the
    /// string fields here sit exactly 4 bytes apart.
    /// </summary>
    [FieldOffset(8)] public CString strIPAddress;
    [FieldOffset(12)] public int nProtocol;
    [FieldOffset(16)] public int bSSL;
    [FieldOffset(20)] public CString strID;
    [FieldOffset(24)] public CString strPassword;
    [FieldOffset(28)] public int nConnectionTimeout;
    [FieldOffset(32)] public int nFilterType;
    [FieldOffset(36)] public int bUserAccountReadOnly;
    [FieldOffset(40)] public int bUserAccountFullControl;
    [FieldOffset(44)] public CList listSource;
    [FieldOffset(368)] public int nCreateIndexLevel;
    [FieldOffset(372)] public int nDeleteIndexLevel;
    [FieldOffset(376)] public int nDuplicatedIndexLevel;
    [FieldOffset(380)] public int nMsgFileIndexLevel;
    [FieldOffset(412)] public int bSaveEmlFile;
    [FieldOffset(420)] public int nLogSize;
    [FieldOffset(424)] public int nLogLevel;
    [FieldOffset(428)] public int nDeleteSourceMessage;
    [FieldOffset(432)] public ST_IMAP_RESTORE_FILTER stFilter;
}

// nListStrTo: the date ranges ("from|to"), a list the filter points to; listFolderName: the folder names.
[StructLayout(LayoutKind.Explicit, Size = 48)]
internal struct ST_IMAP_RESTORE_FILTER
{
    [FieldOffset(0)] public int bMultiTo;
    [FieldOffset(4)] public bool bMultiDateInclude;
    /// <summary>
    /// This is a 4-byte pointer, not an inline list like listFolderName at +20. Copying the filter
    /// copies only the pointer, so both copies share the same date ranges.
    /// </summary>
    [FieldOffset(8)] public Ptr32<CList> nListStrTo;
    [FieldOffset(12)] public int bFolderName;
    [FieldOffset(16)] public bool bFolderNameInclude;
    [FieldOffset(20)] public CList listFolderName;
}

/// <summary>
/// This struct carries no password, and its offsets differ from the job's +8..+28 block. With a
/// block copy, the job's password at +24 would land where nConnectionTimeout sits here, so fill it
/// field by field.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 20)]
internal struct ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE
{
    [FieldOffset(0)] public CString strIPAddress;
    [FieldOffset(4)] public int nProtocol;
    [FieldOffset(8)] public bool bSSL;
    [FieldOffset(12)] public CString strID;
    [FieldOffset(16)] public int nConnectionTimeout;
}

[StructLayout(LayoutKind.Sequential)]
internal struct ST_IMAP_RESTORE_JOB_THREAD_COUNT
{
    public int nSucceedCount, nFailedCount, nTotalCount, nThreadTotalCount;
    public CString strThreadID, strThreadSourceFolderName, strThreadMessageID, strThreadDestination;
    public int nThreadMessageTotalCount, nThreadMessageCurrentCount;
    public long nThreadMessageSize, nThreadMessageCurrentSize, nBodySize, nAttachSize, nTotalSize, nTotalCurrentSize;
    public COleDateTime time1Start, time1End, time2Start, time2End;
    public int nPercent, nTotalPercent, nAverage, nRemainTimeSeconds;
}

[StructLayout(LayoutKind.Sequential)]
internal struct ST_RESTORE_MAILBOX_MAP_INFO
{
    public int nTotalCount, nRestoreCount, nDuplicatedCount, nRestoreApprovedSourceFolderCount, nRestoreApprovedDestinationFolderCount, nRestoreApprovedSourceAndDestinationFolderCount;
    public long nTotalSize, nRestoreApprovedSourceAndDestinationFolderSize;
}

// The code keeps colours in all eight 4-byte fields (text, hot text, face, ...), whatever their names say.
[StructLayout(LayoutKind.Explicit, Size = 32)]
internal struct ST_BUTTON_PRPPERTY
{
    [FieldOffset(0)] public int rectButton;
    [FieldOffset(4)] public int nState;
    [FieldOffset(8)] public int bstrCaption;
    [FieldOffset(12)] public int dwStyle;
    [FieldOffset(16)] public int btnStyle;
    [FieldOffset(20)] public int dwStyleEx;
    [FieldOffset(24)] public int pWndOwner;
    [FieldOffset(28)] public int idButton;
}

// What another program sends with WM_COPYDATA 1431 (create) or 1432 (edit): the restore job file's path.
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct ST_RESTORE_OPEN_CREATE_EDIT_JOB
{
    /// <summary>
    /// This holds 260 UTF-16 chars, which is MAX_PATH. Since a C# char is 2 bytes, the whole block
    /// is 520 bytes.
    /// </summary>
    public fixed char szJobFilePath[260];
}

// One source of a restore job: +0 name, +4 path, three more texts, four ints, two sizes, two dates.
[StructLayout(LayoutKind.Explicit, Size = 72)]
internal struct ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME
{
}

[StructLayout(LayoutKind.Explicit, Size = 64)]
internal struct ST_LIST_RESTORE_JOB_BACKUP_DIRECTORY_NAME
{
}

// gcroot<System::String^>
[StructLayout(LayoutKind.Explicit, Size = 4)]
internal struct gcroot
{
    /// <summary>
    /// This holds a GC handle value, not the string reference itself. The string stays reachable
    /// only while that handle is allocated.
    /// </summary>
    [FieldOffset(0)] public int handle;
}

[StructLayout(LayoutKind.Sequential)]
internal struct CJalmeTraApp
{
    public CWinApp m_base;
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct CJalmeTraDlg
{
    public CBCGPDialog m_base;
    public Ptr32<HICON__> m_hIcon;

    public static AFX_MSGMAP* GetThisMessageMap() => Module1.CreateJobDlgGetThisMessageMap();

    public void OnOK()
    {
        // In a struct method, this is a ref. The fixed statement gives the native call a stable
        // address for the length of that call.
        fixed (CJalmeTraDlg* self = &this) CDialogOnOK(self);
    }

    public void BaseOnSysCommand(uint nID, int lParam) => DefSysCommand(m_base.m_hWnd, nID);

    public int Default()
    {
        fixed (CJalmeTraDlg* self = &this) return Mfc.Default(self);
    }

    /// <summary>
    /// If pCreateJob points at the WM_COPYDATA payload, that data is valid only while the message
    /// is handled, so the path must be copied out before returning.
    /// </summary>
    public void OnCreateSendJobInfo(ST_RESTORE_OPEN_CREATE_EDIT_JOB* pCreateJob)
    {
        fixed (CJalmeTraDlg* self = &this) Module1.CreateJobDlgOnCreateSendJobInfo(self, pCreateJob);
    }

    public void OnEditSendJobInfo(ST_RESTORE_OPEN_CREATE_EDIT_JOB* pEditJob)
    {
        fixed (CJalmeTraDlg* self = &this) Module1.CreateJobDlgOnEditSendJobInfo(self, pEditJob);
    }
}

/// <summary>
/// The derived sheet is 40284 bytes, 40 more than this one. Its five page pointers start at +40264
/// and take 5 × 4 = 20 bytes, ending exactly at 40284.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 40244)]
internal struct CDravilixSimplePropertySheet
{
}

// +40260 the restore job file's path; +40264 the five pages
[StructLayout(LayoutKind.Explicit, Size = 40284)]
internal struct CDravilixImapSRSheet
{
}

[StructLayout(LayoutKind.Explicit, Size = 4644)]
internal struct CDravilixPropertyWindowLeft
{
}

[StructLayout(LayoutKind.Explicit, Size = 4308)]
internal struct CDravilixSimpleDialog
{
}

/// <summary>
/// At 1304 bytes, this page ends exactly where the mailbox-map page keeps its checking flag
/// (+1304). That flag is the first field after the base page.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 1304)]
internal struct CDravilixSimplePropertyPage
{
}

[StructLayout(LayoutKind.Explicit, Size = 24504)]
internal struct CDravilixImapSRSourcePSTPage
{
}

// +1304 1 while a server check runs
[StructLayout(LayoutKind.Explicit, Size = 12040)]
internal struct CDravilixImapSRSourcePSTToImapMailboxMapPage
{
}

[StructLayout(LayoutKind.Explicit, Size = 17704)]
internal struct CDravilixImapSRSettingsPage
{
}

[StructLayout(LayoutKind.Explicit, Size = 9540)]
internal struct CDravilixImapSRStatusPage
{
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct CDravilixImapSRFilterPage
{
    public CBCGPPropertyPage m_base;
    public byte m_bKillActive, m_bMultiTo, m_bFolderName;
    public COleDateTime m_DateFrom, m_DateTo;
    public CBCGPComboBox m_btnDateRange, m_btnFolderName;
    public CBCGPButton m_btnAdd, m_checkBoxMultiTo, m_checkBoxFolderName;
    public CListCtrl m_editFolderName;
    public CBCGPEdit m_editFolderNameText;
    public CBCGPGridCtrl m_gridCtrlDataTo;

    public static AFX_MSGMAP* GetThisMessageMap() => Module1.FilterPageGetThisMessageMap();

    public CWnd* GetDlgItem(int nID) => Mfc.GetDlgItem(FromHandle(m_base.m_hWnd), nID);

    public void GetListStrTo(CList* list) => Module1.ListAddWindowItems(list, m_gridCtrlDataTo.m_hWnd);

    public void GetListStrFolderName(CList* list) => Module1.ListAddWindowItems(list, m_editFolderName.m_hWnd);

    public int BaseOnKillActive()
    {
        fixed (CDravilixImapSRFilterPage* self = &this) return CPropertyPageOnKillActive(self);
    }

    public int BaseOnSetActive()
    {
        fixed (CDravilixImapSRFilterPage* self = &this) return CPropertyPageOnSetActive(self);
    }
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct CDlgDravilixImapRestoreEditFilter
{
    public CBCGPDialog m_base;
    public byte m_bMultiTo, m_bFolderName;
    public COleDateTime m_DateFrom, m_DateTo;
    public CBCGPComboBox m_btnDateRange, m_btnFolderName;
    public CBCGPButton m_btnAdd, m_checkBoxMultiTo, m_checkBoxFolderName;
    public CListCtrl m_editFolderName;
    public CBCGPEdit m_editFolderNameText;
    public CBCGPGridCtrl m_gridCtrlDataTo;
    public Ptr32<ST_IMAP_RESTORE_JOB> m_pstJob;

    public static AFX_MSGMAP* GetThisMessageMap() => Module1.EditFilterGetThisMessageMap();

    public CWnd* GetDlgItem(int nID) => Mfc.GetDlgItem(FromHandle(m_base.m_hWnd), nID);

    public void GetListStrTo(CList* list) => Module1.ListAddWindowItems(list, m_gridCtrlDataTo.m_hWnd);

    public void GetListStrFolderName(CList* list) => Module1.ListAddWindowItems(list, m_editFolderName.m_hWnd);

    public void BaseDestructor() => DestroyWindow(m_base.m_hWnd);
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct CDlgDravilixImapRestoreEditJob
{
    public CBCGPDialog m_base;
    public CBCGPButton m_btnSetting, m_checkBoxSSL;
    public CBCGPEdit m_editPassword;
    public CString m_strIPAddress, m_strID;
    public int m_bUserAccountReadOnly, m_bUserAccountFullControl, m_nProtocol, m_nConnectionTimeout, m_bChecking;
    public Ptr32<ST_IMAP_RESTORE_JOB> m_pstJob;

    public static AFX_MSGMAP* GetThisMessageMap() => Module1.EditJobGetThisMessageMap();

    public CWnd* GetDlgItem(int nID) => Mfc.GetDlgItem(FromHandle(m_base.m_hWnd), nID);
}

[StructLayout(LayoutKind.Sequential)]
internal unsafe struct CDlgDravilixImapRestoreJobEditSetting
{
    public CBCGPDialog m_base;
    public CBCGPComboBox m_editCreateTemp, m_editError, m_editDuplicated, m_editMsgFile, m_checkBoxMailStorage;
    public CBCGPEdit m_editTempFolder, m_editErrorFolder, m_editDuplicateFolder;
    public CBCGPButton m_checkBoxDeleteMessage, m_log_checkBox;
    public int m_bDeleteMessage, m_nLogLevel_combobox, m_nLogSize;
    public CString m_strTempFolder, m_strErrorFolder, m_strDuplicateFolder;
    public Ptr32<ST_IMAP_RESTORE_JOB> m_pstJob;

    public int UpdateData(int bSaveAndValidate)
    {
        fixed (CDlgDravilixImapRestoreJobEditSetting* self = &this) return Mfc.UpdateData(self, bSaveAndValidate);
    }

    public void BaseDestructor() => DestroyWindow(m_base.m_hWnd);
}
