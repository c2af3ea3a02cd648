// PelmeDor's own structs: the sizes the code frees them with or its offsets reach, named fields
// where a line of the code names them, at the offsets the pointer files use.
using System;
using System.Runtime.InteropServices;

// A window handle as Module1.JobPages.cs reads it (IntPtr) in the 4-byte slot at +32.
[StructLayout(LayoutKind.Sequential)]
internal struct Hwnd32
{
    /// <summary>
    /// The handle is four bytes and is widened to IntPtr on read. These layouts assume 32-bit
    /// pointers throughout.
    /// </summary>
    public int value;

    public static implicit operator IntPtr(Hwnd32 h) => (IntPtr)h.value;
}

// A control member of a dialog: only its window handle is read.
[StructLayout(LayoutKind.Explicit, Size = 36)]
internal struct CtlWnd
{
    /// <summary>
    /// CPelmeDorDlg keeps its handle at +32 too; 32 + 4 gives the size of 36.
    /// </summary>
    [FieldOffset(32)] public Hwnd32 m_hWnd;
}

// Module1.JobPages.cs's CList<T*> by value: a node "pointer" is a 4-byte slot whose pNext is the node's first field.
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct GridItemList
{
    /// <summary>
    /// Offsets are vptr +0, head +4, tail +8, count +12, free +16 and blocks +20, 24 bytes in all.
    /// </summary>
    public int vptr;
    public CNode m_pNodeHead, m_pNodeTail;
    public int m_nCount;
    public CNode m_pNodeFree;
    public CNode m_pBlocks;

    [StructLayout(LayoutKind.Sequential)]
    internal struct CNode
    {
        public int value;

        /// <summary>
        /// This reads the first 4 bytes at the node's address. Test the node against null first,
        /// since a value of 0 has nothing to read.
        /// </summary>
        public CNode pNext => *(CNode*)value;

        public static implicit operator CNode(void* p) => new CNode { value = (int)p };

        public static implicit operator int(CNode p) => p.value;

        /// <summary>
        /// The pointer is cut to 32 bits before the compare. == null holds exactly when value is 0.
        /// </summary>
        public static bool operator ==(CNode a, void* b) => a.value == (int)b;

        public static bool operator !=(CNode a, void* b) => a.value != (int)b;

        /// <summary>
        /// Equals and GetHashCode both go by value, so they agree.
        /// </summary>
        public override bool Equals(object o) => o is CNode n && n.value == value;

        public override int GetHashCode() => value;
    }
}

/// <summary>
/// This has the same 24-byte layout as GridItemList, with its own node type.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct DateRangeList
{
    public int vptr;
    public CNode m_pNodeHead, m_pNodeTail;
    public int m_nCount;
    public CNode m_pNodeFree;
    public CNode m_pBlocks;

    [StructLayout(LayoutKind.Sequential)]
    internal struct CNode
    {
        public int value;

        public CNode pNext => *(CNode*)value;

        public static implicit operator CNode(void* p) => new CNode { value = (int)p };

        public static implicit operator int(CNode p) => p.value;

        public static bool operator ==(CNode a, void* b) => a.value == (int)b;

        public static bool operator !=(CNode a, void* b) => a.value != (int)b;

        public override bool Equals(object o) => o is CNode n && n.value == value;

        public override int GetHashCode() => value;
    }
}

// CTempBuffer<char>, CTempBuffer<wchar_t>: the buffer, then the fixed space; a handle holder; gcroot<String^>
[StructLayout(LayoutKind.Explicit, Size = 260)] internal struct CTempBufferA { }
/// <summary>
/// Both sizes are a 4-byte buffer pointer plus 256 characters: 4 + 256 = 260 for char, and 4 + 512
/// = 516 for wchar_t.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 516)] internal struct CTempBufferW { }
[StructLayout(LayoutKind.Explicit, Size = 4)] internal struct CHandle { }
/// <summary>
/// handle holds a GCHandle as an int, written by Module1.Main.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 4)] internal struct gcroot { [FieldOffset(0)] public int handle; }

// The request another program sends with WM_COPYDATA 1433 (create) or 1432 (edit): the job file, then the credential type (1000: a list of mailboxes).
[StructLayout(LayoutKind.Sequential)]
internal unsafe struct ST_OPEN_CREATE_EDIT_JOB
{
    /// <summary>
    /// The path is 260 UTF-16 characters, 520 bytes, and is read up to its first NUL.
    /// nCredentialType follows at +520, making 524 bytes in all.
    /// </summary>
    public fixed char szJobFilePath[260];
    public int nCredentialType;
}

// +0 password (1000), +4 user (1003), +8 server (1002 / 1088), +12 port, +16 override, +20 new mails from, +24 folder transfer limit
[StructLayout(LayoutKind.Explicit, Size = 28)]
internal struct ST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE
{
    /// <summary>
    /// Each CString is one 4-byte slot. bOverride takes 1 byte, then 3 bytes of padding reach +20;
    /// 24 + 4 = 28.
    /// </summary>
    [FieldOffset(0)] public CString strPassword;
    [FieldOffset(4)] public CString strUser;
    [FieldOffset(8)] public CString strServer;
    [FieldOffset(12)] public int nPort;
    [FieldOffset(16)] public bool bOverride;
    [FieldOffset(20)] public CString strNewMailsFrom;
    [FieldOffset(24)] public int nFolderTransferLimit;
}

// The filter's e-mail addresses: a list the job points to.
[StructLayout(LayoutKind.Sequential)]
internal struct ST_MAIL_FILTER
{
    /// <summary>
    /// This is a 4-byte pointer; the list itself lives apart from the job.
    /// </summary>
    public Ptr32<CList> m_pEmailAddressList;
}

[StructLayout(LayoutKind.Explicit, Size = 704)]
internal struct ST_IMAP_MIGRATION_JOB
{
    /// <summary>
    /// In create mode OK fills this from the create-job tab. In edit mode it comes from the job
    /// file.
    /// </summary>
    [FieldOffset(0)] public int m_nCredentialType;
    /// <summary>
    /// The server info spans +4 to +31, so the backup directory starts at 4 + 28 = 32.
    /// </summary>
    [FieldOffset(4)] public ST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE m_stServerInfo;
    [FieldOffset(32)] public CString m_strBackupDirectory;
    [FieldOffset(36)] public int m_nDirectoryOption;
    [FieldOffset(40)] public ST_MAIL_FILTER m_objMailFilter;
    [FieldOffset(44)] public Ptr32<CList> m_arrDateList;
    /// <summary>
    /// Four one-byte flags sit at +48 to +51, and the next int is aligned at +52.
    /// </summary>
    [FieldOffset(48)] public bool chEnableEmailAddress;
    [FieldOffset(49)] public bool chEmailAddressFilterInclude;
    [FieldOffset(50)] public bool chEnableDateBased;
    [FieldOffset(51)] public bool chDateBasedInclude;
    [FieldOffset(52)] public int nMultiDateOption;
    [FieldOffset(56)] public int chOption;
    [FieldOffset(60)] public int chSkipPreviousFailed;
    [FieldOffset(64)] public int chMessageOption;
    [FieldOffset(68)] public int chFileProcOption;
    [FieldOffset(72)] public int m_nSchedulerOption;
    [FieldOffset(76)] public int m_nSchedulerJob;
    [FieldOffset(80)] public Ptr32<CList> m_pMailboxList;
    /// <summary>
    /// +84 to +639 carry no named field here. They still count toward the 704 bytes
    /// Module1.Start.cs allocates.
    /// </summary>
    [FieldOffset(640)] public int m_nSubject;
    [FieldOffset(644)] public int m_nFrom;
    [FieldOffset(648)] public int m_nTo;
    [FieldOffset(652)] public int m_nCC;
    /// <summary>
    /// +656 to +683 and +688 to +691 are unnamed too; 700 + 4 = 704.
    /// </summary>
    [FieldOffset(684)] public int m_nTOFileCreation;
    [FieldOffset(692)] public int m_nThreads;
    [FieldOffset(696)] public int m_nConnectioTimeOut;
    [FieldOffset(700)] public int m_nLogLevel;
}

[StructLayout(LayoutKind.Explicit, Size = 24)] internal struct ST_FILTER_DATE_RANGE { }
[StructLayout(LayoutKind.Explicit, Size = 4)] internal struct ST_OPEN_SCHDULAR { }
[StructLayout(LayoutKind.Explicit, Size = 4)] internal struct ST_OPEN_SCHDULAR_GUI_THEME { }
[StructLayout(LayoutKind.Explicit, Size = 80)] internal struct ST_JOB_NAME { }
[StructLayout(LayoutKind.Explicit, Size = 64)] internal struct ST_LIST_JOB_NAME { }
[StructLayout(LayoutKind.Explicit, Size = 72)] internal struct ST_BACKUP_DIRECTORY_NAME { }
[StructLayout(LayoutKind.Explicit, Size = 64)] internal struct ST_LIST_BACKUP_DIRECTORY_NAME { }
[StructLayout(LayoutKind.Explicit, Size = 8)] internal struct ST_CSV_FILE_LINE_DATA { }
[StructLayout(LayoutKind.Explicit, Size = 32)] internal struct ST_BUTTON_PRPPERTY { }

// +0 the last error after the mutex was made (183: another instance has it), +4 the mutex
[StructLayout(LayoutKind.Explicit, Size = 8)] internal struct CSingleInstanceApp { }
[StructLayout(LayoutKind.Explicit, Size = 7320)] internal struct CCheckBoxBCGPGridCtrl { }
[StructLayout(LayoutKind.Explicit, Size = 44)] internal struct CDravilixCSVFileReadWrite { }
[StructLayout(LayoutKind.Explicit, Size = 16)] internal struct CFileLarge { }

/// <summary>
/// CWinApp fills +0 to +407, and the 8-byte single-instance block ends the app: 408 + 8 = 416.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 416)] internal struct CPelmeDorApp { [FieldOffset(0)] public CWinApp m_base; [FieldOffset(408)] public CSingleInstanceApp m_singleInstance; }
/// <summary>
/// This is 24 bytes larger than CDravilixSimpleDialog (5288 - 5264).
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 5288)] internal struct CPelmeDorDlg { [FieldOffset(32)] public int m_hWnd; }
[StructLayout(LayoutKind.Explicit, Size = 5264)] internal struct CAboutDlg { }
/// <summary>
/// 5264 must equal the size given in SimpleDialogClass's record. The pages below start their own
/// fields at +5264, right after this base.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 5264)] internal struct CDravilixSimpleDialog { }
[StructLayout(LayoutKind.Explicit, Size = 4644)] internal struct CDravilixPropertyWindowLeft { }
[StructLayout(LayoutKind.Explicit, Size = 4160)] internal struct CDlgTest { }
[StructLayout(LayoutKind.Explicit, Size = 88108)] internal struct CEditJobTab { }
/// <summary>
/// Module1.Start.cs reads the credential type at +97984, the last int.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 97988)] internal struct CCreateJobTab { }

[StructLayout(LayoutKind.Explicit, Size = 27016)] internal struct CDlgDravilixImapMultipleMailboxes { }
[StructLayout(LayoutKind.Explicit, Size = 13224)] internal struct CDlgDravilixImapOffice365MultipleMailboxes { }
[StructLayout(LayoutKind.Explicit, Size = 11088)] internal struct CDlgDravilixImapExchangeSingleMailBox { }
[StructLayout(LayoutKind.Explicit, Size = 13992)] internal struct CDlgDravilixImapSingleMailBox { }
[StructLayout(LayoutKind.Explicit, Size = 5280)] internal struct CDlgDravilixImapOffice365SingleMailBox { }
[StructLayout(LayoutKind.Explicit, Size = 21536)] internal struct CDlgDravilixImapJobEditSetting { }
[StructLayout(LayoutKind.Explicit, Size = 15536)] internal struct CDlgEditBackupDirectory { }

[StructLayout(LayoutKind.Explicit, Size = 5296)]
internal struct CDlgJobCradencial
{
    [FieldOffset(5264)] public Ptr32<CDlgDravilixImapSingleMailBox> m_pDlgImapCredential;
    [FieldOffset(5268)] public Ptr32<CDlgDravilixImapMultipleMailboxes> m_pDlgCredentialList;
    /// <summary>
    /// 5292 + 4 = 5296, the struct's size.
    /// </summary>
    [FieldOffset(5292)] public int m_nCredentialType;
}

[StructLayout(LayoutKind.Explicit, Size = 5296)] internal struct CDlgEditJobCradencial { }

[StructLayout(LayoutKind.Explicit, Size = 19104)]
internal struct CDlgEditJobFilter
{
    [FieldOffset(5264)] public int bEmailAddress;
    [FieldOffset(5268)] public int bDateBased;
    [FieldOffset(5272)] public CtlWnd m_btnAddEmail;
    [FieldOffset(8136)] public CtlWnd m_cListFrom;
    [FieldOffset(12728)] public CtlWnd m_cmbEmailAddressInclude;
    [FieldOffset(15408)] public CtlWnd m_cmbDateCreaterion;
    [FieldOffset(16136)] public CtlWnd m_btnAddDate;
    [FieldOffset(16264)] public CtlWnd m_cmbDateCriteria;
    [FieldOffset(16392)] public CtlWnd m_cmbDateInclude;
    [FieldOffset(19072)] public ATL.COleDateTime m_dtFrom;
    [FieldOffset(19084)] public ATL.COleDateTime m_dtTo;
    /// <summary>
    /// 19100 + 4 = 19104, the struct's size.
    /// </summary>
    [FieldOffset(19100)] public int m_bIsMultiple;
}

// laid out as the edit filter page
[StructLayout(LayoutKind.Explicit, Size = 26128)]
internal struct CDlgJobFilter
{
    /// <summary>
    /// The 26128 - 19104 = 7024 bytes after m_bIsMultiple carry no named field.
    /// </summary>
    [FieldOffset(5264)] public int bEmailAddress;
    [FieldOffset(5268)] public int bDateBased;
    [FieldOffset(5272)] public CtlWnd m_btnAddEmail;
    [FieldOffset(8136)] public CtlWnd m_cListFrom;
    [FieldOffset(12728)] public CtlWnd m_cmbEmailAddressInclude;
    [FieldOffset(15408)] public CtlWnd m_cmbDateCreaterion;
    [FieldOffset(16136)] public CtlWnd m_btnAddDate;
    [FieldOffset(16264)] public CtlWnd m_cmbDateCriteria;
    [FieldOffset(16392)] public CtlWnd m_cmbDateInclude;
    [FieldOffset(19072)] public ATL.COleDateTime m_dtFrom;
    [FieldOffset(19084)] public ATL.COleDateTime m_dtTo;
    [FieldOffset(19100)] public int m_bIsMultiple;
}

[StructLayout(LayoutKind.Explicit, Size = 21536)]
internal struct CDlgJobSettings
{
    [FieldOffset(5264)] public int bLogEvent;
    /// <summary>
    /// Each combo field is read only for its handle. The combos lie 2680 bytes apart (7952 - 5272),
    /// and the bytes between them are unnamed.
    /// </summary>
    [FieldOffset(5272)] public CtlWnd m_cmbSubject;
    [FieldOffset(7952)] public CtlWnd m_cmbFrom;
    [FieldOffset(10632)] public CtlWnd m_cmbTo;
    [FieldOffset(13312)] public CtlWnd m_cmbCC;
    [FieldOffset(15992)] public int m_nLogLevel;
    [FieldOffset(16000)] public CtlWnd m_cmbTOCreation;
    [FieldOffset(18680)] public CString m_strValue1;
    [FieldOffset(18684)] public CString m_strValue2;
    [FieldOffset(18688)] public CString m_strValue3;
    /// <summary>
    /// The edit controls are packed one CtlWnd, 36 bytes, apart: 18692, 18728, 18764 and so on up
    /// to 18872.
    /// </summary>
    [FieldOffset(18692)] public CtlWnd m_editValue1;
    [FieldOffset(18728)] public CtlWnd m_editValue2;
    [FieldOffset(18764)] public CtlWnd m_editValue3;
    [FieldOffset(18800)] public CtlWnd m_editLog;
    [FieldOffset(18836)] public CtlWnd m_editThreads;
    [FieldOffset(18872)] public CtlWnd m_editConnectionTimeOut;
    [FieldOffset(21528)] public int m_nConnectioTimeOut;
    /// <summary>
    /// 21532 + 4 = 21536, the struct's size.
    /// </summary>
    [FieldOffset(21532)] public int m_nThreads;
}

[StructLayout(LayoutKind.Explicit, Size = 5284)]
internal struct CDlgJobItemsOption
{
    [FieldOffset(5264)] public int bOption;
    [FieldOffset(5268)] public int bSkipPreviousFailed;
    [FieldOffset(5272)] public int m_nMessageOption;
    [FieldOffset(5276)] public int m_nSelectFileOption;
}

[StructLayout(LayoutKind.Explicit, Size = 8136)]
internal struct CDlgJobScheduler
{
    [FieldOffset(5264)] public int m_nOptionUser;
    [FieldOffset(5268)] public CtlWnd m_cmbJobList;
}

[StructLayout(LayoutKind.Explicit, Size = 5280)]
internal struct CDlgEditJobScheduler
{
    [FieldOffset(5264)] public int m_nOptionFilebased;
}

[StructLayout(LayoutKind.Explicit, Size = 15536)]
internal struct CDlgJobAddBackupDirectory
{
    [FieldOffset(5264)] public int m_nDirectoryOption;
    [FieldOffset(12664)] public CtlWnd m_editBackupDirectory;
}

[StructLayout(LayoutKind.Explicit, Size = 5308)]
internal struct CDlgMailboxValidate
{
    [FieldOffset(5264)] public CtlWnd m_ctrlProgress;
    /// <summary>
    /// m_bValidating follows the progress control directly: 5264 + 36 = 5300.
    /// </summary>
    [FieldOffset(5300)] public int m_bValidating;
}

[StructLayout(LayoutKind.Explicit, Size = 4160)] internal struct CDlgOpenScheduler { }

[StructLayout(LayoutKind.Explicit, Size = 5336)]
internal struct CDlgDravilixImapAddBackupDir
{
    [FieldOffset(5264)] public CtlWnd m_editBackupPath;
    /// <summary>
    /// The button starts at 5264 + 36 = 5300 and ends the struct at 5300 + 36 = 5336.
    /// </summary>
    [FieldOffset(5300)] public CtlWnd m_btnBrowse;
}

// laid out as the single mailbox dialog
[StructLayout(LayoutKind.Explicit, Size = 13992)]
internal struct CDlgDravilixImapAddNewMailBox
{
    /// <summary>
    /// This matches CDlgDravilixImapSingleMailBox's 13992 bytes. The three CStrings are 4-byte
    /// slots at +5268 to +5279.
    /// </summary>
    [FieldOffset(5264)] public int m_nPortNumber;
    [FieldOffset(5268)] public CString m_strServer;
    [FieldOffset(5272)] public CString m_strPassword;
    [FieldOffset(5276)] public CString m_strUserName;
    [FieldOffset(5280)] public CtlWnd m_chkOverride;
    [FieldOffset(8144)] public CString m_strNewMailsFromDate;
    [FieldOffset(8148)] public int m_nFolderTransferLimit;
    [FieldOffset(8184)] public CtlWnd m_cmbEncryption;
    [FieldOffset(11088)] public CtlWnd m_cmbAuthentication;
}
