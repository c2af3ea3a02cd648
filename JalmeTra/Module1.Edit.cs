// Editing a restore job: the job dialog (server, account, check), and from it the settings and
// filter dialogs, each loaded from the job and written back to it on OK.
internal partial class Module1
{
    internal const int IDC_EDIT_SETTING = 1014, IDC_EDIT_FILTER = 1037;
    /// <summary>
    /// Each map is built on the first call and then kept for the rest of the process.
    /// </summary>
    private static unsafe AFX_MSGMAP* s_editJobMap, s_editSettingMap, s_editFilterMap;

    /// <summary>
    /// The dialog reads and writes the caller's job in place and never frees it; the caller
    /// releases the job after deleting the dialog. SSL and the password are not copied here;
    /// EditJobOnInitDialog puts them straight into their controls.
    /// </summary>
    internal static unsafe CDlgDravilixImapRestoreEditJob* ConstructEditJob(CDlgDravilixImapRestoreEditJob* dialog, ST_IMAP_RESTORE_JOB* job)
    {
        CDialogConstruct(dialog, IDD_EDIT_JOB, null, ClassVtable(CDialogVtable(), ClassRecord(ref s_editJobClass, "CDlgDravilixImapRestoreEditJob", (uint)sizeof(CDlgDravilixImapRestoreEditJob), &CDialogGetThisClass),
            (VtDoDataExchange, (nint)(delegate*<CDlgDravilixImapRestoreEditJob*, CDataExchange*, void>)&EditJobDoDataExchange),
            (VtGetMessageMap, (nint)(delegate*<CDlgDravilixImapRestoreEditJob*, AFX_MSGMAP*>)&EditJobGetMessageMap),
            (VtOnInitDialog, (nint)(delegate*<CDlgDravilixImapRestoreEditJob*, int>)&EditJobOnInitDialog),
            (VtOnOK, (nint)(delegate*<CDlgDravilixImapRestoreEditJob*, void>)&EditJobOnOK)));
        dialog->m_pstJob = job;
        dialog->m_strIPAddress = job->strIPAddress;
        dialog->m_strID = job->strID;
        dialog->m_nProtocol = job->nProtocol;
        dialog->m_nConnectionTimeout = job->nConnectionTimeout;
        dialog->m_bUserAccountReadOnly = job->bUserAccountReadOnly;
        dialog->m_bUserAccountFullControl = job->bUserAccountFullControl;
        return dialog;
    }

    /// <summary>
    /// The base call comes first, since the controls exist only after it. Returning 1 lets Windows
    /// give the first control the focus. Stop starts disabled because no check is running.
    /// </summary>
    internal static unsafe int EditJobOnInitDialog(CDlgDravilixImapRestoreEditJob* dialog)
    {
        CDialogOnInitDialog(dialog);
        ST_IMAP_RESTORE_JOB* job = dialog->m_pstJob;
        SendMessageW(dialog->m_checkBoxSSL.GetSafeHwnd(), BM_SETCHECK, (uint)job->bSSL, 0);
        // nProtocol holds the port. A port of 0 shows as "0" and, in a server check, stands for
        // 993 with SSL or 143 without.
        GetControl(dialog->m_base.m_hWnd, IDC_PORT, null, "edit").Text = job->nProtocol.ToString();
        FindWnd(dialog->m_editPassword.m_hWnd).Text = CString.Get(&job->strPassword);
        EditJobOnProtocolClicked(dialog);
        EditJobEnableStopButton(dialog, false);
        return 1;
    }

    // The dialog's server info, port and password into the job.
    private static unsafe void EditJobGetServerInfoAndPort(CDlgDravilixImapRestoreEditJob* dialog, ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE* info)
    {
        UpdateData(dialog, 1);
        // Port text that isn't a number, an empty box included, leaves m_nProtocol at 0.
        int.TryParse(GetControl(dialog->m_base.m_hWnd, IDC_PORT, null, "edit").Text, out dialog->m_nProtocol);
        EditJobGetServerInfo(dialog, info);
    }

    /// <summary>
    /// This is the only place the job dialog writes the job, so Cancel leaves it unchanged, and the
    /// caller saves the file only on IDOK. The password comes from its edit, not from info.
    /// </summary>
    internal static unsafe void EditJobOnOK(CDlgDravilixImapRestoreEditJob* dialog)
    {
        ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE info;
        EditJobGetServerInfoAndPort(dialog, &info);
        ST_IMAP_RESTORE_JOB* job = dialog->m_pstJob;
        job->strIPAddress = info.strIPAddress;
        job->nProtocol = info.nProtocol;
        // Stored as int 1 or 0, the form the file's int fields take.
        job->bSSL = info.bSSL ? 1 : 0;
        job->strID = info.strID;
        job->nConnectionTimeout = info.nConnectionTimeout;
        CString.Set(&job->strPassword, FindWnd(dialog->m_editPassword.m_hWnd).Text);
        job->bUserAccountReadOnly = dialog->m_bUserAccountReadOnly;
        job->bUserAccountFullControl = dialog->m_bUserAccountFullControl;
        EndDialog(dialog, IDOK);
    }

    internal static unsafe AFX_MSGMAP* EditJobGetThisMessageMap() => s_editJobMap != null ? s_editJobMap : s_editJobMap = MessageMap(CDialogGetThisMessageMap(),
        ON_BN_CLICKED<CDlgDravilixImapRestoreEditJob>(1054, &EditJobOnProtocolClicked),
        ON_BN_CLICKED<CDlgDravilixImapRestoreEditJob>(IDC_EDIT_SETTING, &EditJobOnSetting),
        ON_BN_CLICKED<CDlgDravilixImapRestoreEditJob>(IDC_EDIT_FILTER, &EditJobOnFilter),
        ON_BN_CLICKED<CDlgDravilixImapRestoreEditJob>(IDC_CHECK_SERVER, &EditJobOnCheck),
        ON_BN_CLICKED<CDlgDravilixImapRestoreEditJob>(IDC_STOP_CHECK, &EditJobOnStop),
        ON_MESSAGE<CDlgDravilixImapRestoreEditJob>(WM_SERVER_CHECK_FINISHED, &EditJobOnCheckFinished));

    /// <summary>
    /// Checks what the dialog shows now, not the saved job. Stop stays enabled until the finish
    /// message arrives.
    /// </summary>
    internal static unsafe void EditJobOnCheck(CDlgDravilixImapRestoreEditJob* dialog)
    {
        ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE info;
        EditJobGetServerInfoAndPort(dialog, &info);
        EditJobEnableStopButton(dialog, true);
        StartServerCheck(dialog->m_base.m_hWnd, &info, FindWnd(dialog->m_editPassword.m_hWnd).Text);
    }

    /// <summary>
    /// This only cancels. The check thread still posts WM_SERVER_CHECK_FINISHED, which disables
    /// Stop again.
    /// </summary>
    internal static unsafe void EditJobOnStop(CDlgDravilixImapRestoreEditJob* dialog) => StopServerCheck();

    internal static unsafe int EditJobOnCheckFinished(CDlgDravilixImapRestoreEditJob* dialog, uint wParam, int lParam)
    {
        EditJobEnableStopButton(dialog, false);
        // The check thread sets ServerCheckAnswer before it posts this message.
        AfxMessageBox(ServerCheckAnswer);
        return 0;
    }

    /// <summary>
    /// The settings dialog writes into the same job on its OK. Those changes reach the file only if
    /// the job dialog then ends with OK, and the job dialog's OnOK leaves them in place.
    /// </summary>
    internal static unsafe void EditJobOnSetting(CDlgDravilixImapRestoreEditJob* dialog)
    {
        CDlgDravilixImapRestoreJobEditSetting* setting = (CDlgDravilixImapRestoreJobEditSetting*)@new((uint)sizeof(CDlgDravilixImapRestoreJobEditSetting));
        CDialogConstruct(setting, IDD_EDIT_SETTING, (CWnd*)dialog, ClassVtable(CDialogVtable(), ClassRecord(ref s_editSettingClass, "CDlgDravilixImapRestoreJobEditSetting", (uint)sizeof(CDlgDravilixImapRestoreJobEditSetting), &EditSettingGetBaseClass),
            (VtDoDataExchange, (nint)(delegate*<CDlgDravilixImapRestoreJobEditSetting*, CDataExchange*, void>)&EditSettingDoDataExchange),
            (VtGetMessageMap, (nint)(delegate*<CDlgDravilixImapRestoreJobEditSetting*, AFX_MSGMAP*>)&EditSettingGetMessageMap),
            (VtOnInitDialog, (nint)(delegate*<CDlgDravilixImapRestoreJobEditSetting*, int>)&EditSettingOnInitDialog),
            (VtOnOK, (nint)(delegate*<CDlgDravilixImapRestoreJobEditSetting*, void>)&EditSettingOnOK)));
        setting->m_pstJob = dialog->m_pstJob;
        DoModal(setting);
        // The destructor runs before delete, which only frees the memory.
        EditSettingDestructor(setting);
        delete(setting, (uint)sizeof(CDlgDravilixImapRestoreJobEditSetting));
    }

    /// <summary>
    /// No handlers of its own, only CDialog's.
    /// </summary>
    internal static unsafe AFX_MSGMAP* EditSettingGetMessageMap(CDlgDravilixImapRestoreJobEditSetting* dialog) => s_editSettingMap != null ? s_editSettingMap : s_editSettingMap = MessageMap(CDialogGetThisMessageMap());

    internal static unsafe int EditSettingOnInitDialog(CDlgDravilixImapRestoreJobEditSetting* dialog)
    {
        CDialogOnInitDialog(dialog);
        FillSettingCombos(dialog->m_base.m_hWnd);
        EditSettingSetJobSetting(dialog, dialog->m_pstJob);
        return 1;
    }

    internal static unsafe void EditSettingOnOK(CDlgDravilixImapRestoreJobEditSetting* dialog)
    {
        EditSettingGetJobSetting(dialog, dialog->m_pstJob);
        EndDialog(dialog, IDOK);
    }

    /// <summary>
    /// Same life cycle as the settings dialog: it shares the job, writes it on OK, and is destroyed
    /// and then freed.
    /// </summary>
    internal static unsafe void EditJobOnFilter(CDlgDravilixImapRestoreEditJob* dialog)
    {
        CDlgDravilixImapRestoreEditFilter* filter = (CDlgDravilixImapRestoreEditFilter*)@new((uint)sizeof(CDlgDravilixImapRestoreEditFilter));
        CDialogConstruct(filter, IDD_EDIT_FILTER, (CWnd*)dialog, ClassVtable(CDialogVtable(), ClassRecord(ref s_editFilterClass, "CDlgDravilixImapRestoreEditFilter", (uint)sizeof(CDlgDravilixImapRestoreEditFilter), &EditFilterGetBaseClass),
            (VtDoDataExchange, (nint)(delegate*<CDlgDravilixImapRestoreEditFilter*, CDataExchange*, void>)&EditFilterDoDataExchange),
            (VtGetMessageMap, (nint)(delegate*<CDlgDravilixImapRestoreEditFilter*, AFX_MSGMAP*>)&EditFilterGetMessageMap),
            (VtOnInitDialog, (nint)(delegate*<CDlgDravilixImapRestoreEditFilter*, int>)&EditFilterOnInitDialog),
            (VtOnOK, (nint)(delegate*<CDlgDravilixImapRestoreEditFilter*, void>)&EditFilterOnOK)));
        filter->m_pstJob = dialog->m_pstJob;
        DoModal(filter);
        EditFilterDestructor(filter);
        delete(filter, (uint)sizeof(CDlgDravilixImapRestoreEditFilter));
    }

    // The job's filter into the dialog: toggles, include choices, date ranges and folder names.
    internal static unsafe int EditFilterOnInitDialog(CDlgDravilixImapRestoreEditFilter* dialog)
    {
        CDialogOnInitDialog(dialog);
        ST_IMAP_RESTORE_FILTER* filter = &((ST_IMAP_RESTORE_JOB*)dialog->m_pstJob)->stFilter;
        FilterInitControls(dialog->m_base.m_hWnd, &dialog->m_gridCtrlDataTo);
        // The job keeps both toggles as ints; the dialog holds them as bytes.
        dialog->m_bMultiTo = (byte)filter->bMultiTo;
        dialog->m_bFolderName = (byte)filter->bFolderName;
        EditFilterSetDateRangeInclude(dialog, &filter->bMultiDateInclude);
        EditFilterSetFolderNameInclude(dialog, &filter->bFolderNameInclude);
        // The date-range list is held as a pointer value that stays 0 until ClearFilter makes it;
        // with 0 the grid stays empty. The folder-name list is part of the filter and always
        // there.
        if (filter->nListStrTo.value != 0)
        {
            FindWnd(dialog->m_gridCtrlDataTo.m_hWnd).Items.AddRange(ListGetStrings(filter->nListStrTo));
        }
        FindWnd(dialog->m_editFolderName.m_hWnd).Items.AddRange(ListGetStrings(&filter->listFolderName));
        EditFilterSetToControlsStatus(dialog, dialog->m_bMultiTo);
        EditFilterSetFolderNameControlsStatus(dialog, dialog->m_bFolderName);
        return 1;
    }

    internal static unsafe void EditFilterOnOK(CDlgDravilixImapRestoreEditFilter* dialog)
    {
        EditFilterGetFilter(dialog, dialog->m_pstJob);
        EndDialog(dialog, IDOK);
    }

    internal static unsafe AFX_MSGMAP* EditFilterGetThisMessageMap() => s_editFilterMap != null ? s_editFilterMap : s_editFilterMap = MessageMap(CDialogGetThisMessageMap(),
        ON_BN_CLICKED<CDlgDravilixImapRestoreEditFilter>(IDC_MULTI_TO, &EditFilterOnMultiToClicked),
        ON_BN_CLICKED<CDlgDravilixImapRestoreEditFilter>(IDC_FOLDER_NAME, &EditFilterOnFolderNameClicked),
        ON_BN_CLICKED<CDlgDravilixImapRestoreEditFilter>(IDC_ADD_DATE_RANGE, &EditFilterOnAddDateRange),
        ON_BN_CLICKED<CDlgDravilixImapRestoreEditFilter>(IDC_ADD_FOLDER_NAME, &EditFilterOnAddFolderName),
        ON_BN_CLICKED<CDlgDravilixImapRestoreEditFilter>(IDC_DELETE_FOLDER_NAME, &EditFilterOnDeleteFolderName));

    internal static unsafe void EditFilterOnAddDateRange(CDlgDravilixImapRestoreEditFilter* dialog)
    {
        // Pulls the pickers into m_DateFrom and m_DateTo before they are added as a range.
        UpdateData(dialog, 1);
        FilterAddDateRange(&dialog->m_DateFrom, &dialog->m_DateTo, dialog->m_gridCtrlDataTo.m_hWnd);
    }

    internal static unsafe void EditFilterOnAddFolderName(CDlgDravilixImapRestoreEditFilter* dialog) => FilterAddFolderName(dialog->m_editFolderNameText.m_hWnd, dialog->m_editFolderName.m_hWnd);

    internal static unsafe void EditFilterOnDeleteFolderName(CDlgDravilixImapRestoreEditFilter* dialog) => FilterDeleteFolderName(&dialog->m_editFolderName);
}
