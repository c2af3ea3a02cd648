// GarlaBex's own classes: native blocks of the sizes the code allocates them with. Members stay
// offsets in the code; only the sizes are fixed here.
using System.Runtime.InteropServices;

/// <summary>
/// Empty explicit-layout structs carry only a size, so an allocation of one of these reserves
/// exactly that many bytes. Changing a size changes every allocation of that type.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 400)] internal struct CDravilixExchangeMigratorApp { }
[StructLayout(LayoutKind.Explicit, Size = 13120)] internal struct CMainFrame { }
[StructLayout(LayoutKind.Explicit, Size = 36624)] internal struct CDravilixExchangeMigratorView { }
[StructLayout(LayoutKind.Explicit, Size = 128)] internal struct CDravilixExchangeMigratorDoc { }
[StructLayout(LayoutKind.Explicit, Size = 35024)] internal struct CDemoTab { }
[StructLayout(LayoutKind.Explicit, Size = 7040)] internal struct CAboutDlg { }
[StructLayout(LayoutKind.Explicit, Size = 2880)] internal struct CDravilixImageButton { }
[StructLayout(LayoutKind.Explicit, Size = 31160)] internal struct CDlgDravilixInfoBox { }
[StructLayout(LayoutKind.Explicit, Size = 32)] internal struct ST_BUTTON_PRPPERTY { }
[StructLayout(LayoutKind.Explicit, Size = 4)] internal struct ST_BUTTON_INFO { }
/// <summary>
/// This size also makes up the tail of CLeftToolBoxPane below, so a change here must be made there
/// too.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 18568)] internal struct CDlgToolBox { }
// the docking pane (CBCGPDockingControlBar, 2048 B) and, at 2048, the tool box it holds
[StructLayout(LayoutKind.Explicit, Size = 2048 + 18568)] internal struct CLeftToolBoxPane { }
[StructLayout(LayoutKind.Explicit, Size = 5736)] internal struct CDlgShowReport { }
/// <summary>
/// Log and path details share one 48-byte size, as do the two 32-byte folder records below.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 48)] internal struct ST_FAILED_ITEMS_LOG_DETAIL { }
[StructLayout(LayoutKind.Explicit, Size = 48)] internal struct ST_FAILED_ITEMS_PATH_DETAIL { }
// +0 CString folder (or source) path, +4 the list of details
[StructLayout(LayoutKind.Explicit, Size = 32)] internal struct ST_FOLDER_FAILED_ITEMS_LOG { }
[StructLayout(LayoutKind.Explicit, Size = 32)] internal struct ST_FAILED_ITEMS_PATHS { }
[StructLayout(LayoutKind.Explicit, Size = 8984)] internal struct CDlgTopLeftBackupJobDeshboard { }
[StructLayout(LayoutKind.Explicit, Size = 7400)] internal struct CDlgBackupJobDeshboard { }
[StructLayout(LayoutKind.Explicit, Size = 9092)] internal struct CDlgUpdateLicense { }
// +5264 state, +5268 CString answer of the licence server
[StructLayout(LayoutKind.Explicit, Size = 13128)] internal struct CDlgUpdateOnlineLicense { }
[StructLayout(LayoutKind.Explicit, Size = 24)] internal struct CDravilixLicenceAutoSelectCSV { }
// +0 CString HTML file, +12 the grid that writes the rows
[StructLayout(LayoutKind.Explicit, Size = 48)] internal struct CExportGriedDataInHTMLFile { }
// +0 grid window, +4 gcroot of the HTML writer, +8 TRowItemsEnum of the row being written
[StructLayout(LayoutKind.Explicit, Size = 36)] internal struct CDravilixGrid { }
// +0 window to notify, +4 CString backup directory, +16 stop request, +52 running, +56 thread handle
[StructLayout(LayoutKind.Explicit, Size = 64)] internal struct CRefreshBackupDirectoryThread { }
// +0 CEvent, +16 CMultiLock*, +24 sleep between waits in ms
[StructLayout(LayoutKind.Explicit, Size = 28)] internal struct CSCSingleThreadLock { }
// CList<T*, T*> and CList<CString, LPCTSTR>: +4 head, +8 tail, +12 count, +16 free, +20 blocks, +24 block size
[StructLayout(LayoutKind.Explicit, Size = 28)] internal struct TDataList { }
/// <summary>
/// These two lists and TRowItemsEnum are the same 28-byte CList layout described above for
/// TDataList, so their sizes must stay equal to it.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 28)] internal struct TFailedItemsLogList { }
[StructLayout(LayoutKind.Explicit, Size = 28)] internal struct TFailedItemsPathList { }
[StructLayout(LayoutKind.Explicit, Size = 28)] internal struct TRowItemsEnum { }
