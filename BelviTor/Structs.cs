// BelviTor's own structs: the sizes the code allocates them with, named fields where a
// line of the code names them, at the offsets the other files use.
using System.Runtime.InteropServices;

/// <summary>
/// The struct holds only the CWinApp base, so a CBelviTorApp* can serve where MFC expects the
/// application object.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct CBelviTorApp
{
    public CWinApp m_base;
}

// +168 the WM_COPYDATA request being served, +176 the icon
[StructLayout(LayoutKind.Explicit, Size = 180)]
internal struct CBelviTorDlg
{
    /// <summary>
    /// +32 is where CWnd keeps the handle that PostMessageW and EndDialog act on.
    /// </summary>
    [FieldOffset(32)] public int m_hWnd;
}

[StructLayout(LayoutKind.Explicit, Size = 168)]
internal struct CAboutDlg
{
}

// +32 m_pMainWnd, +68 its CDlgThreadRestoreAllMailboxes
[StructLayout(LayoutKind.Explicit, Size = 72)]
internal struct CThreadRestoreImapMailboxes
{
}

// +32 m_pMainWnd, +68 restore type, +72 PST, +76 MSG, +80 EML, +84 MBOX, +88 OLM dialog
[StructLayout(LayoutKind.Explicit, Size = 92)]
internal struct CThreadRestoreSingleImapUserMailbox
{
}

// +196 the handle of the single-mailbox thread it waits for
[StructLayout(LayoutKind.Explicit, Size = 200)]
internal struct CDlgThreadRestoreAllMailboxes
{
}

// The restore dialogs: +208 log manager, +212 the source reader's holder, +284 worker pool,
// +288 duplicate manager, +292 log pool; the MSG and EML dialogs have no reader holder and
// keep the others 4 bytes lower.
[StructLayout(LayoutKind.Explicit, Size = 25120)]
internal struct CDlgThreadRestorePSTinSingleMailbox
{
}

[StructLayout(LayoutKind.Explicit, Size = 25120)]
internal struct CDlgThreadRestoreOLMinSingleMailbox
{
}

[StructLayout(LayoutKind.Explicit, Size = 25120)]
internal struct CDlgThreadRestoreMBOXinSingleMailbox
{
}

/// <summary>
/// The MSG and EML dialogs are 8 bytes smaller than the PST, OLM and MBOX dialogs.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 25112)]
internal struct CDlgThreadRestoreMSGinSingleMailbox
{
}

[StructLayout(LayoutKind.Explicit, Size = 25112)]
internal struct CDlgThreadRestoreEMLinSingleMailbox
{
}

// +0 count, +4 items[40], +164 wait interval, +168 their events[40], +328 CMultiLock*
[StructLayout(LayoutKind.Explicit, Size = 332)]
internal struct CSCExportMultiItemThread
{
}

// +0 count, +4 items[100], +404 their events[100], +804 CMultiLock*
[StructLayout(LayoutKind.Explicit, Size = 808)]
internal struct CSCDuplicateItemLogThread
{
}

// +0 gcroot<MailMessage>, +4 gcroot<IAsyncResult> (its work), +52 CEvent (signalled = free)
[StructLayout(LayoutKind.Explicit, Size = 168)]
internal struct ST_MULTI_PROCESS
{
}

// +4 CEvent (signalled = free)
[StructLayout(LayoutKind.Explicit, Size = 20)]
internal struct ST_DUPLICATE_ITEM_MULTI_PROCESS
{
}

// +16 CSCDuplicateItemLogThread*, +60 the mailbox folder's items, +72 the items restored,
// +84 log in the pool, +85 folder items loaded, +88 items restored
[StructLayout(LayoutKind.Explicit, Size = 92)]
internal struct CSCDuplicateItemDataManager
{
}

// +0 gcroot<HashSet<string>>: the items' keys
[StructLayout(LayoutKind.Explicit, Size = 12)]
internal struct ST_ALL_DUPLICATE_ITEM_DATA
{
}

[StructLayout(LayoutKind.Explicit, Size = 4)]
internal struct ST_TABLE_DUPLICATE_ITEM_DATA
{
}

[StructLayout(LayoutKind.Explicit, Size = 40)]
internal struct ST_SEND_RESTORE_JOB_FOLDER_ITEM_DETAIL
{
}

// The restore log: +0 its file, +4 lines written by the log pool
[StructLayout(LayoutKind.Explicit, Size = 8)]
internal struct CSCRestoreLogManager
{
    [FieldOffset(0)] public CString strLogFile;
    /// <summary>
    /// This is a one-byte bool; with the 4-byte file string the struct is 8 bytes.
    /// </summary>
    [FieldOffset(4)] public bool bInPool;
}

// +0 the job's name, +4 its file
[StructLayout(LayoutKind.Explicit, Size = 80)]
internal struct ST_RESTORE_JOB_NAME
{
}

// The restore job as JalmeTra.exe writes it.
[StructLayout(LayoutKind.Explicit, Size = 496)]
internal struct ST_IMAP_RESTORE_JOB
{
    [FieldOffset(8)] public CString strIPAddress;
    /// <summary>
    /// Offsets 12, 16 and 28 are filled by RestoreJobLoad through RestoreJobIntFields, not by these
    /// names.
    /// </summary>
    [FieldOffset(12)] public int nProtocol;
    [FieldOffset(16)] public int bSSL;
    [FieldOffset(20)] public CString strID;
    [FieldOffset(24)] public CString strPassword;
    [FieldOffset(28)] public int nConnectionTimeout;
    /// <summary>
    /// The list holds the 72-byte sources by address, and RestoreJobDestruct frees them.
    /// </summary>
    [FieldOffset(44)] public CList listSource;
    /// <summary>
    /// At 432, the filter's 48 bytes end at 480, within the 496 allocated.
    /// </summary>
    [FieldOffset(432)] public ST_IMAP_RESTORE_FILTER stFilter;
}

// nListStrTo: the date ranges ("from\tto"); listFolderName: the folder names.
[StructLayout(LayoutKind.Explicit, Size = 48)]
internal struct ST_IMAP_RESTORE_FILTER
{
    [FieldOffset(0)] public int bMultiTo;
    /// <summary>
    /// This is a one-byte bool, read through Serialize rather than LoadInt.
    /// </summary>
    [FieldOffset(4)] public bool bMultiDateInclude;
    /// <summary>
    /// This is a 32-bit pointer that stays zero until RestoreJobLoad allocates the list.
    /// </summary>
    [FieldOffset(8)] public Ptr32<CList> nListStrTo;
    [FieldOffset(12)] public int bFolderName;
    [FieldOffset(16)] public bool bFolderNameInclude;
    /// <summary>
    /// The list is held inline, unlike nListStrTo, so it needs no delete.
    /// </summary>
    [FieldOffset(20)] public CList listFolderName;
}

// One source of a restore job: +0 name, +4 path, three more texts, four ints, two sizes, two dates.
[StructLayout(LayoutKind.Explicit, Size = 72)]
internal struct ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME
{
}

// +0 the job, +4096 the command: 1 run, 3 pause, 4 stop
[StructLayout(LayoutKind.Explicit, Size = 4100)]
internal struct ST_RESTORE_JOB_START_STOP_PASH
{
}

// gcroot<T>: a GCHandle in 4 bytes
[StructLayout(LayoutKind.Sequential, Size = 4)] internal struct gcroot<T> where T : class { }
