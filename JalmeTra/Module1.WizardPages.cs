/*
 * Builds the handlers for a set of MFC wizard pages and sheets that fill a restore-job structure,
 * saves and loads backup-directory records to an archive, and supplies the C++/CLI module start-up
 * and unload support. Each page binds its dialog controls to members at fixed byte offsets in
 * DoDataExchange. Other handlers later read the window handle stored 32 bytes past a bound control
 * member, so a member's offset and those handle reads must move together. The simple sheet and the
 * simple dialog each keep border-line flags and one solid brush. Their SetBorderLines methods
 * replace that brush, and their OnCtlColor handlers return it for two static controls. The runtime
 * region counts loaded app domains and tears down the default domain only when the count reaches
 * zero.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

internal partial class Module1 {
    #region JalmeTraDravilixImapSRSettingsPage.cpp
    /// <summary>
    /// Binds each control ID to a member at a fixed offset: DDX_Control attaches a control object,
    /// while DDX_Text moves an int or CString in the direction pDX gives. Handlers read the handle
    /// 32 bytes past a control member, so control 1063 at +1312 is read back through +1344 in
    /// SettingsPageGetJobSetting. These offsets must stay in step with those reads.
    /// </summary>
    internal static unsafe void SettingsPageDoDataExchange(CDravilixImapSRSettingsPage* page, CDataExchange* pDX) {
        DDX_Control(pDX, 1063, (CWnd*)((nint)page + 1312));
        DDX_Control(pDX, 1064, (CWnd*)((nint)page + 3992));
        DDX_Control(pDX, 1067, (CWnd*)((nint)page + 6672));
        DDX_Control(pDX, 1068, (CWnd*)((nint)page + 9352));
        DDX_Text(pDX, 1070, (int*)((nint)page + 12032));
        DDX_Control(pDX, 1069, (CWnd*)((nint)page + 12040));
        DDX_Text(pDX, 1072, (CString*)((nint)page + 14720));
        DDX_Text(pDX, 1073, (CString*)((nint)page + 14724));
        DDX_Text(pDX, 1074, (CString*)((nint)page + 14728));
        DDX_Control(pDX, 1072, (CWnd*)((nint)page + 14736));
        DDX_Control(pDX, 1073, (CWnd*)((nint)page + 15208));
        DDX_Control(pDX, 1074, (CWnd*)((nint)page + 15680));
        DDX_Control(pDX, 1071, (CWnd*)((nint)page + 16152));
        DDX_Control(pDX, 1078, (CWnd*)((nint)page + 16624));
        DDX_Control(pDX, 1057, (CWnd*)((nint)page + 17096));
        DDX_Control(pDX, 1060, (CWnd*)((nint)page + 17224));
        DDX_Text(pDX, 1075, (int*)((nint)page + 17696));
        DDX_Text(pDX, 1077, (int*)((nint)page + 17700));
    }
    /// <summary>
    /// Left empty, so the base OnOK handling never runs for this page.
    /// </summary>
    internal static unsafe void SettingsPageOnOK(CDravilixImapSRSettingsPage* page) {
    }
    /// <summary>
    /// Left empty, so the base OnCancel handling never runs for this page.
    /// </summary>
    internal static unsafe void SettingsPageOnCancel(CDravilixImapSRSettingsPage* page) {
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool SettingsPageGetJobSetting(CDravilixImapSRSettingsPage* page, ST_IMAP_RESTORE_JOB* objST_IMAP_RESTORE_JOB) {
        // UpdateData with 1 pulls the control contents into the DDX_Text members first; without it
        // the values copied below would be stale. Each of the four combo selections is stored as
        // CB_GETCURSEL plus one, so index 0 becomes 1 and no selection (CB_ERR, -1) becomes 0.
        UpdateData(page, 1);
        *(int*)((nint)objST_IMAP_RESTORE_JOB + 368) = SendMessageW((HWND__*)*(int*)((nint)page + 1344), CB_GETCURSEL, 0u, 0) + 1;
        *(int*)((nint)objST_IMAP_RESTORE_JOB + 372) = SendMessageW((HWND__*)*(int*)((nint)page + 4024), CB_GETCURSEL, 0u, 0) + 1;
        *(int*)((nint)objST_IMAP_RESTORE_JOB + 376) = SendMessageW((HWND__*)*(int*)((nint)page + 6704), CB_GETCURSEL, 0u, 0) + 1;
        *(int*)((nint)objST_IMAP_RESTORE_JOB + 380) = SendMessageW((HWND__*)*(int*)((nint)page + 9384), CB_GETCURSEL, 0u, 0) + 1;
        *(int*)((nint)objST_IMAP_RESTORE_JOB + 428) = *(int*)((nint)page + 12032);
        // The flag at +412 is 1 only when the combo bound at +12040 (handle at +12072) has index 1
        // selected. Any other index, including no selection, gives 0. Next, +424 is copied as is,
        // and +420 is the page value times 60000, so 3 becomes 180000.
        if (SendMessageW((HWND__*)*(int*)((nint)page + 12072), CB_GETCURSEL, 0u, 0) == 1) {
            *(int*)((nint)objST_IMAP_RESTORE_JOB + 412) = 1;
        }
        else {
            *(int*)((nint)objST_IMAP_RESTORE_JOB + 412) = 0;
        }
        *(int*)((nint)objST_IMAP_RESTORE_JOB + 424) = *(int*)((nint)page + 17696);
        *(int*)((nint)objST_IMAP_RESTORE_JOB + 420) = *(int*)((nint)page + 17700) * 60000;
        *(int*)((nint)objST_IMAP_RESTORE_JOB + 4) = 0;
        // Field +4 is reset to 0 and set to 1 only when the check box bound at +17096 reports
        // BST_CHECKED (1). The indeterminate state (2) counts as unchecked.
        if (SendMessageW((HWND__*)*(int*)((nint)page + 17128), BM_GETCHECK, 0u, 0) == 1) {
            *(int*)((nint)objST_IMAP_RESTORE_JOB + 4) = 1;
        }
        // Always returns true; no path in this method reports failure.
        return true;
    }
    /// <summary>
    /// Sets the byte at +1304 to 1 on every deactivation. The base call then runs UpdateData
    /// validation, and its result decides whether the page may be left.
    /// </summary>
    internal static unsafe int SettingsPageOnKillActive(CDravilixImapSRSettingsPage* page) {
        *(sbyte*)((nint)page + 1304) = 1;
        return CPropertyPageOnKillActive(page);
    }
    /// <summary>
    /// The page's runtime-class base is the simple property page class, so MFC type checks treat
    /// this page as derived from it.
    /// </summary>
    internal static unsafe CRuntimeClass* SettingsPageGetBaseClass() {
        return SimplePropertyPageGetThisClass();
    }
    #endregion
    #region JalmeTraDravilixImapSRSheet.cpp
    internal static unsafe AFX_MSGMAP* SheetGetMessageMap(CDravilixImapSRSheet* sheet) {
        return SheetGetThisMessageMap();
    }
    /// <summary>
    /// Only SC_CLOSE is filtered. When SheetCanClose refuses, the close command is dropped, and
    /// every other system command goes to default handling.
    /// </summary>
    internal static unsafe void SheetOnSysCommand(CDravilixImapSRSheet* sheet, uint nID, int lParam) {
        if (nID != SC_CLOSE || SheetCanClose(sheet)) {
            DefSysCommand(((CBCGPPropertySheet*)sheet)->m_hWnd, nID);
        }
    }
    /// <summary>
    /// Applies the same SheetCanClose guard to the close message, so both close routes share one
    /// decision.
    /// </summary>
    internal static unsafe void SheetOnClose(CDravilixImapSRSheet* sheet) {
        if (SheetCanClose(sheet)) {
            CPropertySheetOnClose((CPropertySheet*)sheet);
        }
    }
    internal static unsafe int bdq(CPropertySheet* sheet) {
        return 1;
    }
    internal static unsafe int bdr(CPropertySheet* sheet, HWND__* window) {
        return 0;
    }
    internal static unsafe CRuntimeClass* SheetGetBaseClass() {
        return CBCGPPropertyPageGetThisClass();
    }
    #endregion
    #region JalmeTraDravilixImapSRSourcePSTPage.cpp
    /// <summary>
    /// Binds the source page controls. The two DDX_Check calls move check states (0, 1 or 2) into
    /// the ints at +24496 and +24500. ID 1014 is bound twice: its text goes to the CString at +1312
    /// and the control itself sits at +1352.
    /// </summary>
    internal static unsafe void SourcePageDoDataExchange(CDravilixImapSRSourcePSTPage* page, CDataExchange* pDX) {
        DDX_Control(pDX, 1012, (CWnd*)((nint)page + 3032));
        DDX_Control(pDX, 1011, (CWnd*)((nint)page + 5896));
        DDX_Control(pDX, 1010, (CWnd*)((nint)page + 8760));
        DDX_Control(pDX, 1018, (CWnd*)((nint)page + 14488));
        DDX_Text(pDX, 1014, (CString*)((nint)page + 1312));
        DDX_Control(pDX, 1014, (CWnd*)((nint)page + 1352));
        DDX_Control(pDX, 1033, (CWnd*)((nint)page + 11624));
        DDX_Check(pDX, 1080, (int*)((nint)page + 24496));
        DDX_Check(pDX, 1081, (int*)((nint)page + 24500));
    }
    internal static unsafe AFX_MSGMAP* SourcePageGetMessageMap(CDravilixImapSRSourcePSTPage* page) {
        return SourcePageGetThisMessageMap();
    }
    /// <summary>
    /// Marks the page by setting the same +1304 byte as the settings page, then returns the base
    /// validation result.
    /// </summary>
    internal static unsafe int SourcePageOnKillActive(CDravilixImapSRSourcePSTPage* page) {
        *(sbyte*)((nint)page + 1304) = 1;
        return CPropertyPageOnKillActive(page);
    }
    /// <summary>
    /// Writes one record in a fixed order: two strings, four ints, two longs and two doubles; the
    /// field at offset 0 is not written. The load method must read in exactly this order, so adding
    /// or reordering a field changes the archive format.
    /// </summary>
    internal static unsafe void ListBackupDirectoryNameStore(ST_LIST_RESTORE_JOB_BACKUP_DIRECTORY_NAME* entry, CArchive* ar) {
        StoreString(ar, (CString*)((nint)entry + 4));
        StoreString(ar, (CString*)((nint)entry + 8));
        StoreInt(ar, *(int*)((nint)entry + 12));
        StoreInt(ar, *(int*)((nint)entry + 16));
        StoreInt(ar, *(int*)((nint)entry + 20));
        StoreInt(ar, *(int*)((nint)entry + 24));
        StoreLong(ar, *(long*)((nint)entry + 32));
        StoreLong(ar, *(long*)((nint)entry + 40));
        StoreDouble(ar, *(double*)((nint)entry + 48));
        StoreDouble(ar, *(double*)((nint)entry + 56));
    }
    /// <summary>
    /// Mirrors ListBackupDirectoryNameStore field by field. Any mismatch in order or type makes
    /// every following value be misread.
    /// </summary>
    internal static unsafe void ListBackupDirectoryNameLoad(ST_LIST_RESTORE_JOB_BACKUP_DIRECTORY_NAME* entry, CArchive* ar) {
        LoadString(ar, (CString*)((nint)entry + 4));
        LoadString(ar, (CString*)((nint)entry + 8));
        LoadInt(ar, (int*)((nint)entry + 12));
        LoadInt(ar, (int*)((nint)entry + 16));
        LoadInt(ar, (int*)((nint)entry + 20));
        LoadInt(ar, (int*)((nint)entry + 24));
        LoadLong(ar, (long*)((nint)entry + 32));
        LoadLong(ar, (long*)((nint)entry + 40));
        LoadDouble(ar, (double*)((nint)entry + 48));
        LoadDouble(ar, (double*)((nint)entry + 56));
    }
    /// <summary>
    /// This record type starts with five strings from offset 0, followed by four ints, two longs
    /// and two doubles, ending at offset 72. That matches the block size that
    /// BackupDirectoryNameDelete frees.
    /// </summary>
    internal static unsafe void BackupDirectoryNameStore(ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME* entry, CArchive* ar) {
        StoreString(ar, (CString*)entry);
        StoreString(ar, (CString*)((nint)entry + 4));
        StoreString(ar, (CString*)((nint)entry + 8));
        StoreString(ar, (CString*)((nint)entry + 12));
        StoreString(ar, (CString*)((nint)entry + 16));
        StoreInt(ar, *(int*)((nint)entry + 20));
        StoreInt(ar, *(int*)((nint)entry + 24));
        StoreInt(ar, *(int*)((nint)entry + 28));
        StoreInt(ar, *(int*)((nint)entry + 32));
        StoreLong(ar, *(long*)((nint)entry + 40));
        StoreLong(ar, *(long*)((nint)entry + 48));
        StoreDouble(ar, *(double*)((nint)entry + 56));
        StoreDouble(ar, *(double*)((nint)entry + 64));
    }
    /// <summary>
    /// Mirrors BackupDirectoryNameStore exactly; the two must change together.
    /// </summary>
    internal static unsafe void BackupDirectoryNameLoad(ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME* entry, CArchive* ar) {
        LoadString(ar, (CString*)entry);
        LoadString(ar, (CString*)((nint)entry + 4));
        LoadString(ar, (CString*)((nint)entry + 8));
        LoadString(ar, (CString*)((nint)entry + 12));
        LoadString(ar, (CString*)((nint)entry + 16));
        LoadInt(ar, (int*)((nint)entry + 20));
        LoadInt(ar, (int*)((nint)entry + 24));
        LoadInt(ar, (int*)((nint)entry + 28));
        LoadInt(ar, (int*)((nint)entry + 32));
        LoadLong(ar, (long*)((nint)entry + 40));
        LoadLong(ar, (long*)((nint)entry + 48));
        LoadDouble(ar, (double*)((nint)entry + 56));
        LoadDouble(ar, (double*)((nint)entry + 64));
    }
    /// <summary>
    /// Always runs the destructor. The 72-byte block is freed only when bit 0 of flags is set, so
    /// flags 0 leaves the storage to its owner and flags 1 releases it. The entry pointer is
    /// returned in both cases.
    /// </summary>
    internal static unsafe void* BackupDirectoryNameDelete(ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME* entry, uint flags) {
        BackupDirectoryNameDestructor(entry);
        if ((flags & 1u) != 0u) {
            delete(entry, 72u);
        }
        return entry;
    }
    /// <summary>
    /// Empties the list by zeroing its count, head, tail and free-list fields and releasing the
    /// block chain that holds the node storage. Nodes are not released one at a time.
    /// </summary>
    internal static unsafe void SourceListRemoveAll(CList* list) {
        CList.CNode* node = (CList.CNode*)*(int*)((nint)list + 4);
        if (node != null) {
            do {
                node = (CList.CNode*)*(int*)node;
            } while (node != null);
        }
        *(int*)((nint)list + 12) = 0;
        *(int*)((nint)list + 16) = 0;
        *(int*)((nint)list + 8) = 0;
        *(int*)((nint)list + 4) = 0;
        // The chain is freed before +20 is cleared, because the pointer is lost once it is zeroed.
        FreeDataChain(*(int*)((nint)list + 20));
        *(int*)((nint)list + 20) = 0;
    }
    /// <summary>
    /// Moves the raw 4-byte element values of the array to or from the archive. A nonzero nCount
    /// with a null array throws an invalid-argument exception, while nCount 0 does nothing whether
    /// or not the array is null.
    /// </summary>
    internal static unsafe void SerializeBackupDirectoryNames(CArchive* ar, ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME** pElements, int nCount) {
        if ((nCount != 0) && (pElements == null)) {
            AfxThrowInvalidArgException();
        }
        uint remaining = (uint)nCount;
        ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME** cursor = pElements;
        // A clear low bit in the archive's mode word takes the write branch; a set bit falls
        // through to reading.
        if ((*(int*)((nint)ar + 24) & 1) == 0) {
            while (remaining > 0u) {
                // A chunk is capped at 536870911 elements, so chunk*4 (at most 2147483644) fits in
                // a signed int. For example, 600000000 elements go out as 536870911 and then
                // 63129089.
                uint chunk = remaining >= 536870911u ? 536870911u : remaining;
                Write(ar, cursor, chunk * 4u);
                remaining = remaining - chunk;
                cursor = (ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME**)((int)(chunk * 4u) + (nint)cursor);
            }
            return;
        }
        while (remaining > 0u) {
            uint chunk = remaining >= 536870911u ? 536870911u : remaining;
            uint byteCount = chunk * 4u;
            // A short read throws an end-of-file archive exception, so a partly filled array is
            // never returned as if complete.
            if (Read(ar, cursor, byteCount) != byteCount) {
                AfxThrowArchiveException(CArchiveException.endOfFile, 0);
                return;
            }
            remaining = remaining - chunk;
            cursor = (ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME**)((int)(chunk * 4u) + (nint)cursor);
        }
    }
    internal static unsafe CRuntimeClass* SourcePageGetBaseClass() {
        return CBCGPPropertyPageGetThisClass();
    }
    #endregion
    #region JalmeTraDravilixImapSRSourcePSTToImapMailboxMapPage.cpp
    /// <summary>
    /// Binds the server text at +8688 and control 1054 at +8696, whose handle at +8728 is the check
    /// box read in GetServerInfo and OnProtocolClicked. It also binds the account text at +11560
    /// and control 1058 at +11568.
    /// </summary>
    internal static unsafe void MailboxMapPageDoDataExchange(CDravilixImapSRSourcePSTToImapMailboxMapPage* page, CDataExchange* pDX) {
        DDX_Text(pDX, 1051, (CString*)((nint)page + 8688));
        DDX_Control(pDX, 1054, (CWnd*)((nint)page + 8696));
        DDX_Text(pDX, 1055, (CString*)((nint)page + 11560));
        DDX_Control(pDX, 1058, (CWnd*)((nint)page + 11568));
    }
    internal static unsafe AFX_MSGMAP* MailboxMapPageGetMessageMap(CDravilixImapSRSourcePSTToImapMailboxMapPage* page) {
        return MailboxMapPageGetThisMessageMap();
    }
    /// <summary>
    /// Same kill-active marking as the other pages, but the flag byte here is at +8664.
    /// </summary>
    internal static unsafe int MailboxMapPageOnKillActive(CDravilixImapSRSourcePSTToImapMailboxMapPage* page) {
        *(sbyte*)((nint)page + 8664) = 1;
        return CPropertyPageOnKillActive(page);
    }
    /// <summary>
    /// When true, four page controls are disabled and the stop button is shown (SW_SHOW, 5). When
    /// false, those controls are re-enabled and the stop button is hidden (SW_HIDE, 0).
    /// </summary>
    internal static unsafe void MailboxMapPageEnableStopButton(CDravilixImapSRSourcePSTToImapMailboxMapPage* page, [MarshalAs(UnmanagedType.U1)] bool bIsEnableStopButton) {
        if (bIsEnableStopButton) {
            EnableWindow(GetDlgItem((CWnd*)page, 1019), 0);
            EnableWindow(GetDlgItem((CWnd*)page, 1012), 0);
            EnableWindow(GetDlgItem((CWnd*)page, 1031), 0);
            EnableWindow(GetDlgItem((CWnd*)page, IDC_CHECK_SERVER), 0);
            ShowWindow(GetDlgItem((CWnd*)page, IDC_STOP_CHECK)->m_hWnd, 5);
        }
        else {
            EnableWindow(GetDlgItem((CWnd*)page, 1019), 1);
            EnableWindow(GetDlgItem((CWnd*)page, 1012), 1);
            EnableWindow(GetDlgItem((CWnd*)page, 1031), 1);
            EnableWindow(GetDlgItem((CWnd*)page, IDC_CHECK_SERVER), 1);
            ShowWindow(GetDlgItem((CWnd*)page, IDC_STOP_CHECK)->m_hWnd, 0);
        }
        // The sheet's Back, Next and Cancel buttons are enabled exactly when the stop button is
        // hidden, so the user cannot move through or cancel the wizard while it is shown.
        bool enableSheetButtons = !bIsEnableStopButton;
        // The page's parent window, found through the handle at +32, is the sheet whose buttons
        // are changed below.
        CDravilixSimplePropertySheet* sheet = (CDravilixSimplePropertySheet*)FromHandle((int)GetParent((HWND__*)*(int*)((nint)page + 32)));
        EnableWindow(GetDlgItem((CWnd*)sheet, ID_WIZBACK), enableSheetButtons ? 1 : 0);
        EnableWindow(GetDlgItem((CWnd*)sheet, ID_WIZNEXT), enableSheetButtons ? 1 : 0);
        EnableWindow(GetDlgItem((CWnd*)sheet, IDCANCEL), enableSheetButtons ? 1 : 0);
        // GetSystemMenu with 0 returns the current menu. SC_CLOSE is greyed (2) or enabled (0) to
        // match Cancel, so the title-bar close follows the same state. A null menu skips this
        // step.
        CMenu* systemMenu = FromHandle(GetSystemMenu((HWND__*)*(int*)((nint)sheet + 32), 0));
        if (systemMenu != null) {
            if (enableSheetButtons) {
                EnableMenuItem((HMENU__*)*(int*)((nint)systemMenu + 4), SC_CLOSE, 0u);
            }
            else {
                EnableMenuItem((HMENU__*)*(int*)((nint)systemMenu + 4), SC_CLOSE, 2u);
            }
        }
    }
    internal static unsafe void MailboxMapPageGetServerInfo(CDravilixImapSRSourcePSTToImapMailboxMapPage* page, ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE* refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE) {
        // The SSL flag is true only for BST_CHECKED. Two CString/int pairs are copied into the
        // output: +8688/+8692 go to offsets 0/4 and +11560/+11564 go to 12/16, with the flag at 8.
        // This method does not call UpdateData, so it copies whatever the last exchange left in
        // the members.
        bool bSSL = SendMessageW((HWND__*)*(int*)((nint)page + 8728), BM_GETCHECK, 0u, 0) == 1;
        *(CString*)refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE = *(CString*)((nint)page + 8688);
        *(int*)((nint)refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE + 4) = *(int*)((nint)page + 8692);
        *(bool*)((nint)refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE + 8) = bSSL;
        *(CString*)((nint)refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE + 12) = *(CString*)((nint)page + 11560);
        *(int*)((nint)refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE + 16) = *(int*)((nint)page + 11564);
    }
    /// <summary>
    /// Only the value 1 enables the two account controls; any other value, such as 2 or -1,
    /// disables them.
    /// </summary>
    internal static unsafe void MailboxMapPageSetUserAccountControlsStatus(CDravilixImapSRSourcePSTToImapMailboxMapPage* page, int bIsEnable) {
        if (bIsEnable == 1) {
            EnableWindow(GetDlgItem((CWnd*)page, 1055), 1);
            EnableWindow(GetDlgItem((CWnd*)page, 1057), 1);
        }
        else {
            EnableWindow(GetDlgItem((CWnd*)page, 1055), 0);
            EnableWindow(GetDlgItem((CWnd*)page, 1057), 0);
        }
    }
    internal static unsafe void MailboxMapPageOnProtocolClicked(CDravilixImapSRSourcePSTToImapMailboxMapPage* page) {
        // Ties the account controls to the check box bound at +8696: checked enables them, and
        // unchecked or indeterminate disables them.
        MailboxMapPageSetUserAccountControlsStatus(page, SendMessageW((HWND__*)*(int*)((nint)page + 8728), BM_GETCHECK, 0u, 0) == 1 ? 1 : 0);
    }
    internal static unsafe CRuntimeClass* MailboxMapPageGetBaseClass() {
        return CBCGPPropertyPageGetThisClass();
    }
    #endregion
    #region JalmeTraStatusPage.cpp
    internal static unsafe void StatusPageDoDataExchange(CDravilixImapSRStatusPage* page, CDataExchange* pDX) {
    }
    /// <summary>
    /// Copies the job file path from the parent sheet before updating. Button mask 5 is Back|Finish
    /// (1|4), and because it is posted, the change is applied after this handler returns.
    /// </summary>
    internal static unsafe int StatusPageOnSetActive(CDravilixImapSRStatusPage* page) {
        CDravilixImapSRSheet* sheet = (CDravilixImapSRSheet*)FromHandle((int)GetParent((HWND__*)*(int*)((nint)page + 32)));
        *(CString*)((nint)page + 9536) = *(CString*)((nint)sheet + SheetJobFilePath);
        PostMessageW((HWND__*)*(int*)((nint)sheet + 32), PSM_SETWIZBUTTONS, 0u, 5);
        // If StatusPageUpdate fails, the method returns -1 at once and the base OnSetActive is not
        // called.
        if (!StatusPageUpdate(page)) {
            return -1;
        }
        return CPropertyPageOnSetActive(page);
    }
    internal static unsafe int StatusPageOnKillActive(CDravilixImapSRStatusPage* page) {
        // On leaving, posts mask 3 (Back|Next) to the sheet, undoing the Back|Finish state set in
        // StatusPageOnSetActive.
        PostMessageW((HWND__*)*(int*)((nint)FromHandle((int)GetParent((HWND__*)*(int*)((nint)page + 32))) + 32), PSM_SETWIZBUTTONS, 0u, 3);
        return CPropertyPageOnKillActive(page);
    }
    internal static unsafe CRuntimeClass* StatusPageGetBaseClass() {
        return CDialogGetThisClass();
    }
    #endregion
    #region CDravilixPropertyWindowLeft.cpp
    internal static unsafe void LeftWindowDoDataExchange(CDravilixPropertyWindowLeft* window, CDataExchange* pDX) {
        DDX_Control(pDX, 1086, (CWnd*)((nint)window + 4160));
    }
    internal static unsafe AFX_MSGMAP* LeftWindowGetMessageMap(CDravilixPropertyWindowLeft* window) {
        return LeftWindowGetThisMessageMap();
    }
    internal static unsafe void LeftWindowOnOK(CDravilixPropertyWindowLeft* window) {
    }
    internal static unsafe void LeftWindowOnCancel(CDravilixPropertyWindowLeft* window) {
    }
    /// <summary>
    /// An ID of 0 changes nothing, not even the background colour. Otherwise the ID and colour are
    /// stored before the load, and a failed load resets the stored ID to 0 so later reads see no
    /// bitmap.
    /// </summary>
    internal static unsafe void LeftWindowSetBackground(CDravilixPropertyWindowLeft* window, uint colorBackgroun, int iBitMapID) {
        if (iBitMapID != 0) {
            *(int*)((nint)window + 4640) = iBitMapID;
            SetBackgroundColor((CBCGPDialog*)window, colorBackgroun, 1);
            if (BitmapLoadBitmap((CBitmap*)((nint)window + 4632), (uint)(*(int*)((nint)window + 4640))) == 0) {
                *(int*)((nint)window + 4640) = 0;
            }
        }
    }
    internal static unsafe int BitmapLoadBitmap(CBitmap* bitmap, uint nIDResource) {
        // The resource ID is cut to 16 bits, so 65537 is looked up as 1. AfxFindResourceHandle
        // searches type 2 (RT_BITMAP), and the result is Attach's return value, nonzero on
        // success.
        ushort resourceId = (ushort)nIDResource;
        return Attach((CGdiObject*)bitmap, (void*)LoadBitmapW(AfxFindResourceHandle(resourceId, 2), resourceId));
    }
    /// <summary>
    /// Writes fixed starting values into the first four ints and zeroes offsets 16 through 28. It
    /// returns the same pointer, as a constructor does.
    /// </summary>
    internal static unsafe ST_BUTTON_PRPPERTY* ButtonPropertyConstruct(ST_BUTTON_PRPPERTY* property) {
        *(int*)property = 16777215;
        *(int*)((nint)property + 4) = 15420;
        *(int*)((nint)property + 8) = 12357692;
        *(int*)((nint)property + 12) = 15391129;
        *(int*)((nint)property + 20) = 0;
        *(int*)((nint)property + 24) = 0;
        *(int*)((nint)property + 16) = 0;
        *(int*)((nint)property + 28) = 0;
        return property;
    }
    internal static unsafe CRuntimeClass* LeftWindowGetBaseClass() {
        return CDialogGetThisClass();
    }
    #endregion
    #region pelsaniaCDravilixSimpleDialog.cpp
    internal static unsafe AFX_MSGMAP* SimpleDialogGetMessageMap(CDravilixSimpleDialog* dialog) {
        return SimpleDialogGetThisMessageMap();
    }
    /// <summary>
    /// The bottom margin is always stored. The flags, height and brush change only when at least
    /// one flag is nonzero and the height is at least 1, so flags 1,0 with height 0 update the
    /// margin alone.
    /// </summary>
    internal static unsafe void SimpleDialogSetBorderLines(CDravilixSimpleDialog* dialog, int bIsSetTopBoderLine, int bIsSetBottomBoderLine, int iLineHight, uint clrBoderColor, int iBotomLineMargine) {
        *(int*)((nint)dialog + 4296) = iBotomLineMargine;
        if (bIsSetTopBoderLine != 0 || bIsSetBottomBoderLine != 0) {
            if (iLineHight >= 1) {
                *(int*)((nint)dialog + 4288) = bIsSetTopBoderLine;
                *(int*)((nint)dialog + 4292) = bIsSetBottomBoderLine;
                *(int*)((nint)dialog + 4300) = iLineHight;
                // The previous brush is deleted before a new one is created, so the dialog holds
                // at most one border brush.
                uint oldBrush = (uint)(*(int*)((nint)dialog + 4304));
                if (oldBrush != 0u) {
                    DeleteObject(oldBrush);
                }
                *(int*)((nint)dialog + 4304) = CreateSolidBrush(clrBoderColor);
            }
        }
    }
    internal static unsafe HBRUSH__* SimpleDialogOnCtlColor(CDravilixSimpleDialog* dialog, CDC* pDC, CWnd* pWnd, uint nCtlColor) {
        // Value 6 is CTLCOLOR_STATIC. A flag must equal exactly 1 to match, so a flag of 2 passed
        // to SetBorderLines is stored but never paints. Transparent mode (1) plus the border brush
        // fills control 1086 (top) or 1087 (bottom) with the border colour, and every other case
        // goes to the base handler.
        if (nCtlColor == 6u) {
            if (*(int*)((nint)dialog + 4288) == 1 && GetDlgCtrlID(pWnd) == 1086) {
                SetBkMode(pDC, 1);
                return (HBRUSH__*)*(int*)((nint)dialog + 4304);
            }
            if (*(int*)((nint)dialog + 4292) == 1 && GetDlgCtrlID(pWnd) == 1087) {
                SetBkMode(pDC, 1);
                return (HBRUSH__*)*(int*)((nint)dialog + 4304);
            }
        }
        return OnCtlColor(dialog, pDC, pWnd, nCtlColor);
    }
    #endregion
    #region pelsaniaCDravilixSimplePropertyPage.cpp
    internal static unsafe AFX_MSGMAP* SimplePropertyPageGetMessageMap(CDravilixSimplePropertyPage* page) {
        return SimplePropertyPageGetThisMessageMap();
    }
    /// <summary>
    /// Adds no colouring of its own and forwards straight to the base handler.
    /// </summary>
    internal static unsafe HBRUSH__* SimplePropertyPageOnCtlColor(CDravilixSimplePropertyPage* page, CDC* pDC, CWnd* pWnd, uint nCtlColor) {
        return OnCtlColor(page, pDC, pWnd, nCtlColor);
    }
    internal static unsafe CRuntimeClass* SimplePropertyPageGetBaseClass() {
        return CBCGPPropertyPageGetThisClass();
    }
    #endregion
    #region pelsaniaCDravilixSimplePropertySheet.cpp
    /// <summary>
    /// Same rules as SimpleDialogSetBorderLines, but with no margin and using the sheet's fields at
    /// +34460 to +34472.
    /// </summary>
    internal static unsafe void SimplePropertySheetSetBorderLines(CDravilixSimplePropertySheet* sheet, int bIsSetTopBoderLine, int bIsSetBottomBoderLine, int iLineHight, uint clrBoderColor) {
        if (bIsSetTopBoderLine != 0 || bIsSetBottomBoderLine != 0) {
            if (iLineHight >= 1) {
                *(int*)((nint)sheet + 34460) = bIsSetTopBoderLine;
                *(int*)((nint)sheet + 34464) = bIsSetBottomBoderLine;
                *(int*)((nint)sheet + 34468) = iLineHight;
                uint oldBrush = (uint)(*(int*)((nint)sheet + 34472));
                if (oldBrush != 0u) {
                    DeleteObject(oldBrush);
                }
                *(int*)((nint)sheet + 34472) = CreateSolidBrush(clrBoderColor);
            }
        }
    }
    /// <summary>
    /// The bitmap ID is always stored, even when it is 0. Width and colour change only for a
    /// nonzero ID with a width of at least 2, so a width of 1 keeps the previous values.
    /// </summary>
    internal static unsafe void SimplePropertySheetSetBitmap(CDravilixSimplePropertySheet* sheet, int iBitMapID, int iBoderWidth, uint clrBoderColor) {
        *(int*)((nint)sheet + 34408) = iBitMapID;
        if (iBitMapID != 0 && iBoderWidth >= 2) {
            *(int*)((nint)sheet + 35428) = iBoderWidth;
            *(int*)((nint)sheet + 35424) = (int)clrBoderColor;
        }
    }
    internal static unsafe AFX_MSGMAP* SimplePropertySheetGetMessageMap(CDravilixSimplePropertySheet* sheet) {
        return SimplePropertySheetGetThisMessageMap();
    }
    /// <summary>
    /// Same static-control logic as SimpleDialogOnCtlColor, reading the sheet's flags and brush
    /// instead.
    /// </summary>
    internal static unsafe HBRUSH__* SimplePropertySheetOnCtlColor(CDravilixSimplePropertySheet* sheet, CDC* pDC, CWnd* pWnd, uint nCtlColor) {
        if (nCtlColor == 6u) {
            if (*(int*)((nint)sheet + 34460) == 1 && GetDlgCtrlID(pWnd) == 1086) {
                SetBkMode(pDC, 1);
                return (HBRUSH__*)*(int*)((nint)sheet + 34472);
            }
            if (*(int*)((nint)sheet + 34464) == 1 && GetDlgCtrlID(pWnd) == 1087) {
                SetBkMode(pDC, 1);
                return (HBRUSH__*)*(int*)((nint)sheet + 34472);
            }
        }
        return OnCtlColor(sheet, pDC, pWnd, nCtlColor);
    }
    /// <summary>
    /// Each button reads a three-int block from the sheet: text at +0, hot text at +4 and face at
    /// +8. The blocks start at 35440 (Next), 35472 (Back), 35504 (Finish), 35536 (Cancel) and 35568
    /// (Help). A button that is not found is skipped, and for Cancel and Help the down-cast also
    /// gives null when the control is not a CBCGPButton.
    /// </summary>
    internal static unsafe void SimplePropertySheetSetButtonColors(CDravilixSimplePropertySheet* sheet) {
        CBCGPPropSheetBtn* cancelButton = (CBCGPPropSheetBtn*)AfxDynamicDownCast(CBCGPButtonGetThisClass(), (CObject*)GetDlgItem((CWnd*)sheet, IDCANCEL));
        CBCGPPropSheetBtn* nextButton = (CBCGPPropSheetBtn*)GetDlgItem((CWnd*)sheet, ID_WIZNEXT);
        CBCGPPropSheetBtn* backButton = (CBCGPPropSheetBtn*)GetDlgItem((CWnd*)sheet, ID_WIZBACK);
        CBCGPPropSheetBtn* finishButton = (CBCGPPropSheetBtn*)GetDlgItem((CWnd*)sheet, ID_WIZFINISH);
        CBCGPPropSheetBtn* helpButton = (CBCGPPropSheetBtn*)AfxDynamicDownCast(CBCGPButtonGetThisClass(), (CObject*)GetDlgItem((CWnd*)sheet, IDHELP));
        if (cancelButton != null) {
            SetFaceColor((CBCGPButton*)cancelButton, (uint)(*(int*)((nint)sheet + 35544)), 1, 0);
            SetTextColor((CBCGPButton*)cancelButton, (uint)(*(int*)((nint)sheet + 35536)));
            SetTextHotColor((CBCGPButton*)cancelButton, (uint)(*(int*)((nint)sheet + 35540)));
        }
        if (nextButton != null) {
            SetFaceColor((CBCGPButton*)nextButton, (uint)(*(int*)((nint)sheet + 35448)), 1, 0);
            SetTextColor((CBCGPButton*)nextButton, (uint)(*(int*)((nint)sheet + 35440)));
            SetTextHotColor((CBCGPButton*)nextButton, (uint)(*(int*)((nint)sheet + 35444)));
        }
        if (backButton != null) {
            SetFaceColor((CBCGPButton*)backButton, (uint)(*(int*)((nint)sheet + 35480)), 1, 0);
            SetTextColor((CBCGPButton*)backButton, (uint)(*(int*)((nint)sheet + 35472)));
            SetTextHotColor((CBCGPButton*)backButton, (uint)(*(int*)((nint)sheet + 35476)));
        }
        if (finishButton != null) {
            SetFaceColor((CBCGPButton*)finishButton, (uint)(*(int*)((nint)sheet + 35512)), 1, 0);
            SetTextColor((CBCGPButton*)finishButton, (uint)(*(int*)((nint)sheet + 35504)));
            SetTextHotColor((CBCGPButton*)finishButton, (uint)(*(int*)((nint)sheet + 35508)));
        }
        if (helpButton != null) {
            SetFaceColor((CBCGPButton*)helpButton, (uint)(*(int*)((nint)sheet + 35576)), 1, 0);
            SetTextColor((CBCGPButton*)helpButton, (uint)(*(int*)((nint)sheet + 35568)));
            SetTextHotColor((CBCGPButton*)helpButton, (uint)(*(int*)((nint)sheet + 35572)));
        }
    }
    /// <summary>
    /// A bitmap ID of 0 or less skips the background step. A nonzero handle at +32 of the embedded
    /// left window means it has been created, and only then is it given the border colour from
    /// SimplePropertySheetSetBitmap and shown. Always returns 0.
    /// </summary>
    internal static unsafe int SimplePropertySheetOnShowLeftWindow(CDravilixSimplePropertySheet* sheet, uint wParam, int lParam) {
        int bitmapId = *(int*)((nint)sheet + 34408);
        if (bitmapId > 0) {
            CWnd* leftWindow = (CWnd*)((nint)sheet + 35600);
            if (leftWindow != null && *(int*)((nint)leftWindow + 32) != 0) {
                LeftWindowSetBackground((CDravilixPropertyWindowLeft*)leftWindow, (uint)(*(int*)((nint)sheet + 35424)), bitmapId);
            }
        }
        CWnd* windowLeft = (CWnd*)((nint)sheet + 35600);
        if (windowLeft != null && *(int*)((nint)windowLeft + 32) != 0) {
            ShowWindow(windowLeft->m_hWnd, 5);
        }
        return 0;
    }
    #endregion
    /// <summary>
    /// Placement delete has no storage to release, so it does nothing.
    /// </summary>
    internal static unsafe void delete(void* pointer, void* place, __clr_placement_new_t tag) {
    }
    #region Miscellaneous
    /// <summary>
    /// Registers DestructApp to run when the module's exit callbacks run.
    /// </summary>
    internal static unsafe void RegisterAtExitCallback() {
        _atexit_m(&DestructApp);
    }
    internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException) {
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }
    internal static void ThrowModuleLoadException(string errorMessage) {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }
    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException) {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }
    internal static void RegisterModuleUninitializer(EventHandler handler) {
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe Guid FromGUID(_GUID* guid) {
        // Rebuilds a managed Guid from the native 16-byte layout: a 4-byte field, two 2-byte
        // fields and eight single bytes, read in native byte order.
        return new Guid((uint)(*(int*)guid), *(ushort*)((nint)guid + 4), *(ushort*)((nint)guid + 6), *(byte*)((nint)guid + 8), *(byte*)((nint)guid + 9), *(byte*)((nint)guid + 10), *(byte*)((nint)guid + 11), *(byte*)((nint)guid + 12), *(byte*)((nint)guid + 13), *(byte*)((nint)guid + 14), *(byte*)((nint)guid + 15));
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code() {
        // Reasons 0 and 1 are the process detach and attach notifications, when managed code must
        // not run. Any other reason returns true.
        uint reason = __scrt_native_dllmain_reason;
        if (reason == 0 || reason == 1) {
            return false;
        }
        return true;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe int DefaultDomainDoNothing(void* cookie) {
        // Does no work: keeping an int alive has no effect, and the method always returns 0.
        GC.KeepAlive(int.MaxValue);
        return 0;
    }
    [System.Security.SecuritySafeCritical]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsInitialization() {
        // Returns true when per-process set-up is still pending, or when native set-up is pending
        // and the native start-up state is still 0.
        return (HasPerProcess() && !DefaultInitializedPerProcess) || (HasNative() && !DefaultInitializedNative && (int)__scrt_current_native_startup_state == 0);
    }
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsUninitialization() {
        return DefaultDomainEntered;
    }
    /// <summary>
    /// Each Reset method clears one initialization flag so a later load can run that step again.
    /// </summary>
    internal static void ResetDomainInitialized() {
        DomainInitialized = 0;
    }
    internal static void ResetDomainUninitialized() {
        DomainUninitialized = 0;
    }
    internal static void ResetIsDefaultDomain() {
        IsDefaultDomain = false;
    }
    internal static void ResetInitializedVtables() {
        InitializedVtables = 0;
    }
    internal static void ResetInitializedNative() {
        InitializedNative = 0;
    }
    internal static void ResetInitializedPerProcess() {
        InitializedPerProcess = 0;
    }
    internal static void ResetInitializedPerAppDomain() {
        InitializedPerAppDomain = 0;
    }
    [System.Security.SecuritySafeCritical]
    internal static unsafe void InitializeDefaultAppDomain(CrtImplementationDetails.LanguageSupport* languageSupport) {
        // The failure message is stored in the gcroot first, so a failure inside
        // DefaultDomainInitialize reports this text.
        GcrootAssign((gcroot*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        DefaultDomainInitialize();
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Security.SecurityCritical]
    internal static unsafe void InitializeUninitializer(CrtImplementationDetails.LanguageSupport* languageSupport) {
        // Stores a load-failure message the same way, then hooks DomainUnload so teardown runs
        // when the domain unloads.
        GcrootAssign((gcroot*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new EventHandler(DomainUnload));
    }
    [System.Security.SecurityCritical]
    internal static void UninitializeAppDomain() {
        _app_exit_callback();
    }
    [System.Security.SecurityCritical]
    internal static unsafe int _UninitializeDefaultDomain(void* cookie) {
        // Runs the exit callbacks and clears the per-process flag. _cexit runs only when native
        // start-up was done from the class constructor, and the start-up state is then reset to 0
        // so native set-up can run again.
        _exit_callback();
        DefaultInitializedPerProcess = false;
        if (InitializedNativeFromCCTOR) {
            _cexit();
            __scrt_current_native_startup_state = 0;
            InitializedNativeFromCCTOR = false;
        }
        DefaultInitializedNative = false;
        return 0;
    }
    [System.Security.SecurityCritical]
    [System.Runtime.ConstrainedExecution.PrePrepareMethod]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    internal static void DomainUnload(object sender, EventArgs e) {
        // The exchange makes teardown run at most once per domain, even if the event fires twice,
        // and a domain never initialized is skipped. With two domains, the first unload drops the
        // count to 1 and the second drops it to 0, which also tears down the default domain.
        if (DomainInitialized != 0 && Interlocked.Exchange(ref DomainUninitialized, 1) == 0) {
            bool lastDomain = Interlocked.Decrement(ref AllDomainsCount) == 0;
            UninitializeAppDomain();
            if (lastDomain) {
                UninitializeDefaultDomain();
            }
        }
    }
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.ConstrainedExecution.ReliabilityContract(System.Runtime.ConstrainedExecution.Consistency.WillNotCorruptState, System.Runtime.ConstrainedExecution.Cer.Success)]
    [System.Security.SecurityCritical]
    internal static unsafe void LanguageSupportCleanup(CrtImplementationDetails.LanguageSupport* languageSupport, Exception innerException) {
        // Runs the same teardown after a failed load. Any exception raised here is rethrown as a
        // nested load exception carrying the original one, and non-Exception throws pass null as
        // the nested exception.
        try {
            bool lastDomain = Interlocked.Decrement(ref AllDomainsCount) == 0;
            UninitializeAppDomain();
            if (lastDomain) {
                UninitializeDefaultDomain();
            }
        }
        catch (Exception nestedException) {
            ThrowNestedModuleLoadException(innerException, nestedException);
        }
        catch {
            ThrowNestedModuleLoadException(innerException, null);
        }
    }
    [System.Security.SecurityCritical]
    internal static unsafe CrtImplementationDetails.LanguageSupport* LanguageSupportConstruct(CrtImplementationDetails.LanguageSupport* languageSupport) {
        // Constructs the gcroot in place and returns the same pointer; LanguageSupportDestructor
        // must later release it.
        GcrootConstruct((gcroot*)languageSupport);
        return languageSupport;
    }
    [System.Security.SecurityCritical]
    internal static unsafe void LanguageSupportDestructor(CrtImplementationDetails.LanguageSupport* languageSupport) {
        GcrootDestructor((gcroot*)languageSupport);
    }
    #endregion
}
