/*
 * Binds dialog and property-page controls to members through MFC data exchange, and moves values
 * between those controls and a job structure's filter and settings fields. The filter dialog and
 * the filter property page follow the same pattern: a checkbox handler flips a byte flag and
 * enables or disables a group of controls, and GetFilter clears the job's filter and then refills
 * it from the grid, list and combobox state. The settings dialog runs UpdateData(TRUE) before
 * reading its DDX-bound members and UpdateData(FALSE) after writing them, so control values and
 * members stay in step. The rest are small helpers: field-by-field copy and compare of job
 * structures, chunked CArchive serialization of pointer arrays, list-control selection iteration,
 * OLE date ordering, restart-manager flag queries, and a WM_COPYDATA handler that sends create and
 * edit commands to the job dialog.
 */
using System;

internal partial class Module1
{
    /// <summary>
    /// Ties the filter dialog's control IDs to its members. GetFilter and the Set* helpers call
    /// GetSafeHwnd on these members, so they only reach live controls after this exchange has run,
    /// which MFC does from OnInitDialog. The folder list and its text box use IDs 1058 and 1059
    /// here.
    /// </summary>
    internal static unsafe void EditFilterDoDataExchange(CDlgDravilixImapRestoreEditFilter* pThis, CDataExchange* pDX)
    {
        DDX_DateTimeCtrl(pDX, 1020, &pThis->m_DateFrom);
        DDX_DateTimeCtrl(pDX, 1021, &pThis->m_DateTo);
        DDX_Control(pDX, 1023, &pThis->m_btnDateRange);
        DDX_Control(pDX, IDC_ADD_FOLDER_NAME, &pThis->m_btnAdd);
        DDX_Control(pDX, IDC_MULTI_TO, &pThis->m_checkBoxMultiTo);
        DDX_Control(pDX, IDC_FOLDER_NAME, &pThis->m_checkBoxFolderName);
        DDX_Control(pDX, 1030, &pThis->m_btnFolderName);
        DDX_Control(pDX, 1058, &pThis->m_editFolderName);
        DDX_Control(pDX, 1059, &pThis->m_editFolderNameText);
    }
    /// <summary>
    /// Returns the class's static message map so that MFC can route this dialog's commands and
    /// notifications to its handlers.
    /// </summary>
    internal static unsafe AFX_MSGMAP* EditFilterGetMessageMap(CDlgDravilixImapRestoreEditFilter* pThis)
    {
        return CDlgDravilixImapRestoreEditFilter.GetThisMessageMap();
    }
    /// <summary>
    /// Rebuilds the job's filter from the current control state. The filter is cleared first, so a
    /// section that is not enabled keeps its cleared value and nothing left over from an earlier
    /// call survives.
    /// </summary>
    internal static unsafe void EditFilterGetFilter(CDlgDravilixImapRestoreEditFilter* pThis, ST_IMAP_RESTORE_JOB* objST_IMAP_RESTORE_JOB)
    {
        ST_IMAP_RESTORE_FILTER* pstFilter = &objST_IMAP_RESTORE_JOB->stFilter;
        ClearFilter(pstFilter);
        // The multi-recipient section is copied only when the grid has at least one row and the
        // toggle flag is exactly 1.
        if (pThis->m_gridCtrlDataTo.GetRowCount(0) > 0 && pThis->m_bMultiTo == 1)
        {
            pstFilter->bMultiTo = 1;
            // Selection index 0 of the date-range combobox means include, matching
            // EditFilterSetDateRangeInclude. Any other index, including -1 when nothing is
            // selected, gives false.
            pstFilter->bMultiDateInclude = SendMessageW(pThis->m_btnDateRange.GetSafeHwnd(), CB_GETCURSEL, 0, 0) == 0;
            pThis->GetListStrTo(pstFilter->nListStrTo);
        }

        // Unlike the property page's version, this test uses OR: the folder section is filled when
        // the list has items or the flag is 1. The flag's value itself is copied into the filter.
        if (SendMessageW(pThis->m_editFolderName.GetSafeHwnd(), LVM_GETITEMCOUNT, 0, 0) > 0 || pThis->m_bFolderName == 1)
        {
            pstFilter->bFolderName = pThis->m_bFolderName;
            pstFilter->bFolderNameInclude = SendMessageW(pThis->m_btnFolderName.GetSafeHwnd(), CB_GETCURSEL, 0, 0) == 0;
            pThis->GetListStrFolderName(&pstFilter->listFolderName);
        }

        // The filter type is reset to 0 on every call, whatever sections were filled.
        objST_IMAP_RESTORE_JOB->nFilterType = 0;
    }
    /// <summary>
    /// Flips the multi-recipient flag and enables or disables its controls to match. Any non-zero
    /// flag becomes 0; for example a stored value of 2 turns into 0, and 0 turns into 1.
    /// </summary>
    internal static unsafe void EditFilterOnMultiToClicked(CDlgDravilixImapRestoreEditFilter* pThis)
    {
        int nNewState;
        if (pThis->m_bMultiTo == 0) nNewState = 1; else nNewState = 0;
        pThis->m_bMultiTo = (byte)nNewState;
        int bStatus = 0;
        if (pThis->m_bMultiTo == 1) bStatus = 1;
        EditFilterSetToControlsStatus(pThis, bStatus);
    }
    /// <summary>
    /// Same toggle as the multi-recipient handler, applied to the folder-name flag and its control
    /// group.
    /// </summary>
    internal static unsafe void EditFilterOnFolderNameClicked(CDlgDravilixImapRestoreEditFilter* pThis)
    {
        int nNewState;
        if (pThis->m_bFolderName == 0) nNewState = 1; else nNewState = 0;
        pThis->m_bFolderName = (byte)nNewState;
        int bStatus = 0;
        if (pThis->m_bFolderName == 1) bStatus = 1;
        EditFilterSetFolderNameControlsStatus(pThis, bStatus);
    }
    /// <summary>
    /// Enables or disables, as one group, the two date pickers, the add-date-range button, control
    /// 1014, the date-range combobox and the recipient grid. A non-zero bStatus enables them all.
    /// </summary>
    internal static unsafe void EditFilterSetToControlsStatus(CDlgDravilixImapRestoreEditFilter* pThis, int bStatus)
    {
        pThis->GetDlgItem(1020)->EnableWindow(bStatus);
        pThis->GetDlgItem(1021)->EnableWindow(bStatus);
        pThis->GetDlgItem(IDC_ADD_DATE_RANGE)->EnableWindow(bStatus);
        pThis->GetDlgItem(1014)->EnableWindow(bStatus);
        pThis->GetDlgItem(1023)->EnableWindow(bStatus);
        pThis->m_gridCtrlDataTo.EnableWindow(bStatus);
    }
    /// <summary>
    /// Enables or disables the folder-name group as one unit. Unlike the property page's version,
    /// this dialog's set does not include control 1024.
    /// </summary>
    internal static unsafe void EditFilterSetFolderNameControlsStatus(CDlgDravilixImapRestoreEditFilter* pThis, int bStatus)
    {
        pThis->GetDlgItem(IDC_DELETE_FOLDER_NAME)->EnableWindow(bStatus);
        pThis->GetDlgItem(1015)->EnableWindow(bStatus);
        pThis->GetDlgItem(IDC_ADD_FOLDER_NAME)->EnableWindow(bStatus);
        pThis->GetDlgItem(1030)->EnableWindow(bStatus);
        pThis->m_editFolderName.EnableWindow(bStatus);
    }
    /// <summary>
    /// Writes the include/exclude choice into the date-range combobox: index 0 stands for include
    /// and index 1 for exclude, the same mapping that GetFilter reads back.
    /// </summary>
    internal static unsafe void EditFilterSetDateRangeInclude(CDlgDravilixImapRestoreEditFilter* pThis, bool* pbInclude)
    {
        if (*pbInclude)
        {
            SendMessageW(pThis->m_btnDateRange.GetSafeHwnd(), CB_SETCURSEL, 0, 0);
        }

        else
        {
            SendMessageW(pThis->m_btnDateRange.GetSafeHwnd(), CB_SETCURSEL, 1, 0);
        }

    }
    /// <summary>
    /// Same index mapping as the date-range setter, applied to the folder-name combobox.
    /// </summary>
    internal static unsafe void EditFilterSetFolderNameInclude(CDlgDravilixImapRestoreEditFilter* pThis, bool* pbInclude)
    {
        if (*pbInclude)
        {
            SendMessageW(pThis->m_btnFolderName.GetSafeHwnd(), CB_SETCURSEL, 0, 0);
        }

        else
        {
            SendMessageW(pThis->m_btnFolderName.GetSafeHwnd(), CB_SETCURSEL, 1, 0);
        }

    }
    /// <summary>
    /// Passes destruction on to the base class; this class frees nothing of its own here.
    /// </summary>
    internal static unsafe void EditFilterDestructor(CDlgDravilixImapRestoreEditFilter* pThis)
    {
        pThis->BaseDestructor();
    }
    /// <summary>
    /// Follows MFC's selection-iteration protocol, where a position holds item index plus one and
    /// null ends the walk. For example, pos 3 returns index 2; if the next selected item after 2 is
    /// 5, pos becomes 6. When no further item is selected, LVM_GETNEXTITEM returns -1, so pos
    /// becomes 0 and the caller's loop stops. Flag 2 asks for selected items.
    /// </summary>
    internal static unsafe int ListCtrlGetNextSelectedItem(CListCtrl* pThis, __POSITION** pos)
    {
        uint nOldPos = (uint)((nint)(*pos) - 1);
        *pos = (__POSITION*)(SendMessageW(pThis->m_hWnd, LVM_GETNEXTITEM, nOldPos, 2) + 1);
        return (int)nOldPos;
    }
    /// <summary>
    /// Writes or reads nCount raw 4-byte elements through the archive. A count of 0 does nothing,
    /// and a null array with a non-zero count throws before any I/O takes place.
    /// </summary>
    internal static unsafe void SerializeGridItems(CArchive* ar, CBCGPGridItem** pElements, int nCount)
    {
        if (nCount != 0 && pElements == null)
        {
            AfxThrowInvalidArgException();
        }

        // Bit 1 of the archive mode is clear while storing, so this branch writes and the else
        // branch reads.
        if ((ar->m_nMode & 1) == 0)
        {
            uint nRemaining = (uint)nCount;
            CBCGPGridItem** pData = pElements;
            if ((uint)nCount > 0)
            {
                do
                {
                    uint nChunk;
                    // Caps each chunk so that its byte size, nChunk * 4 (at most 2147483644), fits
                    // in the uint length that is passed to Write and Read. For example, 10
                    // elements go out as one 40-byte call.
                    if (nRemaining >= 536870911U)
                    {
                        nChunk = 536870911U;
                    }

                    else
                    {
                        nChunk = nRemaining;
                    }

                    ar->Write(pData, nChunk * 4);
                    nRemaining = nRemaining - nChunk;
                    pData = (CBCGPGridItem**)((nint)pData + (nint)(nChunk * 4));
                }
                while (nRemaining > 0);
            }

        }

        else
        {
            uint nRemaining = (uint)nCount;
            CBCGPGridItem** pData = pElements;
            if ((uint)nCount > 0)
            {
                do
                {
                    uint nChunk;
                    if (nRemaining >= 536870911U)
                    {
                        nChunk = 536870911U;
                    }

                    else
                    {
                        nChunk = nRemaining;
                    }

                    uint nBytes = nChunk * 4;
                    // A short read means the archive ended before all elements arrived, so an
                    // end-of-file archive exception is raised instead of leaving the array partly
                    // filled without notice.
                    if (ar->Read(pData, nBytes) != nBytes)
                    {
                        AfxThrowArchiveException(CArchiveException.endOfFile, 0);
                        break;
                    }

                    nRemaining = nRemaining - nChunk;
                    pData = (CBCGPGridItem**)((nint)pData + (nint)(nChunk * 4));
                }
                while (nRemaining > 0);
            }
        }
    }
    /// <summary>
    /// Empties the list without touching the nodes one by one: the count, the free chain and the
    /// head and tail are reset, and then the plex blocks that hold all node memory are released
    /// together. Afterwards the list is empty and can be reused.
    /// </summary>
    internal static unsafe void ListRemoveAll(CList* pThis)
    {
        CList.CNode* pNode = pThis->m_pNodeHead;
        if (pNode != null)
        {
            do
            {
                pNode = pNode->pNext;
            }
            while (pNode != null);
        }

        pThis->m_nCount = 0;
        pThis->m_pNodeFree = null;
        pThis->m_pNodeTail = null;
        pThis->m_pNodeHead = null;
        // Clearing m_pBlocks after freeing the chain stops a later RemoveAll or allocation from
        // touching memory that has already been released.
        CPlex.FreeDataChain(pThis->m_pBlocks);
        pThis->m_pBlocks = null;
    }
    /// <summary>
    /// Returns true only when both dates have status 0 and the left date is later. If either status
    /// is non-zero, the result is false, so an invalid date never compares greater.
    /// </summary>
    internal static unsafe bool OleDateTimeGreater(COleDateTime* pLeft, COleDateTime* date)
    {
        if (pLeft->m_status == 0 && 0 == date->m_status)
        {
            double dtLeft = pLeft->m_dt;
            double dLeft;
            // OLE dates below zero store the day count and the time fraction with opposite signs,
            // so they are turned into a linear value before comparing. For example, -1.25 gives
            // ceiling -1, then -1 - (-1.25 + 1) = -0.75. Values above the small negative threshold
            // are used as they are.
            if (dtLeft > -5.787037037037037E-06)
            {
                dLeft = dtLeft;
            }

            else
            {
                double fLeft = System.Math.Ceiling(dtLeft);
                dLeft = fLeft - (dtLeft - fLeft);
            }

            double dtRight = date->m_dt;
            double dRight;
            if (dtRight > -5.787037037037037E-06)
            {
                dRight = dtRight;
            }

            else
            {
                double fRight = System.Math.Ceiling(dtRight);
                dRight = fRight - (dtRight - fRight);
            }

            // Both sides are now on one linear scale, so an ordinary double comparison orders them
            // correctly.
            return dLeft > dRight;
        }

        return false;
    }
    /// <summary>
    /// Tells MFC's runtime-class system that this dialog derives from CBCGPDialog.
    /// </summary>
    internal static unsafe CRuntimeClass* EditFilterGetBaseClass()
    {
        return CBCGPDialog.GetThisClass();
    }
    /// <summary>
    /// Binds the job dialog's controls. The IP address and ID are text bindings, so their members
    /// hold the typed values only after UpdateData(TRUE). The two account-access options are bound
    /// as check states.
    /// </summary>
    internal static unsafe void EditJobDoDataExchange(CDlgDravilixImapRestoreEditJob* pThis, CDataExchange* pDX)
    {
        DDX_Control(pDX, IDC_EDIT_SETTING, &pThis->m_btnSetting);
        DDX_Control(pDX, 1054, &pThis->m_checkBoxSSL);
        DDX_Text(pDX, 1051, &pThis->m_strIPAddress);
        DDX_Text(pDX, 1055, &pThis->m_strID);
        DDX_Control(pDX, 1059, &pThis->m_editPassword);
        DDX_Check(pDX, 1081, &pThis->m_bUserAccountReadOnly);
        DDX_Check(pDX, 1080, &pThis->m_bUserAccountFullControl);
    }
    internal static unsafe AFX_MSGMAP* EditJobGetMessageMap(CDlgDravilixImapRestoreEditJob* pThis)
    {
        return CDlgDravilixImapRestoreEditJob.GetThisMessageMap();
    }
    /// <summary>
    /// Switches the dialog between its idle and checking states. When bIsEnableStopButton is true,
    /// the listed controls, including OK and Cancel, are disabled and the stop button is shown
    /// (show command 5). When it is false, they are enabled and the stop button is hidden (show
    /// command 0).
    /// </summary>
    internal static unsafe void EditJobEnableStopButton(CDlgDravilixImapRestoreEditJob* pThis, bool bIsEnableStopButton)
    {
        int bEnable = 1;
        int nShowCmd = 0;
        if (bIsEnableStopButton)
        {
            bEnable = 0;
            nShowCmd = 5;
        }

        pThis->GetDlgItem(1040)->EnableWindow(bEnable);
        pThis->GetDlgItem(1038)->EnableWindow(bEnable);
        pThis->GetDlgItem(1039)->EnableWindow(bEnable);
        pThis->GetDlgItem(1041)->EnableWindow(bEnable);
        pThis->GetDlgItem(IDC_EDIT_FILTER)->EnableWindow(bEnable);
        pThis->GetDlgItem(1042)->EnableWindow(bEnable);
        pThis->GetDlgItem(1043)->EnableWindow(bEnable);
        pThis->GetDlgItem(IDC_CHECK_SERVER)->EnableWindow(bEnable);
        pThis->GetDlgItem(IDOK)->EnableWindow(bEnable);
        pThis->GetDlgItem(IDCANCEL)->EnableWindow(bEnable);
        pThis->GetDlgItem(IDC_STOP_CHECK)->ShowWindow(nShowCmd);
    }
    /// <summary>
    /// Fills a server-info record for a connection check. SSL comes from the checkbox's live state,
    /// while the address and ID come from the DDX members, which reflect only the last
    /// UpdateData(TRUE).
    /// </summary>
    internal static unsafe void EditJobGetServerInfo(CDlgDravilixImapRestoreEditJob* pThis, ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE* refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE)
    {
        bool bSSL = false;
        // BM_GETCHECK returns 1 only for a checked box, so the indeterminate state counts as not
        // SSL.
        if (SendMessageW(pThis->m_checkBoxSSL.GetSafeHwnd(), BM_GETCHECK, 0, 0) == 1)
        {
            bSSL = true;
        }

        refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE->strIPAddress = pThis->m_strIPAddress;
        refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE->nProtocol = pThis->m_nProtocol;
        refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE->bSSL = bSSL;
        refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE->strID = pThis->m_strID;
        refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE->nConnectionTimeout = pThis->m_nConnectionTimeout;
    }
    /// <summary>
    /// Assigns the five fields one by one and returns the destination so that calls can be chained
    /// like an assignment operator.
    /// </summary>
    internal static unsafe ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE* ServerInfoAssign(ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE* pThis, ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE* pSource)
    {
        pThis->strIPAddress = pSource->strIPAddress;
        pThis->nProtocol = pSource->nProtocol;
        pThis->bSSL = pSource->bSSL;
        pThis->strID = pSource->strID;
        pThis->nConnectionTimeout = pSource->nConnectionTimeout;
        return pThis;
    }
    /// <summary>
    /// Only a value of exactly 1 enables controls 1055 and 1057; any other value disables both.
    /// </summary>
    internal static unsafe void EditJobSetUserAccountControlsStatus(CDlgDravilixImapRestoreEditJob* pThis, int bIsEnable)
    {
        if (bIsEnable == 1)
        {
            pThis->GetDlgItem(1055)->EnableWindow(1);
            pThis->GetDlgItem(1057)->EnableWindow(1);
        }

        else
        {
            pThis->GetDlgItem(1055)->EnableWindow(0);
            pThis->GetDlgItem(1057)->EnableWindow(0);
        }
    }
    /// <summary>
    /// Re-evaluates the SSL checkbox whenever it is clicked and enables or disables controls 1055
    /// and 1057 to match its checked state.
    /// </summary>
    internal static unsafe void EditJobOnProtocolClicked(CDlgDravilixImapRestoreEditJob* pThis)
    {
        int bIsEnable = 0;
        if (SendMessageW(pThis->m_checkBoxSSL.GetSafeHwnd(), BM_GETCHECK, 0, 0) == 1)
        {
            bIsEnable = 1;
        }

        EditJobSetUserAccountControlsStatus(pThis, bIsEnable);
    }
    /// <summary>
    /// Copies every progress counter, size, timestamp, percentage and thread label from the source
    /// and returns the destination so that calls can be chained.
    /// </summary>
    internal static unsafe ST_IMAP_RESTORE_JOB_THREAD_COUNT* ThreadCountAssign(ST_IMAP_RESTORE_JOB_THREAD_COUNT* pThis, ST_IMAP_RESTORE_JOB_THREAD_COUNT* pSource)
    {
        pThis->nSucceedCount = pSource->nSucceedCount;
        pThis->nFailedCount = pSource->nFailedCount;
        pThis->nTotalCount = pSource->nTotalCount;
        pThis->nThreadTotalCount = pSource->nThreadTotalCount;
        pThis->strThreadID = pSource->strThreadID;
        pThis->strThreadSourceFolderName = pSource->strThreadSourceFolderName;
        pThis->strThreadMessageID = pSource->strThreadMessageID;
        pThis->strThreadDestination = pSource->strThreadDestination;
        pThis->nThreadMessageTotalCount = pSource->nThreadMessageTotalCount;
        pThis->nThreadMessageCurrentCount = pSource->nThreadMessageCurrentCount;
        pThis->nThreadMessageSize = pSource->nThreadMessageSize;
        pThis->nThreadMessageCurrentSize = pSource->nThreadMessageCurrentSize;
        pThis->nBodySize = pSource->nBodySize;
        pThis->nAttachSize = pSource->nAttachSize;
        pThis->nTotalSize = pSource->nTotalSize;
        pThis->nTotalCurrentSize = pSource->nTotalCurrentSize;
        pThis->time1Start = pSource->time1Start;
        pThis->time1End = pSource->time1End;
        pThis->time2Start = pSource->time2Start;
        pThis->time2End = pSource->time2End;
        pThis->nPercent = pSource->nPercent;
        pThis->nTotalPercent = pSource->nTotalPercent;
        pThis->nAverage = pSource->nAverage;
        pThis->nRemainTimeSeconds = pSource->nRemainTimeSeconds;
        return pThis;
    }
    /// <summary>
    /// Two records are equal only when all five fields match. The strings are compared with CString
    /// Compare, which returns 0 on an exact, case-sensitive match.
    /// </summary>
    internal static unsafe bool ServerInfoEquals(ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE* pThis, ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE* refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE)
    {
        if (pThis->strIPAddress.Compare(refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE->strIPAddress.GetString()) == 0 && pThis->nProtocol == refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE->nProtocol && pThis->bSSL == refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE->bSSL && pThis->strID.Compare(refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE->strID.GetString()) == 0 && pThis->nConnectionTimeout == refST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE->nConnectionTimeout)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Resets the eight counters and sizes to zero so that a record can be reused for a new tally.
    /// </summary>
    internal static unsafe void MailboxMapInfoInit(ST_RESTORE_MAILBOX_MAP_INFO* pThis)
    {
        pThis->nTotalCount = 0;
        pThis->nRestoreCount = 0;
        pThis->nDuplicatedCount = 0;
        pThis->nRestoreApprovedSourceFolderCount = 0;
        pThis->nRestoreApprovedDestinationFolderCount = 0;
        pThis->nRestoreApprovedSourceAndDestinationFolderCount = 0;
        pThis->nTotalSize = 0;
        pThis->nRestoreApprovedSourceAndDestinationFolderSize = 0;
    }
    /// <summary>
    /// Does the same zeroing as MailboxMapInfoInit but returns the record, so that it can serve as
    /// a constructor.
    /// </summary>
    internal static unsafe ST_RESTORE_MAILBOX_MAP_INFO* MailboxMapInfoConstruct(ST_RESTORE_MAILBOX_MAP_INFO* pThis)
    {
        pThis->nTotalCount = 0;
        pThis->nRestoreCount = 0;
        pThis->nDuplicatedCount = 0;
        pThis->nRestoreApprovedSourceFolderCount = 0;
        pThis->nRestoreApprovedDestinationFolderCount = 0;
        pThis->nRestoreApprovedSourceAndDestinationFolderCount = 0;
        pThis->nTotalSize = 0;
        pThis->nRestoreApprovedSourceAndDestinationFolderSize = 0;
        return pThis;
    }
    /// <summary>
    /// Tells MFC's runtime-class system that the settings dialog derives from CBCGPDialog.
    /// </summary>
    internal static unsafe CRuntimeClass* EditSettingGetBaseClass()
    {
        return CBCGPDialog.GetThisClass();
    }
    /// <summary>
    /// Binds the settings dialog's controls. IDs 1072 to 1074 are bound twice, as text into string
    /// members and as control objects, so the folder paths can be read as values and the edit boxes
    /// can also be handled directly.
    /// </summary>
    internal static unsafe void EditSettingDoDataExchange(CDlgDravilixImapRestoreJobEditSetting* pThis, CDataExchange* pDX)
    {
        DDX_Control(pDX, 1063, &pThis->m_editCreateTemp);
        DDX_Control(pDX, 1064, &pThis->m_editError);
        DDX_Control(pDX, 1067, &pThis->m_editDuplicated);
        DDX_Control(pDX, 1068, &pThis->m_editMsgFile);
        DDX_Text(pDX, 1070, &pThis->m_bDeleteMessage);
        DDX_Control(pDX, 1069, &pThis->m_checkBoxMailStorage);
        DDX_Text(pDX, 1072, &pThis->m_strTempFolder);
        DDX_Text(pDX, 1073, &pThis->m_strErrorFolder);
        DDX_Text(pDX, 1074, &pThis->m_strDuplicateFolder);
        DDX_Control(pDX, 1072, &pThis->m_editTempFolder);
        DDX_Control(pDX, 1073, &pThis->m_editErrorFolder);
        DDX_Control(pDX, 1074, &pThis->m_editDuplicateFolder);
        DDX_Control(pDX, 1071, &pThis->m_checkBoxDeleteMessage);
        DDX_Control(pDX, 1078, &pThis->m_log_checkBox);
        DDX_Text(pDX, 1075, &pThis->m_nLogLevel_combobox);
        DDX_Text(pDX, 1077, &pThis->m_nLogSize);
    }
    internal static unsafe void EditSettingDestructor(CDlgDravilixImapRestoreJobEditSetting* pThis)
    {
        pThis->BaseDestructor();
    }
    /// <summary>
    /// Copies the dialog's settings into the job. UpdateData(TRUE) must run first, because the
    /// delete flag, log level and log size are read from DDX members rather than from the controls.
    /// This version always returns true.
    /// </summary>
    internal static unsafe bool EditSettingGetJobSetting(CDlgDravilixImapRestoreJobEditSetting* pThis, ST_IMAP_RESTORE_JOB* objST_IMAP_RESTORE_JOB)
    {
        pThis->UpdateData(1);
        // Index levels are stored 1-based while combobox selections are 0-based. For example,
        // selection 2 is stored as level 3, and an empty selection (-1) is stored as 0.
        objST_IMAP_RESTORE_JOB->nCreateIndexLevel = SendMessageW(pThis->m_editCreateTemp.GetSafeHwnd(), CB_GETCURSEL, 0, 0) + 1;
        objST_IMAP_RESTORE_JOB->nDeleteIndexLevel = SendMessageW(pThis->m_editError.GetSafeHwnd(), CB_GETCURSEL, 0, 0) + 1;
        objST_IMAP_RESTORE_JOB->nDuplicatedIndexLevel = SendMessageW(pThis->m_editDuplicated.GetSafeHwnd(), CB_GETCURSEL, 0, 0) + 1;
        objST_IMAP_RESTORE_JOB->nMsgFileIndexLevel = SendMessageW(pThis->m_editMsgFile.GetSafeHwnd(), CB_GETCURSEL, 0, 0) + 1;
        objST_IMAP_RESTORE_JOB->nDeleteSourceMessage = pThis->m_bDeleteMessage;
        // Only selection index 1 of the mail-storage control turns the flag on; any other index
        // turns it off.
        if (SendMessageW(pThis->m_checkBoxMailStorage.GetSafeHwnd(), CB_GETCURSEL, 0, 0) == 1)
        {
            objST_IMAP_RESTORE_JOB->bSaveEmlFile = 1;
        }

        else
        {
            objST_IMAP_RESTORE_JOB->bSaveEmlFile = 0;
        }

        objST_IMAP_RESTORE_JOB->nLogLevel = pThis->m_nLogLevel_combobox;
        // Turns the displayed minutes into milliseconds. For example, 5 becomes 300000, the
        // reverse of the division in EditSettingSetJobSetting.
        objST_IMAP_RESTORE_JOB->nLogSize = pThis->m_nLogSize * 60000;
        return true;
    }
    /// <summary>
    /// Loads the job's settings into the dialog by selecting combobox entries directly and setting
    /// the DDX members, then pushing those members to the controls with UpdateData(FALSE) at the
    /// end.
    /// </summary>
    internal static unsafe bool EditSettingSetJobSetting(CDlgDravilixImapRestoreJobEditSetting* pThis, ST_IMAP_RESTORE_JOB* objST_IMAP_RESTORE_JOB)
    {
        // Undoes the 1-based storage. For example, level 3 selects index 2, and level 0 becomes
        // the index 0xFFFFFFFF, which leaves no entry selected.
        SendMessageW(pThis->m_editCreateTemp.GetSafeHwnd(), CB_SETCURSEL, (uint)(objST_IMAP_RESTORE_JOB->nCreateIndexLevel - 1), 0);
        SendMessageW(pThis->m_editError.GetSafeHwnd(), CB_SETCURSEL, (uint)(objST_IMAP_RESTORE_JOB->nDeleteIndexLevel - 1), 0);
        SendMessageW(pThis->m_editDuplicated.GetSafeHwnd(), CB_SETCURSEL, (uint)(objST_IMAP_RESTORE_JOB->nDuplicatedIndexLevel - 1), 0);
        SendMessageW(pThis->m_editMsgFile.GetSafeHwnd(), CB_SETCURSEL, (uint)(objST_IMAP_RESTORE_JOB->nMsgFileIndexLevel - 1), 0);
        pThis->m_bDeleteMessage = objST_IMAP_RESTORE_JOB->nDeleteSourceMessage;
        if (objST_IMAP_RESTORE_JOB->bSaveEmlFile != 0)
        {
            SendMessageW(pThis->m_checkBoxMailStorage.GetSafeHwnd(), CB_SETCURSEL, 1, 0);
        }

        else
        {
            SendMessageW(pThis->m_checkBoxMailStorage.GetSafeHwnd(), CB_SETCURSEL, 0, 0);
        }

        pThis->m_nLogLevel_combobox = objST_IMAP_RESTORE_JOB->nLogLevel;
        // Integer division turns milliseconds back into minutes and drops any remainder. For
        // example, 90000 shows as 1, so saving again stores 60000.
        pThis->m_nLogSize = objST_IMAP_RESTORE_JOB->nLogSize / 1000 / 60;
        pThis->UpdateData(0);
        return true;
    }
    internal static unsafe void ButtonPropertyDestructor(ST_BUTTON_PRPPERTY* pThis)
    {
    }
    /// <summary>
    /// Assigns each button property field from the source in turn. The owner window pointer is
    /// shared by both records, not duplicated.
    /// </summary>
    internal static unsafe void ButtonPropertyCopy(ST_BUTTON_PRPPERTY* pThis, ST_BUTTON_PRPPERTY* pST_BUTTON_PRPPERTY)
    {
        pThis->rectButton = pST_BUTTON_PRPPERTY->rectButton;
        pThis->nState = pST_BUTTON_PRPPERTY->nState;
        pThis->bstrCaption = pST_BUTTON_PRPPERTY->bstrCaption;
        pThis->dwStyle = pST_BUTTON_PRPPERTY->dwStyle;
        pThis->dwStyleEx = pST_BUTTON_PRPPERTY->dwStyleEx;
        pThis->pWndOwner = pST_BUTTON_PRPPERTY->pWndOwner;
        pThis->btnStyle = pST_BUTTON_PRPPERTY->btnStyle;
        pThis->idButton = pST_BUTTON_PRPPERTY->idButton;
    }
    internal static unsafe void AppOnActivate(CJalmeTraApp* pThis, CWnd* pWndActive)
    {
    }
    /// <summary>
    /// The recovery ping interval is 5000 milliseconds.
    /// </summary>
    internal static unsafe uint AppGetApplicationRecoveryPingInterval(CWinApp* pThis)
    {
        return 5000;
    }
    internal static unsafe void* AppGetApplicationRecoveryParameter(CWinApp* pThis)
    {
        return null;
    }
    internal static unsafe uint AppGetApplicationRestartFlags(CWinApp* pThis)
    {
        return 0;
    }
    /// <summary>
    /// Each of these queries returns the masked bit itself, not 1, so a caller must test for
    /// non-zero. For example, this one returns 32 when the bit is set.
    /// </summary>
    internal static unsafe int AppRestoreAutosavedFilesAtRestart(CWinApp* pThis)
    {
        return pThis->m_dwRestartManagerSupportFlags & 32;
    }
    internal static unsafe int AppReopenPreviousFilesAtRestart(CWinApp* pThis)
    {
        return pThis->m_dwRestartManagerSupportFlags & 16;
    }
    internal static unsafe int AppSupportsAutosaveAtInterval(CWinApp* pThis)
    {
        return pThis->m_dwRestartManagerSupportFlags & 8;
    }
    internal static unsafe int AppSupportsAutosaveAtRestart(CWinApp* pThis)
    {
        return pThis->m_dwRestartManagerSupportFlags & 4;
    }
    internal static unsafe int AppSupportsApplicationRecovery(CWinApp* pThis)
    {
        return pThis->m_dwRestartManagerSupportFlags & 2;
    }
    internal static unsafe int AppSupportsRestartManager(CWinApp* pThis)
    {
        return pThis->m_dwRestartManagerSupportFlags & 1;
    }
    internal static unsafe void CreateJobDlgDoDataExchange(CJalmeTraDlg* pThis, CDataExchange* pDX)
    {
    }
    internal static unsafe AFX_MSGMAP* CreateJobDlgGetMessageMap(CJalmeTraDlg* pThis)
    {
        return CJalmeTraDlg.GetThisMessageMap();
    }
    /// <summary>
    /// Waits 200 ms and then ends the dialog through OnOK. Returning 0 marks the message as
    /// handled.
    /// </summary>
    internal static unsafe int CreateJobDlgOnCloseRequest(CJalmeTraDlg* pThis, uint wParam, int lParam)
    {
        Sleep(200);
        pThis->OnOK();
        return 0;
    }
    /// <summary>
    /// Masks off the low four bits, as system command IDs require. Command 16 is consumed here, and
    /// every other command goes to the base handler.
    /// </summary>
    internal static unsafe void CreateJobDlgOnSysCommand(CJalmeTraDlg* pThis, uint nID, int lParam)
    {
        if ((nID & 65520) != 16)
        {
            pThis->BaseOnSysCommand(nID, lParam);
        }
    }
    internal static unsafe HICON__* CreateJobDlgOnQueryDragIcon(CJalmeTraDlg* pThis)
    {
        return pThis->m_hIcon;
    }
    /// <summary>
    /// The empty body means Cancel or Escape does not end this dialog, because the base handler is
    /// never called.
    /// </summary>
    internal static unsafe void CreateJobDlgOnCancel(CJalmeTraDlg* pThis)
    {
    }
    /// <summary>
    /// Handles two WM_COPYDATA commands, 1431 for create and 1432 for edit. Each one is handled
    /// only when the payload is non-null and at least as large as the job structure, and it returns
    /// 1 to the sender. Any other command, or a payload that is too small, falls through to default
    /// processing.
    /// </summary>
    internal static unsafe int CreateJobDlgOnCopyData(CJalmeTraDlg* pThis, CWnd* pWnd, tagCOPYDATASTRUCT* pCopyDataStruct)
    {
        uint nCommand = (uint)pCopyDataStruct->dwData;
        if (nCommand == 1431)
        {
            ST_RESTORE_OPEN_CREATE_EDIT_JOB* pCreateJob = (ST_RESTORE_OPEN_CREATE_EDIT_JOB*)pCopyDataStruct->lpData;
            if (pCreateJob != null && pCopyDataStruct->cbData >= (uint)sizeof(ST_RESTORE_OPEN_CREATE_EDIT_JOB))
            {
                pThis->OnCreateSendJobInfo(pCreateJob);
                return 1;
            }

        }

        else
        {
            if (nCommand == 1432)
            {
                ST_RESTORE_OPEN_CREATE_EDIT_JOB* pEditJob = (ST_RESTORE_OPEN_CREATE_EDIT_JOB*)pCopyDataStruct->lpData;
                if (pEditJob != null && pCopyDataStruct->cbData >= (uint)sizeof(ST_RESTORE_OPEN_CREATE_EDIT_JOB))
                {
                    pThis->OnEditSendJobInfo(pEditJob);
                    return 1;
                }

            }
        }

        return pThis->Default();
    }
    /// <summary>
    /// Lets default processing run first and then clears bit 0x40 (SWP_SHOWWINDOW), so that a
    /// pending position change cannot make the window visible.
    /// </summary>
    internal static unsafe void CreateJobDlgOnWindowPosChanging(CJalmeTraDlg* pThis, tagWINDOWPOS* lpwndpos)
    {
        pThis->Default();
        if (lpwndpos != null)
        {
            lpwndpos->flags = lpwndpos->flags & -65;
        }

    }
    internal static unsafe CRuntimeClass* FilterPageGetBaseClass()
    {
        return CBCGPPropertyPage.GetThisClass();
    }
    /// <summary>
    /// Same bindings as the filter dialog, except that the folder list and its text box use IDs
    /// 1056 and 1057.
    /// </summary>
    internal static unsafe void FilterPageDoDataExchange(CDravilixImapSRFilterPage* pThis, CDataExchange* pDX)
    {
        DDX_DateTimeCtrl(pDX, 1020, &pThis->m_DateFrom);
        DDX_DateTimeCtrl(pDX, 1021, &pThis->m_DateTo);
        DDX_Control(pDX, 1023, &pThis->m_btnDateRange);
        DDX_Control(pDX, IDC_ADD_FOLDER_NAME, &pThis->m_btnAdd);
        DDX_Control(pDX, IDC_MULTI_TO, &pThis->m_checkBoxMultiTo);
        DDX_Control(pDX, IDC_FOLDER_NAME, &pThis->m_checkBoxFolderName);
        DDX_Control(pDX, 1030, &pThis->m_btnFolderName);
        DDX_Control(pDX, 1056, &pThis->m_editFolderName);
        DDX_Control(pDX, 1057, &pThis->m_editFolderNameText);
    }
    internal static unsafe AFX_MSGMAP* FilterPageGetMessageMap(CDravilixImapSRFilterPage* pThis)
    {
        return CDravilixImapSRFilterPage.GetThisMessageMap();
    }
    /// <summary>
    /// Both branches end in the base handler; the only difference is that the active flag set in
    /// OnSetActive is cleared when the page is left.
    /// </summary>
    internal static unsafe int FilterPageOnKillActive(CDravilixImapSRFilterPage* pThis)
    {
        if (pThis->m_bKillActive == 0)
        {
            return pThis->BaseOnKillActive();
        }

        pThis->m_bKillActive = 0;
        return pThis->BaseOnKillActive();
    }
    internal static unsafe int FilterPageOnSetActive(CDravilixImapSRFilterPage* pThis)
    {
        pThis->m_bKillActive = 1;
        return pThis->BaseOnSetActive();
    }
    /// <summary>
    /// Rebuilds the job's filter from the page in the same way as EditFilterGetFilter, with two
    /// differences: the folder section needs both list items and flag 1, and the filter type is not
    /// changed. strError is left untouched, and this version always returns true.
    /// </summary>
    internal static unsafe bool FilterPageGetFilter(CDravilixImapSRFilterPage* pThis, ST_IMAP_RESTORE_JOB* objST_IMAP_RESTORE_JOB, CString* strError)
    {
        ST_IMAP_RESTORE_FILTER* pstFilter = &objST_IMAP_RESTORE_JOB->stFilter;
        ClearFilter(pstFilter);
        if (pThis->m_gridCtrlDataTo.GetRowCount(0) > 0 && pThis->m_bMultiTo == 1)
        {
            pstFilter->bMultiTo = 1;
            pstFilter->bMultiDateInclude = SendMessageW(pThis->m_btnDateRange.GetSafeHwnd(), CB_GETCURSEL, 0, 0) == 0;
            pThis->GetListStrTo(pstFilter->nListStrTo);
        }

        // Both conditions must hold, so checking the box with an empty folder list leaves folder
        // filtering off.
        if (SendMessageW(pThis->m_editFolderName.GetSafeHwnd(), LVM_GETITEMCOUNT, 0, 0) > 0 && pThis->m_bFolderName == 1)
        {
            pstFilter->bFolderName = 1;
            pstFilter->bFolderNameInclude = SendMessageW(pThis->m_btnFolderName.GetSafeHwnd(), CB_GETCURSEL, 0, 0) == 0;
            pThis->GetListStrFolderName(&pstFilter->listFolderName);
        }

        return true;
    }
    internal static unsafe void FilterPageOnMultiToClicked(CDravilixImapSRFilterPage* pThis)
    {
        int nNewState;
        if (pThis->m_bMultiTo == 0) nNewState = 1; else nNewState = 0;
        pThis->m_bMultiTo = (byte)nNewState;
        int bStatus = 0;
        if (pThis->m_bMultiTo == 1) bStatus = 1;
        FilterPageSetToControlsStatus(pThis, bStatus);
    }
    internal static unsafe void FilterPageOnFolderNameClicked(CDravilixImapSRFilterPage* pThis)
    {
        int nNewState;
        if (pThis->m_bFolderName == 0) nNewState = 1; else nNewState = 0;
        pThis->m_bFolderName = (byte)nNewState;
        int bStatus = 0;
        if (pThis->m_bFolderName == 1) bStatus = 1;
        FilterPageSetFolderNameControlsStatus(pThis, bStatus);
    }
    internal static unsafe void FilterPageSetToControlsStatus(CDravilixImapSRFilterPage* pThis, int bStatus)
    {
        pThis->GetDlgItem(1020)->EnableWindow(bStatus);
        pThis->GetDlgItem(1021)->EnableWindow(bStatus);
        pThis->GetDlgItem(IDC_ADD_DATE_RANGE)->EnableWindow(bStatus);
        pThis->GetDlgItem(1014)->EnableWindow(bStatus);
        pThis->GetDlgItem(1023)->EnableWindow(bStatus);
        pThis->m_gridCtrlDataTo.EnableWindow(bStatus);
    }
    /// <summary>
    /// Like the dialog's folder group, but it also covers control 1024, so the whole group is
    /// enabled or disabled together.
    /// </summary>
    internal static unsafe void FilterPageSetFolderNameControlsStatus(CDravilixImapSRFilterPage* pThis, int bStatus)
    {
        pThis->GetDlgItem(IDC_DELETE_FOLDER_NAME)->EnableWindow(bStatus);
        pThis->GetDlgItem(1015)->EnableWindow(bStatus);
        pThis->GetDlgItem(IDC_ADD_FOLDER_NAME)->EnableWindow(bStatus);
        pThis->GetDlgItem(1024)->EnableWindow(bStatus);
        pThis->GetDlgItem(1030)->EnableWindow(bStatus);
        pThis->m_editFolderName.EnableWindow(bStatus);
    }
    /// <summary>
    /// Gives the page's base runtime class for MFC dynamic creation, the same value that
    /// FilterPageGetBaseClass returns.
    /// </summary>
    internal static unsafe CRuntimeClass* FilterPageGetBaseClassForCreate()
    {
        return CBCGPPropertyPage.GetThisClass();
    }
}
