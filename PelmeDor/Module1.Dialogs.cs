/*
 * Implements the behaviour of a group of MFC dialogs, a tabbed job editor and several application
 * hooks by reading and writing fields at fixed byte offsets of the native objects passed in as d.
 * Dialog data moves between controls and members through DoDataExchange and UpdateData. It moves
 * between members and ST_IMAP_MIGRATION_JOB or ST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE records
 * through the Load, Save and GetServerInfo methods. EditJobTab holds its page dialogs at fixed
 * offsets and passes each load, save, validate and tab switch on to them in a fixed order. The end
 * of the file holds restart-manager flag queries, WM_COPYDATA and window-position handlers, and
 * module start-up and shutdown helpers.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Runtime.Remoting.Activation;
using System.Diagnostics;

using ATL;

internal partial class Module1
{
    /// <summary>
    /// Copies the settings page's values into the job record and always returns true. Combo boxes
    /// are read live; the other values come from member fields.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SaveEditJobSettings(CDlgDravilixImapJobEditSetting* d, ST_IMAP_MIGRATION_JOB* objST_IMAP_MIGRATION_JOB)
    {
        // UpdateData(TRUE) must run first so the member fields read below hold the controls'
        // current values. Each combo index below is then stored one-based: index 2 becomes 3, and
        // no selection (CB_GETCURSEL returns -1) becomes 0.
        UpdateData((CWnd*)d, 1);
        *(int*)((nint)objST_IMAP_MIGRATION_JOB + 640) = SendMessageW(*(int*)((nint)d + 5304), CB_GETCURSEL, 0, 0) + 1;
        *(int*)((nint)objST_IMAP_MIGRATION_JOB + 644) = SendMessageW(*(int*)((nint)d + 7984), CB_GETCURSEL, 0, 0) + 1;
        *(int*)((nint)objST_IMAP_MIGRATION_JOB + 648) = SendMessageW(*(int*)((nint)d + 10664), CB_GETCURSEL, 0, 0) + 1;
        *(int*)((nint)objST_IMAP_MIGRATION_JOB + 652) = SendMessageW(*(int*)((nint)d + 13344), CB_GETCURSEL, 0, 0) + 1;
        // The int at 5264 gates the two fields below. When it is not 1, offsets 700 and 684 keep
        // whatever the record already held, while LoadEditJobSettings writes both back regardless
        // of this flag.
        if (*(int*)((nint)d + 5264) == 1)
        {
            *(int*)((nint)objST_IMAP_MIGRATION_JOB + 700) = *(int*)((nint)d + 15992);
            // Only combo index 1 gives 684 = 1; index 0, any other index or no selection stores 0.
            if (SendMessageW(*(int*)((nint)d + 16032), CB_GETCURSEL, 0, 0) == 1)
            {
                *(int*)((nint)objST_IMAP_MIGRATION_JOB + 684) = 1;
            }
            else
            {
                *(int*)((nint)objST_IMAP_MIGRATION_JOB + 684) = 0;
            }
        }
        *(int*)((nint)objST_IMAP_MIGRATION_JOB + 692) = *(int*)((nint)d + 21532) * 60000;
        *(int*)((nint)objST_IMAP_MIGRATION_JOB + 696) = *(int*)((nint)d + 21528);
        // Just above, the minutes value at 21532 is stored as milliseconds, so 5 minutes becomes
        // 300000. The product fits in an int only up to 35791 minutes. Because the method always
        // returns true, EditJobTab_GetJobData never stops at this page.
        return true;
    }
    /// <summary>
    /// Reverses SaveEditJobSettings by restoring combo selections and member fields from the
    /// record, and always returns true. UpdateData(FALSE) comes last so the members written here
    /// reach the controls; calling it earlier would leave the controls showing older values.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool LoadEditJobSettings(CDlgDravilixImapJobEditSetting* d, ST_IMAP_MIGRATION_JOB* objST_IMAP_MIGRATION_JOB)
    {
        // Stored values are one-based, so 1 selects index 0. A stored 0 gives -1, which
        // CB_SETCURSEL treats as clearing the selection.
        SendMessageW(*(int*)((nint)d + 5304), CB_SETCURSEL, (uint)(*(int*)((nint)objST_IMAP_MIGRATION_JOB + 640) - 1), 0);
        SendMessageW(*(int*)((nint)d + 7984), CB_SETCURSEL, (uint)(*(int*)((nint)objST_IMAP_MIGRATION_JOB + 644) - 1), 0);
        SendMessageW(*(int*)((nint)d + 10664), CB_SETCURSEL, (uint)(*(int*)((nint)objST_IMAP_MIGRATION_JOB + 648) - 1), 0);
        SendMessageW(*(int*)((nint)d + 13344), CB_SETCURSEL, (uint)(*(int*)((nint)objST_IMAP_MIGRATION_JOB + 652) - 1), 0);
        *(int*)((nint)d + 15992) = *(int*)((nint)objST_IMAP_MIGRATION_JOB + 700);
        // Any nonzero flag selects index 1, so a stored 2 reloads as index 1 and saves back as 1.
        if (*(int*)((nint)objST_IMAP_MIGRATION_JOB + 684) != 0)
        {
            SendMessageW(*(int*)((nint)d + 16032), CB_SETCURSEL, 1, 0);
        }
        else
        {
            SendMessageW(*(int*)((nint)d + 16032), CB_SETCURSEL, 0, 0);
        }
        *(int*)((nint)d + 21528) = *(int*)((nint)objST_IMAP_MIGRATION_JOB + 696);
        *(int*)((nint)d + 21532) = *(int*)((nint)objST_IMAP_MIGRATION_JOB + 692) / 1000 / 60;
        // Just above, milliseconds are turned back into whole minutes with integer division:
        // 300000 gives 5, while 90000 gives 1 and drops the remaining 30 seconds.
        UpdateData((CWnd*)d, 0);
        return true;
    }
    /// <summary>
    /// The mailbox dialogs below all report the simple dialog as their runtime base class.
    /// </summary>
    internal unsafe static CRuntimeClass* MultipleMailboxes_GetBaseClass()
    {
        return SimpleDialogRuntimeClass();
    }
    /// <summary>
    /// DDX_Control ties each control ID to the control object at the given offset, and DDX_Text
    /// moves edit text to or from a CString or int member in the direction UpdateData sets in pDX.
    /// For int members, text that isn't a number makes MFC report an error and abandon the
    /// exchange. These offsets are the ones the other MultipleMailboxes methods read.
    /// </summary>
    internal unsafe static void MultipleMailboxes_DoDataExchange(CDlgDravilixImapMultipleMailboxes* d, CDataExchange* pDX)
    {
        DDX_Control(pDX, IDC_ADD_MAILBOX, (CWnd*)((nint)d + 5272));
        DDX_Control(pDX, 1016, (CWnd*)((nint)d + 8136));
        DDX_Control(pDX, 1017, (CWnd*)((nint)d + 11000));
        DDX_Text(pDX, 1088, (CString*)((nint)d + 21232));
        DDX_Text(pDX, 1089, (int*)((nint)d + 21236));
        DDX_Control(pDX, 1060, (CWnd*)((nint)d + 21240));
        DDX_Text(pDX, 1097, (int*)((nint)d + 24104));
        DDX_Text(pDX, 1096, (CString*)((nint)d + 24108));
        DDX_Control(pDX, 1129, (CWnd*)((nint)d + 24112));
    }
    internal unsafe static AFX_MSGMAP* MultipleMailboxes_GetMessageMap(CDlgDravilixImapMultipleMailboxes* d)
    {
        return MultipleMailboxes_GetThisMessageMap();
    }
    internal unsafe static void MultipleMailboxes_Handler1(CDlgDravilixImapMultipleMailboxes* d)
    {
    }
    internal unsafe static void MultipleMailboxes_Handler2(CDlgDravilixImapMultipleMailboxes* d)
    {
    }
    /// <summary>
    /// Flips the byte at 21192: 0 becomes 1, and any nonzero value becomes 0, so a stray 2 turns
    /// into 0 rather than 1.
    /// </summary>
    internal unsafe static void MultipleMailboxes_ToggleFlag(CDlgDravilixImapMultipleMailboxes* d)
    {
        var flag = (CDlgDravilixImapMultipleMailboxes*)((nint)d + 21192);
        sbyte newValue;
        if (*(byte*)((nint)d + 21192) == 0)
        {
            newValue = 1;
        }
        else
        {
            newValue = 0;
        }
        *(sbyte*)flag = newValue;
    }
    /// <summary>
    /// Accepts every input: it returns true and leaves strError untouched.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool MultipleMailboxes_Validate(CDlgDravilixImapMultipleMailboxes* d, CString* strError)
    {
        return true;
    }
    /// <summary>
    /// Enables or disables the optional controls 1096, 1097 and 1099 together. The bool is first
    /// turned into the 1 or 0 int that EnableWindow takes.
    /// </summary>
    internal unsafe static void MultipleMailboxes_EnableOptionalControls(CDlgDravilixImapMultipleMailboxes* d, [MarshalAs(UnmanagedType.U1)] bool bIsEnable)
    {
        int bStatus;
        if (bIsEnable)
        {
            bStatus = 1;
        }
        else
        {
            bStatus = 0;
        }
        EnableWindow(GetDlgItem((CWnd*)d, 1096), bStatus);
        EnableWindow(GetDlgItem((CWnd*)d, 1097), bStatus);
        EnableWindow(GetDlgItem((CWnd*)d, 1099), bStatus);
    }
    /// <summary>
    /// Switches the dialog between a running and an idle layout. With true it sets the byte at 5264
    /// to 1, disables 1017, 1016, the add-mailbox button and 1098, and shows 1100 with SW_SHOW (5).
    /// With false it reverses each step and hides 1100 (0). Repeating a call with the same argument
    /// leaves the same state.
    /// </summary>
    internal unsafe static void MultipleMailboxes_EnableStopButton(CDlgDravilixImapMultipleMailboxes* d, [MarshalAs(UnmanagedType.U1)] bool bIsEnableStopButton)
    {
        if (bIsEnableStopButton)
        {
            *(sbyte*)((nint)d + 5264) = 1;
            EnableWindow(GetDlgItem((CWnd*)d, 1017), 0);
            EnableWindow(GetDlgItem((CWnd*)d, 1016), 0);
            EnableWindow(GetDlgItem((CWnd*)d, IDC_ADD_MAILBOX), 0);
            EnableWindow(GetDlgItem((CWnd*)d, 1098), 0);
            ShowWindow(GetDlgItem((CWnd*)d, 1100), 5);
        }
        else
        {
            *(sbyte*)((nint)d + 5264) = 0;
            EnableWindow(GetDlgItem((CWnd*)d, 1017), 1);
            EnableWindow(GetDlgItem((CWnd*)d, 1016), 1);
            EnableWindow(GetDlgItem((CWnd*)d, IDC_ADD_MAILBOX), 1);
            EnableWindow(GetDlgItem((CWnd*)d, 1098), 1);
            ShowWindow(GetDlgItem((CWnd*)d, 1100), 0);
        }
    }
    /// <summary>
    /// Reads the checkbox through the int stored 32 bytes into the control bound to ID 1060 (21240
    /// + 32 = 21272) and uses it as the window handle. Only BM_GETCHECK returning 1 counts as
    /// checked, so an indeterminate state (2) disables the optional controls.
    /// </summary>
    internal unsafe static void MultipleMailboxes_OnCheckBoxClicked(CDlgDravilixImapMultipleMailboxes* d)
    {
        bool bChk;
        if (SendMessageW(*(int*)((nint)d + 21272), BM_GETCHECK, 0, 0) != 1)
        {
            bChk = false;
        }
        else
        {
            bChk = true;
        }
        MultipleMailboxes_EnableOptionalControls(d, bChk);
    }
    /// <summary>
    /// Fills the server-info record from the members that DoDataExchange fills, so they hold the
    /// values from the last UpdateData(TRUE); only the checkbox is read live. Offsets 8 to 24 are
    /// written. Unlike SingleMailBox_GetServerInfo, offsets 0 and 4 are left unchanged.
    /// </summary>
    internal unsafe static void MultipleMailboxes_GetServerInfo(CDlgDravilixImapMultipleMailboxes* d, ST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE* refST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE)
    {
        bool bChk;
        if (SendMessageW(*(int*)((nint)d + 21272), BM_GETCHECK, 0, 0) != 1)
        {
            bChk = false;
        }
        else
        {
            bChk = true;
        }
        *(CString*)((nint)refST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE + 8) = *(CString*)((nint)d + 21232);
        *(int*)((nint)refST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE + 12) = *(int*)((nint)d + 21236);
        *(bool*)((nint)refST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE + 16) = bChk;
        *(CString*)((nint)refST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE + 20) = *(CString*)((nint)d + 24108);
        *(int*)((nint)refST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE + 24) = *(int*)((nint)d + 24104);
    }
    /// <summary>
    /// Returns true only when the int at 21196 is 1 or 2. The values 0, negatives and 3 or higher
    /// all count as no mode selected.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool MultipleMailboxes_IsModeSelected(CDlgDravilixImapMultipleMailboxes* d)
    {
        switch (*(int*)((nint)d + 21196))
        {
            case 1:
            case 2:
                return true;
            default:
                return false;
        }
    }
    internal unsafe static CRuntimeClass* Office365MultipleMailboxes_GetBaseClass()
    {
        return SimpleDialogRuntimeClass();
    }
    /// <summary>
    /// Binds five controls at 128-byte steps from 5264 to 5776. The grid that
    /// Office365MultipleMailboxes_UpdateGrid uses at 5904 follows them and is not bound here.
    /// </summary>
    internal unsafe static void Office365MultipleMailboxes_DoDataExchange(CDlgDravilixImapOffice365MultipleMailboxes* d, CDataExchange* pDX)
    {
        DDX_Control(pDX, 1021, (CWnd*)((nint)d + 5264));
        DDX_Control(pDX, 1022, (CWnd*)((nint)d + 5392));
        DDX_Control(pDX, 1002, (CWnd*)((nint)d + 5520));
        DDX_Control(pDX, 1024, (CWnd*)((nint)d + 5648));
        DDX_Control(pDX, 1025, (CWnd*)((nint)d + 5776));
    }
    internal unsafe static AFX_MSGMAP* Office365MultipleMailboxes_GetMessageMap(CDlgDravilixImapOffice365MultipleMailboxes* d)
    {
        return Office365MultipleMailboxes_GetThisMessageMap();
    }
    internal unsafe static void Office365MultipleMailboxes_Handler1(CDlgDravilixImapOffice365MultipleMailboxes* d)
    {
    }
    internal unsafe static void Office365MultipleMailboxes_Handler2(CDlgDravilixImapOffice365MultipleMailboxes* d)
    {
    }
    internal unsafe static void Office365MultipleMailboxes_Handler3(CDlgDravilixImapOffice365MultipleMailboxes* d)
    {
    }
    /// <summary>
    /// Passes the grid control embedded at offset 5904 to cbn with the argument 1.
    /// </summary>
    internal unsafe static void Office365MultipleMailboxes_UpdateGrid(CDlgDravilixImapOffice365MultipleMailboxes* d)
    {
        cbn((CBCGPGridCtrl*)((nint)d + 5904), 1);
    }
    internal unsafe static CRuntimeClass* ExchangeSingleMailBox_GetBaseClass()
    {
        return SimpleDialogRuntimeClass();
    }
    /// <summary>
    /// Exchanges the int for ID 1001 and the strings for IDs 1000, 1002 and 1003 in consecutive
    /// 4-byte slots, then binds controls 1129 and 1117. The single-mailbox dialogs use the same
    /// first four offsets for the same IDs.
    /// </summary>
    internal unsafe static void ExchangeSingleMailBox_DoDataExchange(CDlgDravilixImapExchangeSingleMailBox* d, CDataExchange* pDX)
    {
        DDX_Text(pDX, 1001, (int*)((nint)d + 5264));
        DDX_Text(pDX, 1000, (CString*)((nint)d + 5268));
        DDX_Text(pDX, 1002, (CString*)((nint)d + 5272));
        DDX_Text(pDX, 1003, (CString*)((nint)d + 5276));
        DDX_Control(pDX, 1129, (CWnd*)((nint)d + 5280));
        DDX_Control(pDX, 1117, (CWnd*)((nint)d + 8184));
    }
    internal unsafe static AFX_MSGMAP* ExchangeSingleMailBox_GetMessageMap(CDlgDravilixImapExchangeSingleMailBox* d)
    {
        return ExchangeSingleMailBox_GetThisMessageMap();
    }
    internal unsafe static void ExchangeSingleMailBox_Handler1(CDlgDravilixImapExchangeSingleMailBox* d)
    {
    }
    internal unsafe static void ExchangeSingleMailBox_Handler2(CDlgDravilixImapExchangeSingleMailBox* d)
    {
    }
    internal unsafe static CRuntimeClass* SingleMailBox_GetBaseClass()
    {
        return SimpleDialogRuntimeClass();
    }
    /// <summary>
    /// Uses the same four text members as the Exchange variant, plus a string and int pair at 8144
    /// and 8148 for IDs 1102 and 1103, which follow the checkbox state. The checkbox for ID 1060 is
    /// bound at 5280, so its window handle is read at 5312.
    /// </summary>
    internal unsafe static void SingleMailBox_DoDataExchange(CDlgDravilixImapSingleMailBox* d, CDataExchange* pDX)
    {
        DDX_Text(pDX, 1000, (CString*)((nint)d + 5268));
        DDX_Text(pDX, 1002, (CString*)((nint)d + 5272));
        DDX_Text(pDX, 1003, (CString*)((nint)d + 5276));
        DDX_Text(pDX, 1001, (int*)((nint)d + 5264));
        DDX_Control(pDX, 1060, (CWnd*)((nint)d + 5280));
        DDX_Text(pDX, 1102, (CString*)((nint)d + 8144));
        DDX_Text(pDX, 1103, (int*)((nint)d + 8148));
        DDX_Control(pDX, 1129, (CWnd*)((nint)d + 8184));
        DDX_Control(pDX, 1117, (CWnd*)((nint)d + 11088));
    }
    internal unsafe static AFX_MSGMAP* SingleMailBox_GetMessageMap(CDlgDravilixImapSingleMailBox* d)
    {
        return SingleMailBox_GetThisMessageMap();
    }
    internal unsafe static void SingleMailBox_Handler1(CDlgDravilixImapSingleMailBox* d)
    {
    }
    internal unsafe static void SingleMailBox_Handler2(CDlgDravilixImapSingleMailBox* d)
    {
    }
    /// <summary>
    /// Copies all seven fields, including offsets 0 and 4, which MultipleMailboxes_GetServerInfo
    /// leaves alone. Offset 8 gets the ID 1002 string and offset 12 gets the ID 1001 int. The
    /// values are those from the last DDX exchange; only the checkbox is read live.
    /// </summary>
    internal unsafe static void SingleMailBox_GetServerInfo(CDlgDravilixImapSingleMailBox* d, ST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE* refST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE)
    {
        *(CString*)refST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE = *(CString*)((nint)d + 5268);
        *(CString*)((nint)refST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE + 4) = *(CString*)((nint)d + 5276);
        bool bChk;
        if (SendMessageW(*(int*)((nint)d + 5312), BM_GETCHECK, 0, 0) != 1)
        {
            bChk = false;
        }
        else
        {
            bChk = true;
        }
        *(CString*)((nint)refST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE + 8) = *(CString*)((nint)d + 5272);
        *(int*)((nint)refST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE + 12) = *(int*)((nint)d + 5264);
        *(bool*)((nint)refST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE + 16) = bChk;
        *(CString*)((nint)refST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE + 20) = *(CString*)((nint)d + 8144);
        *(int*)((nint)refST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE + 24) = *(int*)((nint)d + 8148);
    }
    /// <summary>
    /// Hands the int straight to EnableWindow, so any nonzero value enables controls 1102, 1103 and
    /// 1099.
    /// </summary>
    internal unsafe static void SingleMailBox_EnableOptionalControls(CDlgDravilixImapSingleMailBox* d, int bStatus)
    {
        EnableWindow(GetDlgItem((CWnd*)d, 1102), bStatus);
        EnableWindow(GetDlgItem((CWnd*)d, 1103), bStatus);
        EnableWindow(GetDlgItem((CWnd*)d, 1099), bStatus);
    }
    /// <summary>
    /// Maps BM_GETCHECK == 1 to 1 and every other state to 0 before updating the optional fields.
    /// </summary>
    internal unsafe static void SingleMailBox_OnCheckBoxClicked(CDlgDravilixImapSingleMailBox* d)
    {
        bool bChk;
        if (SendMessageW(*(int*)((nint)d + 5312), BM_GETCHECK, 0, 0) != 1)
        {
            bChk = false;
        }
        else
        {
            bChk = true;
        }
        SingleMailBox_EnableOptionalControls(d, bChk ? 1 : 0);
    }
    internal unsafe static CRuntimeClass* Office365SingleMailBox_GetBaseClass()
    {
        return SimpleDialogRuntimeClass();
    }
    /// <summary>
    /// Exchanges only the int and the three strings; unlike the other single-mailbox dialogs, it
    /// binds no controls.
    /// </summary>
    internal unsafe static void Office365SingleMailBox_DoDataExchange(CDlgDravilixImapOffice365SingleMailBox* d, CDataExchange* pDX)
    {
        DDX_Text(pDX, 1001, (int*)((nint)d + 5264));
        DDX_Text(pDX, 1000, (CString*)((nint)d + 5268));
        DDX_Text(pDX, 1002, (CString*)((nint)d + 5272));
        DDX_Text(pDX, 1003, (CString*)((nint)d + 5276));
    }
    internal unsafe static AFX_MSGMAP* Office365SingleMailBox_GetMessageMap(CDlgDravilixImapOffice365SingleMailBox* d)
    {
        return Office365SingleMailBox_GetThisMessageMap();
    }
    /// <summary>
    /// Runs the simple-dialog initialisation and returns 1, which lets Windows give default focus
    /// to the first control.
    /// </summary>
    internal unsafe static int Office365SingleMailBox_OnInitDialog(CDlgDravilixImapOffice365SingleMailBox* d)
    {
        SimpleDialog_OnInitDialog((CDravilixSimpleDialog*)d);
        return 1;
    }
    internal unsafe static void Office365SingleMailBox_Handler1(CDlgDravilixImapOffice365SingleMailBox* d)
    {
    }
    internal unsafe static void Office365SingleMailBox_Handler2(CDlgDravilixImapOffice365SingleMailBox* d)
    {
    }
    /// <summary>
    /// This dialog derives straight from CDialog rather than from the simple dialog, and its
    /// DoDataExchange exchanges nothing.
    /// </summary>
    internal unsafe static CRuntimeClass* DlgTest_GetBaseClass()
    {
        return DialogRuntimeClass();
    }
    internal unsafe static void DlgTest_DoDataExchange(CDlgTest* d, CDataExchange* pDX)
    {
    }
    internal unsafe static CRuntimeClass* EditJobTab_GetBaseClass()
    {
        return CBCGPTabWndGetThisClass();
    }
    internal unsafe static AFX_MSGMAP* EditJobTab_GetMessageMap(CEditJobTab* d)
    {
        return EditJobTab_GetThisMessageMap();
    }
    /// <summary>
    /// Hides all five pages first so that at most one is visible, then shows the page for
    /// iActiveTab with SW_SHOW (5). The index order is credential 0, directory 1, filter 2,
    /// scheduler 3 and settings 4, which differs from the pages' order in memory. Any other index
    /// leaves every page hidden.
    /// </summary>
    internal unsafe static void EditJobTab_SetActiveTab(CEditJobTab* d, int iActiveTab)
    {
        var credentialPage = (CEditJobTab*)((nint)d + 16064);
        ShowWindow((CWnd*)credentialPage, 0);
        var filterPage = (CEditJobTab*)((nint)d + 21360);
        ShowWindow((CWnd*)filterPage, 0);
        var schedulerPage = (CEditJobTab*)((nint)d + 40464);
        ShowWindow((CWnd*)schedulerPage, 0);
        var settingsPage = (CEditJobTab*)((nint)d + 45744);
        ShowWindow((CWnd*)settingsPage, 0);
        CEditJobTab* directoryPage = (CEditJobTab*)((nint)d + 67280);
        ShowWindow((CWnd*)directoryPage, 0);
        if (iActiveTab == 0)
        {
            ShowWindow((CWnd*)credentialPage, 5);
        }
        else if (iActiveTab == 1)
        {
            ShowWindow((CWnd*)directoryPage, 5);
        }
        else if (iActiveTab == 2)
        {
            ShowWindow((CWnd*)filterPage, 5);
        }
        else if (iActiveTab == 3)
        {
            ShowWindow((CWnd*)schedulerPage, 5);
        }
        else if (iActiveTab == 4)
        {
            // For the settings tab the log option starts enabled. It is turned off only when the
            // directory page has a window (nonzero handle at offset 32), UpdateData(TRUE) has
            // pulled that page's controls into members, and the tab's int at 82808 is nonzero. For
            // example, with no directory window the flag stays 1 and 82808 is never read.
            var enableFlag = 1;
            ShowWindow((CWnd*)settingsPage, 5);
            var directoryWindow = (CWnd*)directoryPage;
            if (directoryWindow != null && *(int*)((nint)directoryWindow + 32) != 0)
            {
                UpdateData((CWnd*)directoryPage, 1);
                int flag;
                if (*(int*)((nint)d + 82808) == 0)
                {
                    flag = enableFlag;
                }
                else
                {
                    flag = 0;
                }
                enableFlag = flag;
            }
            EnableEditJobSettingsLog((CDlgDravilixImapJobEditSetting*)settingsPage, enableFlag, 1);
        }
    }
    internal unsafe static void EditJobTab_OnSize(CEditJobTab* d, uint nType, int cx, int cy)
    {
        CBCGPTabWndOnSize((CBCGPTabWnd*)d, nType, cx, cy);
    }
    /// <summary>
    /// Stores the icon ID and data on the tab at 88100 and 88104 before passing both to the
    /// credential page. EditJobTab_CheckCredentials later compares the stored data with 1000.
    /// </summary>
    internal unsafe static void EditJobTab_SetClientIcon(CEditJobTab* d, int iClientIconID, uint dwData)
    {
        *(int*)((nint)d + 88100) = iClientIconID;
        *(int*)((nint)d + 88104) = (int)dwData;
        SetEditJobCredentialClientIcon((CDlgEditJobCradencial*)((nint)d + 16064), iClientIconID, dwData);
    }
    /// <summary>
    /// Only the credential page is validated here, and strError receives whatever that page writes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool EditJobTab_Validate(CEditJobTab* d, CString* strError)
    {
        return VerifyEditJobCredential((CDlgEditJobCradencial*)((nint)d + 16064), strError);
    }
    /// <summary>
    /// Saves the pages in a fixed order: credential, directory, filter, scheduler, settings, then
    /// item options. The chain stops at the first page that returns false. Pages already saved have
    /// written into the record by then, so a false result can leave the record partly updated. The
    /// item-option result is not checked.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool EditJobTab_GetJobData(CEditJobTab* d, ST_IMAP_MIGRATION_JOB* objST_IMAP_MIGRATION_JOB)
    {
        bool result = SaveEditJobCredential((CDlgEditJobCradencial*)((nint)d + 16064), objST_IMAP_MIGRATION_JOB);
        if (result)
        {
            result = SaveEditBackupDirectory((CDlgEditBackupDirectory*)((nint)d + 67280), objST_IMAP_MIGRATION_JOB);
            if (result)
            {
                result = SaveEditJobFilter((CDlgEditJobFilter*)((nint)d + 21360), objST_IMAP_MIGRATION_JOB);
                if (result)
                {
                    result = SaveEditJobScheduler((CDlgEditJobScheduler*)((nint)d + 40464), objST_IMAP_MIGRATION_JOB);
                    if (result)
                    {
                        result = SaveEditJobSettings((CDlgDravilixImapJobEditSetting*)((nint)d + 45744), objST_IMAP_MIGRATION_JOB);
                        if (result)
                        {
                            SaveJobItemsOption((CDlgJobItemsOption*)((nint)d + 82816), objST_IMAP_MIGRATION_JOB);
                        }
                    }
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Loads the record into the pages in the same order as EditJobTab_GetJobData and stops at the
    /// first false. Pages after the failing one keep their previous contents, and the item-option
    /// result is not checked.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool EditJobTab_SetJobData(CEditJobTab* d, ST_IMAP_MIGRATION_JOB* objST_IMAP_MIGRATION_JOB)
    {
        bool result = LoadEditJobCredential((CDlgEditJobCradencial*)((nint)d + 16064), objST_IMAP_MIGRATION_JOB);
        if (result)
        {
            result = LoadEditBackupDirectory((CDlgEditBackupDirectory*)((nint)d + 67280), objST_IMAP_MIGRATION_JOB);
            if (result)
            {
                result = LoadEditJobFilter((CDlgEditJobFilter*)((nint)d + 21360), objST_IMAP_MIGRATION_JOB);
                if (result)
                {
                    result = LoadEditJobScheduler((CDlgEditJobScheduler*)((nint)d + 40464), objST_IMAP_MIGRATION_JOB);
                    if (result)
                    {
                        result = LoadEditJobSettings((CDlgDravilixImapJobEditSetting*)((nint)d + 45744), objST_IMAP_MIGRATION_JOB);
                        if (result)
                        {
                            LoadJobItemsOption((CDlgJobItemsOption*)((nint)d + 82816), objST_IMAP_MIGRATION_JOB);
                        }
                    }
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Returns false without asking the credential page unless the data stored by
    /// EditJobTab_SetClientIcon equals 1000. With 1000, the page's own confirmation state is
    /// returned.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool EditJobTab_CheckCredentials(CEditJobTab* d)
    {
        bool result = false;
        if (*(int*)((nint)d + 88104) == 1000)
        {
            result = IsEditJobCredentialConfirmed((CDlgEditJobCradencial*)((nint)d + 16064));
        }
        return result;
    }
    internal unsafe static void ButtonProperty_Destruct(ST_BUTTON_PRPPERTY* d)
    {
    }
    /// <summary>
    /// Copies all eight 4-byte fields from offsets 0 to 28. Copying offset 16 after 24 makes no
    /// difference because each field is copied on its own, and copying a record onto itself leaves
    /// it unchanged.
    /// </summary>
    internal unsafe static void ButtonProperty_Assign(ST_BUTTON_PRPPERTY* d, ST_BUTTON_PRPPERTY* pST_BUTTON_PRPPERTY)
    {
        *(int*)d = *(int*)pST_BUTTON_PRPPERTY;
        *(int*)((nint)d + 4) = *(int*)((nint)pST_BUTTON_PRPPERTY + 4);
        *(int*)((nint)d + 8) = *(int*)((nint)pST_BUTTON_PRPPERTY + 8);
        *(int*)((nint)d + 12) = *(int*)((nint)pST_BUTTON_PRPPERTY + 12);
        *(int*)((nint)d + 20) = *(int*)((nint)pST_BUTTON_PRPPERTY + 20);
        *(int*)((nint)d + 24) = *(int*)((nint)pST_BUTTON_PRPPERTY + 24);
        *(int*)((nint)d + 16) = *(int*)((nint)pST_BUTTON_PRPPERTY + 16);
        *(int*)((nint)d + 28) = *(int*)((nint)pST_BUTTON_PRPPERTY + 28);
    }
    internal unsafe static void App_OnWindowActivated(CPelmeDorApp* d, CWnd* pWndActive)
    {
    }
    /// <summary>
    /// Reports a fixed 5000 ms recovery ping interval. The two methods that follow report no
    /// recovery parameter and no restart flags.
    /// </summary>
    internal unsafe static uint WinApp_GetApplicationRecoveryPingInterval(CWinApp* d)
    {
        return 5000;
    }
    internal unsafe static void* WinApp_GetApplicationRecoveryParameter(CWinApp* d)
    {
        return null;
    }
    internal unsafe static uint WinApp_GetApplicationRestartFlags(CWinApp* d)
    {
        return 0;
    }
    /// <summary>
    /// Each of the six queries from here masks one bit of the flags at offset 172 and returns that
    /// bit's value, not 1. With flags 0x3F, this one returns 32, the next 16, and so on down to 1
    /// for restart-manager support. Callers must test for nonzero rather than compare with 1.
    /// </summary>
    internal unsafe static int WinApp_RestoreAutosavedFilesAtRestart(CWinApp* d)
    {
        return *(int*)((nint)d + 172) & 32;
    }
    internal unsafe static int WinApp_ReopenPreviousFilesAtRestart(CWinApp* d)
    {
        return *(int*)((nint)d + 172) & 16;
    }
    internal unsafe static int WinApp_SupportsAutosaveAtInterval(CWinApp* d)
    {
        return *(int*)((nint)d + 172) & 8;
    }
    internal unsafe static int WinApp_SupportsAutosaveAtRestart(CWinApp* d)
    {
        return *(int*)((nint)d + 172) & 4;
    }
    internal unsafe static int WinApp_SupportsApplicationRecovery(CWinApp* d)
    {
        return *(int*)((nint)d + 172) & 2;
    }
    internal unsafe static int WinApp_SupportsRestartManager(CWinApp* d)
    {
        return *(int*)((nint)d + 172) & 1;
    }
    internal unsafe static void AboutDlg_Construct(CAboutDlg* d)
    {
        SimpleDialog_Construct((CDravilixSimpleDialog*)d);
    }
    internal unsafe static void AboutDlg_DoDataExchange(CAboutDlg* d, CDataExchange* pDX)
    {
    }
    internal unsafe static AFX_MSGMAP* AboutDlg_GetMessageMap(CAboutDlg* d)
    {
        return AboutDlg_GetThisMessageMap();
    }
    internal unsafe static void MainDlg_DoDataExchange(CPelmeDorDlg* d, CDataExchange* pDX)
    {
    }
    internal unsafe static AFX_MSGMAP* MainDlg_GetMessageMap(CPelmeDorDlg* d)
    {
        return MainDlg_GetThisMessageMap();
    }
    /// <summary>
    /// Waits 200 ms, then ends the dialog through CDialog::OnOK, which runs UpdateData(TRUE) and
    /// closes with IDOK; if that exchange fails, the dialog stays open. The message always returns
    /// 0.
    /// </summary>
    internal unsafe static int MainDlg_OnCloseRequest(CPelmeDorDlg* d, uint wParam, int lParam)
    {
        Sleep(200);
        CDialogOnOK((CDialog*)d);
        return 0;
    }
    /// <summary>
    /// Returns the icon handle stored at 5284 as it is.
    /// </summary>
    internal unsafe static HICON__* MainDlg_GetIcon(CPelmeDorDlg* d)
    {
        return (HICON__*)*(int*)((nint)d + 5284);
    }
    internal unsafe static void AboutDlg_Handler(CAboutDlg* d)
    {
    }
    /// <summary>
    /// Dispatches WM_COPYDATA on the dwData code at offset 0. Code 1433 creates a job and 1432
    /// edits one, using the ST_OPEN_CREATE_EDIT_JOB that lpData at offset 8 points to, and the
    /// method returns 1. Other codes, or a null lpData, fall through to Default. The data belongs
    /// to the sender and is valid only while this message is handled, so the job handlers must copy
    /// anything they keep.
    /// </summary>
    internal unsafe static int MainDlg_OnCopyData(CPelmeDorDlg* d, CWnd* pWnd, tagCOPYDATASTRUCT* pCopyDataStruct)
    {
        var uDataControl = (uint)(*(int*)((nint)pCopyDataStruct + 0));
        if (uDataControl == 1433)
        {
            var lpData = (ST_OPEN_CREATE_EDIT_JOB*)*(int*)((nint)pCopyDataStruct + 8);
            if (lpData != null)
            {
                MainDlg_CreateJob(d, lpData);
                return 1;
            }
        }
        else if (uDataControl == 1432)
        {
            var lpData = (ST_OPEN_CREATE_EDIT_JOB*)*(int*)((nint)pCopyDataStruct + 8);
            if (lpData != null)
            {
                MainDlg_EditJob(d, lpData);
                return 1;
            }
        }

        return Default((CWnd*)d);
    }
    /// <summary>
    /// Lets default processing run first, then clears bit 0x40 (SWP_SHOWWINDOW; -65 is its
    /// complement) in the WINDOWPOS flags at offset 24, so this position change cannot show the
    /// window. All other flag bits are kept.
    /// </summary>
    internal unsafe static void MainDlg_OnWindowPosChanging(CPelmeDorDlg* d, tagWINDOWPOS* lpwndpos)
    {
        Default((CWnd*)d);
        if (lpwndpos != null)
        {
            *(int*)((nint)lpwndpos + 24) = *(int*)((nint)lpwndpos + 24) & -65;
        }
    }
    internal unsafe static CRuntimeClass* PropertyWindowLeft_GetBaseClass()
    {
        return CDialogGetThisClass();
    }
    internal unsafe static void PropertyWindowLeft_DoDataExchange(CDravilixPropertyWindowLeft* d, CDataExchange* pDX)
    {
        DDX_Control(pDX, 1130, (CWnd*)((nint)d + 4160));
    }
    internal unsafe static AFX_MSGMAP* PropertyWindowLeft_GetMessageMap(CDravilixPropertyWindowLeft* d)
    {
        return PropertyWindowLeft_GetThisMessageMap();
    }
    internal unsafe static void PropertyWindowLeft_Handler1(CDravilixPropertyWindowLeft* d)
    {
    }
    internal unsafe static void PropertyWindowLeft_Handler2(CDravilixPropertyWindowLeft* d)
    {
    }
    /// <summary>
    /// Does nothing at all when iBitMapID is 0, not even set the colour. Otherwise it records the
    /// ID, sets the colour and loads the bitmap into the CBitmap at 4632. If loading fails, the ID
    /// at 4640 is reset to 0 so it never names a bitmap that isn't attached.
    /// </summary>
    internal unsafe static void PropertyWindowLeft_SetBackground(CDravilixPropertyWindowLeft* d, uint colorBackgroun, int iBitMapID)
    {
        if (iBitMapID != 0)
        {
            *(int*)((nint)d + 4640) = iBitMapID;
            SetBackgroundColor((CBCGPDialog*)d, colorBackgroun, 1);
            if (Bitmap_LoadBitmap((CBitmap*)((nint)d + 4632), (uint)(*(int*)((nint)d + 4640))) == 0)
            {
                *(int*)((nint)d + 4640) = 0;
            }
        }
    }
    /// <summary>
    /// Truncates the ID to 16 bits (0x10065 becomes 0x65), finds the module holding that resource
    /// of type RT_BITMAP (2), loads it and attaches the handle. The result is Attach's, which is
    /// zero when LoadBitmapW finds nothing and returns null.
    /// </summary>
    internal unsafe static int Bitmap_LoadBitmap(CBitmap* d, uint nIDResource)
    {
        var nID = (ushort)nIDResource;
        return Attach((CGdiObject*)d, (void*)LoadBitmapW(AfxFindResourceHandle(nID, 2), nID));
    }
    /// <summary>
    /// Sets four fixed 32-bit values at offsets 0 to 12 and zeroes offsets 16 to 28, the same eight
    /// fields that ButtonProperty_Assign copies. It returns d so the call can be used like a
    /// constructor.
    /// </summary>
    internal unsafe static ST_BUTTON_PRPPERTY* ButtonProperty_Construct(ST_BUTTON_PRPPERTY* d)
    {
        *(int*)((nint)d + 0) = 16777215;
        *(int*)((nint)d + 4) = 15420;
        *(int*)((nint)d + 8) = 12357692;
        *(int*)((nint)d + 12) = 15391129;
        *(int*)((nint)d + 20) = 0;
        *(int*)((nint)d + 24) = 0;
        *(int*)((nint)d + 16) = 0;
        *(int*)((nint)d + 28) = 0;
        return d;
    }
    internal unsafe static CRuntimeClass* SimpleDialog_GetBaseClass()
    {
        return CDialogGetThisClass();
    }
    internal unsafe static AFX_MSGMAP* SimpleDialog_GetMessageMap(CDravilixSimpleDialog* d)
    {
        return SimpleDialog_GetThisMessageMap();
    }
    /// <summary>
    /// Always stores the bottom margin. The top and bottom flags, the height and the brush change
    /// only when at least one line is requested and iLineHight is at least 1; otherwise the earlier
    /// settings stay. For example, (1, 0, 0, c, 4) updates just the margin. The old brush is
    /// deleted before a new one is made, so repeated calls don't pile up GDI brushes.
    /// </summary>
    internal unsafe static void SimpleDialog_SetBorderLines(CDravilixSimpleDialog* d, int bIsSetTopBoderLine, int bIsSetBottomBoderLine, int iLineHight, uint clrBoderColor, int iBotomLineMargine)
    {
        *(int*)((nint)d + 4296) = iBotomLineMargine;
        if (bIsSetTopBoderLine != 0 || bIsSetBottomBoderLine != 0)
        {
            if (iLineHight >= 1)
            {
                *(int*)((nint)d + 4288) = bIsSetTopBoderLine;
                *(int*)((nint)d + 4292) = bIsSetBottomBoderLine;
                *(int*)((nint)d + 4300) = iLineHight;
                var oldBrush = (uint)(*(int*)((nint)d + 4304));
                if (oldBrush != 0)
                {
                    DeleteObject(oldBrush);
                }
                *(int*)((nint)d + 4304) = CreateSolidBrush(clrBoderColor);
            }
        }
    }
    /// <summary>
    /// For static controls (CTLCOLOR_STATIC, 6), ID 1130 is painted with the border brush when the
    /// top flag is exactly 1, and ID 1131 when the bottom flag is exactly 1, both with a
    /// transparent background (mode 1). Both lines share the one brush from
    /// SimpleDialog_SetBorderLines. Any other control or message type goes to the BCGP dialog's
    /// handler.
    /// </summary>
    internal unsafe static HBRUSH__* SimpleDialog_OnCtlColor(CDravilixSimpleDialog* d, CDC* pDC, CWnd* pWnd, uint nCtlColor)
    {
        if (nCtlColor == 6)
        {
            var bLineSet = *(int*)((nint)d + 4288);
            if (bLineSet == 1 && GetDlgCtrlID(pWnd) == 1130)
            {
                SetBkMode(pDC, 1);
                return (HBRUSH__*)*(int*)((nint)d + 4304);
            }
            bLineSet = *(int*)((nint)d + 4292);
            if (bLineSet == 1 && GetDlgCtrlID(pWnd) == 1131)
            {
                SetBkMode(pDC, 1);
                return (HBRUSH__*)*(int*)((nint)d + 4304);
            }
        }
        return OnCtlColor((CBCGPDialog*)d, pDC, pWnd, nCtlColor);
    }
    internal unsafe static  void delete(void* p, void* place, __clr_placement_new_t tag)
    {
    }
    /// <summary>
    /// Adds DestructApp to the module's managed atexit list so it runs when the module shuts down.
    /// </summary>
    internal unsafe static void RegisterAtExitCallback()
    {
        _atexit_m((delegate*<void>)(&DestructApp));
    }
    internal static void ThrowNestedModuleLoadException(Exception innerException, Exception nestedException)
    {
        throw new CrtImplementationDetails.ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
    }
    internal static void ThrowModuleLoadException(string errorMessage)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage);
    }
    internal static void ThrowModuleLoadException(string errorMessage, Exception innerException)
    {
        throw new CrtImplementationDetails.ModuleLoadException(errorMessage, innerException);
    }
    /// <summary>
    /// Adds the handler to the list run when the module's domain unloads; InitializeUninitializer
    /// registers DomainUnload through this method.
    /// </summary>
    internal static void RegisterModuleUninitializer(EventHandler handler)
    {
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
    }
    /// <summary>
    /// Reads the native GUID field by field: the 32-bit value at 0, the 16-bit values at 4 and 6,
    /// then the bytes at 8 to 15 in order. This matches the Guid constructor's arguments, so the
    /// layout is kept without reinterpreting raw memory.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static Guid ToGuid(_GUID* guid)
    {
        return new Guid((uint)(*(int*)guid), *(ushort*)((nint)guid + 4), *(ushort*)((nint)guid + 6), *(byte*)((nint)guid + 8), *(byte*)((nint)guid + 9), *(byte*)((nint)guid + 10), *(byte*)((nint)guid + 11), *(byte*)((nint)guid + 12), *(byte*)((nint)guid + 13), *(byte*)((nint)guid + 14), *(byte*)((nint)guid + 15));
    }
    /// <summary>
    /// Returns false while the recorded DllMain reason is 0 or 1, the Win32 process-detach and
    /// process-attach values, and true for any other value.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool __scrt_is_safe_for_managed_code()
    {
        switch (__scrt_native_dllmain_reason)
        {
            case 0:
            case 1:
                return false;
        }
        return true;
    }
    [SecuritySafeCritical]
    internal unsafe static int DefaultDomainCallback(void* cookie)
    {
        GC.KeepAlive(int.MaxValue);
        return 0;
    }
    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is true when per-process initialisation exists but
    /// isn't done, or when native initialisation exists, isn't done and the native startup state is
    /// 0. For example, with native initialisation pending, startup state 1 and no per-process part,
    /// the result is false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    [SecuritySafeCritical]
    internal static bool NeedsInitialization()
    {
        int needed;
        if (HasPerProcess() && !DefaultInitializedPerProcess || HasNative() && !DefaultInitializedNative && __scrt_current_native_startup_state == 0)
        {
            needed = 1;
        }
        else
        {
            needed = 0;
        }
        return (byte)needed != 0;
    }
    /// <summary>
    /// Uninitialisation is needed only once the default domain has been entered.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static bool NeedsUninitialization()
    {
        return DefaultDomainEntered;
    }
    /// <summary>
    /// This reset and the six after it return one flag each to its not-started value, so that step
    /// counts as not yet run.
    /// </summary>
    internal static void ResetDomainInitialized()
    {
        DomainInitialized = 0;
    }
    internal static void ResetDomainUninitialized()
    {
        DomainUninitialized = 0;
    }
    internal static void ResetIsDefaultDomain()
    {
        IsDefaultDomain = false;
    }
    internal static void ResetInitializedVtables()
    {
        InitializedVtables = CrtImplementationDetails.Progress.NotStarted;
    }
    internal static void ResetInitializedNative()
    {
        InitializedNative = CrtImplementationDetails.Progress.NotStarted;
    }
    internal static void ResetInitializedPerProcess()
    {
        InitializedPerProcess = CrtImplementationDetails.Progress.NotStarted;
    }
    internal static void ResetInitializedPerAppDomain()
    {
        InitializedPerAppDomain = CrtImplementationDetails.Progress.NotStarted;
    }
    /// <summary>
    /// Stores the failure message in the gcroot at d before default-domain initialisation runs, so
    /// the stored message describes the step in progress.
    /// </summary>
    [SecuritySafeCritical]
    internal unsafe static void InitializeDefaultAppDomain(CrtImplementationDetails.LanguageSupport* d)
    {
        GcrootAssign((gcroot*)d, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
        DefaultDomainInitialize();
    }
    [DebuggerStepThrough]
    [SecurityCritical]
    internal unsafe static void InitializeUninitializer(CrtImplementationDetails.LanguageSupport* d)
    {
        // As above, the message is stored first, and then DomainUnload is registered for the
        // unload events.
        GcrootAssign((gcroot*)d, "The C++ module failed to load during registration for the unload events.\n");
        RegisterModuleUninitializer(new EventHandler(DomainUnload));
    }
    /// <summary>
    /// Forwards to the runtime's application exit callback.
    /// </summary>
    [SecurityCritical]
    internal static void AppExitCallback()
    {
        _app_exit_callback();
    }
}
