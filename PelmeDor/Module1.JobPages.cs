/*
 * Moves IMAP migration job settings between MFC-style dialog objects and an ST_IMAP_MIGRATION_JOB
 * record, and keeps each dialog's controls enabled, shown or checked to match its option flags.
 * Save methods fill job fields from combo selections, list counts and UpdateData(d, 1), and the
 * load method writes job fields into dialog fields and pushes them out with UpdateData(d, 0).
 * Toggle and On handlers first change a 0/1 flag on the dialog and then call the matching Enable
 * or Update method, so controls are redrawn from the new value. Chunked archive serializers and
 * list-reset routines work on raw element buffers and node lists.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices.ComTypes;

internal static partial class Module1
{
	/// <summary>
	/// Clears the job's mail filter, then refills the address and date parts from the dialog. A
	/// part is written when its list has rows or its checkbox flag is 1, so a filled list is saved
	/// even while the filter is switched off; the enable flag then records the off state. Always
	/// returns true.
	/// </summary>
	internal static bool SaveEditJobFilter(ref CDlgEditJobFilter d, ref ST_IMAP_MIGRATION_JOB objST_IMAP_MIGRATION_JOB)
	{
		var mailFilter = objST_IMAP_MIGRATION_JOB.m_objMailFilter;
		// Clearing first drops entries from an earlier save, so the list holds only what the
		// dialog shows now.
		ClearMailFilter(mailFilter);
		if (GetRowCount(d.m_cListFrom, 0) > 0 || d.bEmailAddress == 1)
		{
			objST_IMAP_MIGRATION_JOB.chEnableEmailAddress = d.bEmailAddress != 0;
			// Combo index 0 means include, and any other index (including no selection, -1) means
			// exclude. This is the reverse of SelectEditJobFilterEmailInclude.
			objST_IMAP_MIGRATION_JOB.chEmailAddressFilterInclude = SendMessageW(d.m_cmbEmailAddressInclude.m_hWnd, CB_GETCURSEL, 0u, 0) == 0;
			AddEditJobFilterEmails(d, mailFilter.m_pEmailAddressList);
		}
		// The date block uses the same rule as the address block. The item count is read with
		// LVM_GETITEMCOUNT from m_cmbDateCreaterion.
		if (SendMessageW(d.m_cmbDateCreaterion.m_hWnd, LVM_GETITEMCOUNT, 0u, 0) > 0 || d.bDateBased == 1)
		{
			objST_IMAP_MIGRATION_JOB.chEnableDateBased = d.bDateBased != 0;
			objST_IMAP_MIGRATION_JOB.chDateBasedInclude = SendMessageW(d.m_cmbDateInclude.m_hWnd, CB_GETCURSEL, 0u, 0) == 0;
			SetEditJobFilterDates(d, objST_IMAP_MIGRATION_JOB.m_arrDateList);
		}
		// Copied from the dialog's current field on every save, whether or not either filter block
		// ran.
		objST_IMAP_MIGRATION_JOB.nMultiDateOption = d.m_bIsMultiple;
		return true;
	}

	internal static void ResetEditJobFilter(CDlgEditJobFilter d)
	{
	}

	internal static void ToggleEditJobFilterEmailAddress(ref CDlgEditJobFilter d)
	{
		// Any nonzero value becomes 0 and 0 becomes 1, so the flag is a clean 0/1 after the first
		// toggle.
		d.bEmailAddress = d.bEmailAddress == 0 ? 1 : 0;
		// The controls are enabled only when the flag is exactly 1, which matches the test
		// SaveEditJobFilter uses.
		EnableEditJobFilterEmailControls(d, d.bEmailAddress == 1 ? 1 : 0);
	}

	/// <summary>
	/// Enables or disables together the five date-filter controls with IDs 1056, 1057, 1058, 1017
	/// and 1070. bStatus is passed straight to EnableWindow.
	/// </summary>
	internal static void EnableEditJobFilterDateControls(in CDlgEditJobFilter d, int bStatus)
	{
		EnableWindow(GetDlgItem(d, 1056), bStatus);
		EnableWindow(GetDlgItem(d, 1057), bStatus);
		EnableWindow(GetDlgItem(d, 1058), bStatus);
		EnableWindow(GetDlgItem(d, 1017), bStatus);
		EnableWindow(GetDlgItem(d, 1070), bStatus);
	}

	/// <summary>
	/// Enables or disables together the address-filter controls with IDs 1063, 1064, 1059, 1062 and
	/// 1069, plus the address list itself.
	/// </summary>
	internal static void EnableEditJobFilterEmailControls(in CDlgEditJobFilter d, int bStatus)
	{
		EnableWindow(GetDlgItem(d, 1063), bStatus);
		EnableWindow(GetDlgItem(d, 1064), bStatus);
		EnableWindow(GetDlgItem(d, 1059), bStatus);
		EnableWindow(GetDlgItem(d, 1062), bStatus);
		EnableWindow(GetDlgItem(d, 1069), bStatus);
		EnableWindow(d.m_cListFrom, bStatus);
	}

	/// <summary>
	/// Selects combo index 0 for include and 1 for exclude, the mapping the save methods read back.
	/// </summary>
	internal static void SelectEditJobFilterEmailInclude(in CDlgEditJobFilter d, ref bool bEmailAddressInclude)
	{
		if (bEmailAddressInclude)
		{
			SendMessageW(d.m_cmbEmailAddressInclude.m_hWnd, CB_SETCURSEL, 0u, 0);
		}
		else
		{
			SendMessageW(d.m_cmbEmailAddressInclude.m_hWnd, CB_SETCURSEL, 1u, 0);
		}
	}

	internal static void ToggleEditJobFilterDateBased(ref CDlgEditJobFilter d)
	{
		d.bDateBased = d.bDateBased == 0 ? 1 : 0;
		EnableEditJobFilterDateControls(d, d.bDateBased == 1 ? 1 : 0);
	}

	internal static void SelectEditJobFilterDateInclude(in CDlgEditJobFilter d, ref bool bDateBasedInclude)
	{
		if (bDateBasedInclude)
		{
			SendMessageW(d.m_cmbDateInclude.m_hWnd, CB_SETCURSEL, 0u, 0);
		}
		else
		{
			SendMessageW(d.m_cmbDateInclude.m_hWnd, CB_SETCURSEL, 1u, 0);
		}
	}

	/// <summary>
	/// Returns the index stored in pos as pos - 1 and advances pos to the next selected list-view
	/// item plus one. Flag 2 is LVNI_SELECTED. When no further item is selected the message returns
	/// -1, so pos becomes 0. Example: pos = 3 returns item 2, and if item 5 is the next selected,
	/// pos becomes 6.
	/// </summary>
	internal static int GetNextSelectedItem(CListCtrl d, ref int pos)
	{
		// For pos = 0 this wraps to 0xFFFFFFFF, which the list view reads as -1 and so searches
		// from the first item. The returned int is then -1.
		uint nItem = (uint)(pos - 1);
		pos = SendMessageW(d.m_hWnd, LVM_GETNEXTITEM, nItem, 2) + 1;
		return (int)nItem;
	}

	/// <summary>
	/// Writes or reads nCount 4-byte elements at pElements through the archive. Bit 1 of m_nMode
	/// set means loading and clear means storing. A null buffer with a nonzero count throws, while
	/// a count of 0 does nothing.
	/// </summary>
	internal static void SerializeGridItems(CArchive ar, IntPtr pElements, int nCount)
	{
		if (nCount != 0 && pElements == IntPtr.Zero)
		{
			AfxThrowInvalidArgException();
		}
		if ((ar.m_nMode & 1) == 0)
		{
			uint nRemaining = (uint)nCount;
			IntPtr pData = pElements;
			while (nRemaining > 0u)
			{
				// Caps each chunk at 0x1FFFFFFF elements so the byte size, at most 0x7FFFFFFC,
				// fits in a uint and in the int cast used to advance pData.
				uint nChunk = nRemaining >= 0x1FFFFFFFu ? 0x1FFFFFFFu : nRemaining;
				Write(ar, pData, nChunk * 4u);
				nRemaining -= nChunk;
				pData += (int)(nChunk * 4u);
			}
		}
		else
		{
			uint nRemaining = (uint)nCount;
			IntPtr pData = pElements;
			while (nRemaining > 0u)
			{
				uint nChunk = nRemaining >= 0x1FFFFFFFu ? 0x1FFFFFFFu : nRemaining;
				uint cbChunk = nChunk * 4u;
				// A short read means the archive ended early and raises an end-of-file archive
				// exception instead of leaving part of the buffer unfilled.
				if (Read(ar, pData, cbChunk) != cbChunk)
				{
					AfxThrowArchiveException(CArchiveException.endOfFile, 0);
					break;
				}
				nRemaining -= nChunk;
				pData += (int)(nChunk * 4u);
			}
		}
	}

	/// <summary>
	/// Resets the list to empty: the count, the free, head and tail pointers and the block chain
	/// are all cleared. The block chain is freed before its pointer is nulled.
	/// </summary>
	internal static void RemoveAllNodes(ref GridItemList d)
	{
		GridItemList.CNode pNode = d.m_pNodeHead;
		while (pNode != null)
		{
			pNode = pNode.pNext;
		}
		d.m_nCount = 0;
		d.m_pNodeFree = null;
		d.m_pNodeTail = null;
		d.m_pNodeHead = null;
		FreeDataChain(d.m_pBlocks);
		d.m_pBlocks = null;
	}

	/// <summary>
	/// Releases the 24-byte object only when bit 1 of nFlags is set, and returns d in both cases.
	/// </summary>
	internal static ST_FILTER_DATE_RANGE DeleteFilterDateRange(ref ST_FILTER_DATE_RANGE d, uint nFlags)
	{
		if ((nFlags & 1u) != 0u)
		{
			delete(d, 24u);
		}
		return d;
	}

	internal static void RemoveAllNodes(ref DateRangeList d)
	{
		DateRangeList.CNode pNode = d.m_pNodeHead;
		while (pNode != null)
		{
			pNode = pNode.pNext;
		}
		d.m_nCount = 0;
		d.m_pNodeFree = null;
		d.m_pNodeTail = null;
		d.m_pNodeHead = null;
		FreeDataChain(d.m_pBlocks);
		d.m_pBlocks = null;
	}

	/// <summary>
	/// Identical in layout and rules to SerializeGridItems: 4-byte elements, chunks of at most
	/// 0x1FFFFFFF elements, and an end-of-file exception on a short read.
	/// </summary>
	internal static void SerializeFilterDateRanges(CArchive ar, IntPtr pElements, int nCount)
	{
		if (nCount != 0 && pElements == IntPtr.Zero)
		{
			AfxThrowInvalidArgException();
		}
		if ((ar.m_nMode & 1) == 0)
		{
			uint nRemaining = (uint)nCount;
			IntPtr pData = pElements;
			while (nRemaining > 0u)
			{
				uint nChunk = nRemaining >= 0x1FFFFFFFu ? 0x1FFFFFFFu : nRemaining;
				Write(ar, pData, nChunk * 4u);
				nRemaining -= nChunk;
				pData += (int)(nChunk * 4u);
			}
		}
		else
		{
			uint nRemaining = (uint)nCount;
			IntPtr pData = pElements;
			while (nRemaining > 0u)
			{
				uint nChunk = nRemaining >= 0x1FFFFFFFu ? 0x1FFFFFFFu : nRemaining;
				uint cbChunk = nChunk * 4u;
				if (Read(ar, pData, cbChunk) != cbChunk)
				{
					AfxThrowArchiveException(CArchiveException.endOfFile, 0);
					break;
				}
				nRemaining -= nChunk;
				pData += (int)(nChunk * 4u);
			}
		}
	}

	internal static CRuntimeClass GetEditJobSchedulerBaseClass()
	{
		return SimpleDialogRuntimeClass();
	}

	internal static void EditJobSchedulerDataExchange(ref CDlgEditJobScheduler d, in CDataExchange pDX)
	{
	}

	internal static unsafe AFX_MSGMAP* GetEditJobSchedulerMessageMap(ref CDlgEditJobScheduler d)
	{
		return GetEditJobSchedulerThisMessageMap();
	}

	internal static void InitEditJobScheduler(CDlgEditJobScheduler d)
	{
	}

	internal static void ReleaseEditJobScheduler(CDlgEditJobScheduler d)
	{
	}

	/// <summary>
	/// Control 1111 is enabled exactly when m_nOptionFilebased is nonzero.
	/// </summary>
	internal static void UpdateEditJobSchedulerOption(in CDlgEditJobScheduler d)
	{
		CWnd pWnd = GetDlgItem(d, 1111);
		if (d.m_nOptionFilebased == 0)
		{
			EnableWindow(pWnd, 0);
		}
		else
		{
			EnableWindow(pWnd, 1);
		}
	}

	internal static void OnEditJobSchedulerOptionOff(ref CDlgEditJobScheduler d)
	{
		d.m_nOptionFilebased = 0;
		UpdateEditJobSchedulerOption(d);
	}

	/// <summary>
	/// The option is set and the control state updated before OpenEditJobScheduler runs, so that
	/// dialog opens over an already enabled control.
	/// </summary>
	internal static void OnEditJobSchedulerOptionOn(ref CDlgEditJobScheduler d)
	{
		d.m_nOptionFilebased = 1;
		UpdateEditJobSchedulerOption(d);
		OpenEditJobScheduler(d);
	}

	/// <summary>
	/// Passes bFailIfExists through unchanged: nonzero makes the copy fail when the target exists.
	/// </summary>
	internal static int CopyFile(string lpExistingFileName, string lpNewFileName, int bFailIfExists)
	{
		return CopyFileW(lpExistingFileName, lpNewFileName, bFailIfExists);
	}

	internal static CRuntimeClass GetJobAddBackupDirectoryBaseClass()
	{
		return SimpleDialogRuntimeClass();
	}

	internal static void JobAddBackupDirectoryDataExchange(ref CDlgJobAddBackupDirectory d, in CDataExchange pDX)
	{
		DDX_Control(pDX, 1083, d.m_editBackupDirectory);
		// The radio group starting at control 1120 maps to m_nDirectoryOption by its zero-based
		// position in the group.
		DDX_Radio(pDX, 1120, ref d.m_nDirectoryOption);
	}

	internal static unsafe AFX_MSGMAP* GetJobAddBackupDirectoryMessageMap(ref CDlgJobAddBackupDirectory d)
	{
		return GetJobAddBackupDirectoryThisMessageMap();
	}

	internal static void InitJobAddBackupDirectory(CDlgJobAddBackupDirectory d)
	{
	}

	internal static void ReleaseJobAddBackupDirectory(CDlgJobAddBackupDirectory d)
	{
	}

	internal static CRuntimeClass GetJobCredentialBaseClass()
	{
		return SimpleDialogRuntimeClass();
	}

	internal static void JobCredentialDataExchange(ref CDlgJobCradencial d, in CDataExchange pDX)
	{
	}

	internal static void InitJobCredential(CDlgJobCradencial d)
	{
	}

	internal static void ReleaseJobCredential(CDlgJobCradencial d)
	{
	}

	/// <summary>
	/// A credential type of 1000 routes the check to the multiple-mailbox list dialog, and every
	/// other value goes to the single IMAP credential dialog. strError receives the message from
	/// whichever check runs.
	/// </summary>
	internal static bool CheckJobCredential(in CDlgJobCradencial d, ref string strError)
	{
		bool bResult;
		if (d.m_nCredentialType == 1000)
		{
			bResult = MultipleMailboxes_Check(d.m_pDlgCredentialList, ref strError);
		}
		else
		{
			bResult = SingleMailBox_Check(d.m_pDlgImapCredential, ref strError);
		}
		return bResult;
	}

	internal static bool VerifyJobCredential(in CDlgJobCradencial d, ref string strError)
	{
		bool bResult;
		if (d.m_nCredentialType == 1000)
		{
			bResult = MultipleMailboxes_Verify(d.m_pDlgCredentialList, ref strError);
		}
		else
		{
			bResult = SingleMailBox_Verify(d.m_pDlgImapCredential, ref strError);
		}
		return bResult;
	}

	internal static bool SaveJobCredential(in CDlgJobCradencial d, ref ST_IMAP_MIGRATION_JOB objST_IMAP_MIGRATION_JOB)
	{
		bool bResult;
		if (d.m_nCredentialType == 1000)
		{
			bResult = MultipleMailboxes_Save(d.m_pDlgCredentialList, objST_IMAP_MIGRATION_JOB);
		}
		else
		{
			bResult = SingleMailBox_Save(d.m_pDlgImapCredential, objST_IMAP_MIGRATION_JOB);
		}
		return bResult;
	}

	/// <summary>
	/// Returns true only for credential type 1000 when the list dialog reports a selected mode.
	/// Every other type gives false.
	/// </summary>
	internal static bool IsJobCredentialConfirmed(in CDlgJobCradencial d)
	{
		bool bResult = false;
		if (d.m_nCredentialType == 1000)
		{
			bResult = MultipleMailboxes_IsModeSelected(d.m_pDlgCredentialList);
		}
		return bResult;
	}

	internal static CRuntimeClass GetJobFilterBaseClass()
	{
		return SimpleDialogRuntimeClass();
	}

	internal static void JobFilterDataExchange(ref CDlgJobFilter d, in CDataExchange pDX)
	{
		DDX_Control(pDX, 1058, d.m_cmbDateCriteria);
		DDX_Control(pDX, 1060, d.m_btnAddDate);
		DDX_Control(pDX, 1017, d.m_cmbDateCreaterion);
		DDX_DateTimeCtrl(pDX, 1063, ref d.m_dtFrom);
		DDX_DateTimeCtrl(pDX, 1064, ref d.m_dtTo);
		DDX_Control(pDX, 1065, d.m_btnAddEmail);
		DDX_Control(pDX, 1069, d.m_cmbEmailAddressInclude);
		DDX_Control(pDX, 1070, d.m_cmbDateInclude);
		DDX_Check(pDX, 1116, ref d.m_bIsMultiple);
	}

	internal static unsafe AFX_MSGMAP* GetJobFilterMessageMap(ref CDlgJobFilter d)
	{
		return GetJobFilterThisMessageMap();
	}

	internal static void InitJobFilter(CDlgJobFilter d)
	{
	}

	internal static void ReleaseJobFilter(CDlgJobFilter d)
	{
	}

	/// <summary>
	/// Unlike the edit variant, a filter part is written only when its list has rows and its flag
	/// is 1, and the enable fields are then set to true outright.
	/// </summary>
	internal static bool SaveJobFilter(ref CDlgJobFilter d, ref ST_IMAP_MIGRATION_JOB objST_IMAP_MIGRATION_JOB)
	{
		var mailFilter = objST_IMAP_MIGRATION_JOB.m_objMailFilter;
		ClearMailFilter(mailFilter);
		if (GetRowCount(d.m_cListFrom, 0) > 0 && d.bEmailAddress == 1)
		{
			objST_IMAP_MIGRATION_JOB.chEnableEmailAddress = true;
			objST_IMAP_MIGRATION_JOB.chEmailAddressFilterInclude = SendMessageW(d.m_cmbEmailAddressInclude.m_hWnd, CB_GETCURSEL, 0u, 0) == 0;
			AddJobFilterEmails(d, mailFilter.m_pEmailAddressList);
		}
		if (SendMessageW(d.m_cmbDateCreaterion.m_hWnd, LVM_GETITEMCOUNT, 0u, 0) > 0 && d.bDateBased == 1)
		{
			objST_IMAP_MIGRATION_JOB.chEnableDateBased = true;
			objST_IMAP_MIGRATION_JOB.chDateBasedInclude = SendMessageW(d.m_cmbDateInclude.m_hWnd, CB_GETCURSEL, 0u, 0) == 0;
			SetJobFilterDates(d, objST_IMAP_MIGRATION_JOB.m_arrDateList);
		}
		// Pulls control values into the dialog fields after the lists and combos are read, so
		// m_bIsMultiple reflects the checkbox (ID 1116) at save time.
		UpdateData(d, 1);
		objST_IMAP_MIGRATION_JOB.nMultiDateOption = d.m_bIsMultiple;
		return true;
	}

	internal static void ResetJobFilter(CDlgJobFilter d)
	{
	}

	internal static void ToggleJobFilterEmailAddress(ref CDlgJobFilter d)
	{
		d.bEmailAddress = d.bEmailAddress == 0 ? 1 : 0;
		EnableJobFilterEmailControls(d, d.bEmailAddress == 1 ? 1 : 0);
	}

	internal static void EnableJobFilterDateControls(in CDlgJobFilter d, int bStatus)
	{
		EnableWindow(GetDlgItem(d, 1056), bStatus);
		EnableWindow(GetDlgItem(d, 1057), bStatus);
		EnableWindow(GetDlgItem(d, 1058), bStatus);
		EnableWindow(GetDlgItem(d, 1017), bStatus);
		EnableWindow(GetDlgItem(d, 1070), bStatus);
	}

	internal static void EnableJobFilterEmailControls(in CDlgJobFilter d, int bStatus)
	{
		EnableWindow(GetDlgItem(d, 1063), bStatus);
		EnableWindow(GetDlgItem(d, 1064), bStatus);
		EnableWindow(GetDlgItem(d, 1059), bStatus);
		EnableWindow(GetDlgItem(d, 1062), bStatus);
		EnableWindow(GetDlgItem(d, 1069), bStatus);
		EnableWindow(d.m_cListFrom, bStatus);
	}

	internal static void ToggleJobFilterDateBased(ref CDlgJobFilter d)
	{
		d.bDateBased = d.bDateBased == 0 ? 1 : 0;
		EnableJobFilterDateControls(d, d.bDateBased == 1 ? 1 : 0);
	}

	internal static CRuntimeClass GetJobItemsOptionBaseClass()
	{
		return SimpleDialogRuntimeClass();
	}

	internal static void JobItemsOptionDataExchange(ref CDlgJobItemsOption d, in CDataExchange pDX)
	{
		DDX_Check(pDX, 1061, ref d.bSkipPreviousFailed);
		DDX_Radio(pDX, 1134, ref d.m_nMessageOption);
		DDX_Radio(pDX, 1138, ref d.m_nSelectFileOption);
	}

	internal static unsafe AFX_MSGMAP* GetJobItemsOptionMessageMap(ref CDlgJobItemsOption d)
	{
		return GetJobItemsOptionThisMessageMap();
	}

	internal static void InitJobItemsOption(CDlgJobItemsOption d)
	{
	}

	internal static void ReleaseJobItemsOption(CDlgJobItemsOption d)
	{
	}

	/// <summary>
	/// UpdateData runs first so the checkbox and radio fields hold the current control values.
	/// chFileProcOption is written only when bOption is 1, so otherwise the job keeps its earlier
	/// value.
	/// </summary>
	internal static bool SaveJobItemsOption(ref CDlgJobItemsOption d, ref ST_IMAP_MIGRATION_JOB objST_IMAP_MIGRATION_JOB)
	{
		UpdateData(d, 1);
		objST_IMAP_MIGRATION_JOB.chOption = d.bOption;
		objST_IMAP_MIGRATION_JOB.chSkipPreviousFailed = d.bSkipPreviousFailed;
		objST_IMAP_MIGRATION_JOB.chMessageOption = d.m_nMessageOption;
		if (d.bOption == 1)
		{
			objST_IMAP_MIGRATION_JOB.chFileProcOption = d.m_nSelectFileOption;
		}
		return true;
	}

	/// <summary>
	/// Copies job fields into the dialog, checks control 1060 when chOption is 1, pushes fields to
	/// the controls, then recomputes which controls are enabled.
	/// </summary>
	internal static bool LoadJobItemsOption(ref CDlgJobItemsOption d, in ST_IMAP_MIGRATION_JOB objST_IMAP_MIGRATION_JOB)
	{
		d.bOption = objST_IMAP_MIGRATION_JOB.chOption;
		d.bSkipPreviousFailed = objST_IMAP_MIGRATION_JOB.chSkipPreviousFailed;
		d.m_nMessageOption = objST_IMAP_MIGRATION_JOB.chMessageOption;
		if (objST_IMAP_MIGRATION_JOB.chOption == 1)
		{
			d.m_nSelectFileOption = objST_IMAP_MIGRATION_JOB.chFileProcOption;
		}
		if (objST_IMAP_MIGRATION_JOB.chOption == 1)
		{
			SendMessageW(GetDlgItem(d, 1060).m_hWnd, BM_SETCHECK, 1u, 0);
		}
		// bOption is inverted only around the UpdateData(d, 0) call, so the controls are filled
		// while it holds the opposite value. The next flip restores it before
		// UpdateJobItemsOptionControls reads it.
		d.bOption = d.bOption == 0 ? 1 : 0;
		UpdateData(d, 0);
		d.bOption = d.bOption == 0 ? 1 : 0;
		UpdateJobItemsOptionControls(ref d);
		return true;
	}

	internal static void ToggleJobItemsOption(ref CDlgJobItemsOption d)
	{
		d.bOption = d.bOption == 0 ? 1 : 0;
		UpdateJobItemsOptionControls(ref d);
	}

	/// <summary>
	/// Controls 1138 to 1140 follow bOption. The skip-failed box stays enabled when bOption is not
	/// 1; when bOption is 1 it is enabled only if the file option radio index is nonzero.
	/// </summary>
	internal static void UpdateJobItemsOptionControls(ref CDlgJobItemsOption d)
	{
		int bStatus = d.bOption;
		EnableWindow(GetDlgItem(d, 1138), bStatus);
		EnableWindow(GetDlgItem(d, 1139), bStatus);
		EnableWindow(GetDlgItem(d, 1140), bStatus);
		var bEnableWindow = true;
		if (bStatus == 1)
		{
			bEnableWindow = d.m_nSelectFileOption != 0;
		}
		EnableSkipPreviousFailed(ref d, bEnableWindow ? 1 : 0);
	}

	/// <summary>
	/// Disabling the skip-failed checkbox also forces bSkipPreviousFailed to 1 and pushes it to the
	/// controls, so a disabled box always shows as checked.
	/// </summary>
	internal static void EnableSkipPreviousFailed(ref CDlgJobItemsOption d, int bEnableWindow)
	{
		EnableWindow(GetDlgItem(d, 1061), bEnableWindow);
		if (bEnableWindow == 0)
		{
			d.bSkipPreviousFailed = 1;
			UpdateData(d, 0);
		}
	}

	/// <summary>
	/// Selecting the first file option disables and checks the skip-failed box, and the other two
	/// options enable it.
	/// </summary>
	internal static void OnFileOptionFirst(ref CDlgJobItemsOption d)
	{
		EnableSkipPreviousFailed(ref d, 0);
	}

	internal static void OnFileOptionSecond(ref CDlgJobItemsOption d)
	{
		EnableSkipPreviousFailed(ref d, 1);
	}

	internal static void OnFileOptionThird(ref CDlgJobItemsOption d)
	{
		EnableSkipPreviousFailed(ref d, 1);
	}

	internal static CRuntimeClass GetJobSchedulerBaseClass()
	{
		return SimpleDialogRuntimeClass();
	}

	internal static void JobSchedulerDataExchange(ref CDlgJobScheduler d, in CDataExchange pDX)
	{
		DDX_Control(pDX, 1060, d.m_cmbJobList);
	}

	internal static unsafe AFX_MSGMAP* GetJobSchedulerMessageMap(ref CDlgJobScheduler d)
	{
		return GetJobSchedulerThisMessageMap();
	}

	internal static void InitJobScheduler(CDlgJobScheduler d)
	{
	}

	internal static void ReleaseJobScheduler(CDlgJobScheduler d)
	{
	}

	/// <summary>
	/// Keeps controls 1060 and 1111 mutually exclusive: m_nOptionUser 0 enables 1060 only, and any
	/// other value enables 1111 only.
	/// </summary>
	internal static void UpdateJobSchedulerOption(in CDlgJobScheduler d)
	{
		CWnd pWnd = GetDlgItem(d, 1111);
		if (d.m_nOptionUser == 0)
		{
			EnableWindow(GetDlgItem(d, 1060), 1);
			EnableWindow(pWnd, 0);
		}
		else
		{
			EnableWindow(GetDlgItem(d, 1060), 0);
			EnableWindow(pWnd, 1);
		}
	}

	internal static void OnJobSchedulerOptionOff(ref CDlgJobScheduler d)
	{
		d.m_nOptionUser = 0;
		UpdateJobSchedulerOption(d);
	}

	internal static void OnJobSchedulerOptionOn(ref CDlgJobScheduler d)
	{
		// Sets the option and updates the controls before OpenJobScheduler runs, the same order as
		// the edit-scheduler handler.
		d.m_nOptionUser = 1;
		UpdateJobSchedulerOption(d);
		OpenJobScheduler(d);
	}

	internal static CRuntimeClass GetJobSettingsBaseClass()
	{
		return SimpleDialogRuntimeClass();
	}

	internal static void JobSettingsDataExchange(ref CDlgJobSettings d, in CDataExchange pDX)
	{
		DDX_Control(pDX, 1072, d.m_cmbSubject);
		DDX_Control(pDX, 1073, d.m_cmbFrom);
		DDX_Control(pDX, 1076, d.m_cmbTo);
		DDX_Control(pDX, 1077, d.m_cmbCC);
		DDX_Text(pDX, 1050, ref d.m_nLogLevel);
		DDX_Control(pDX, 1078, d.m_cmbTOCreation);
		// Controls 1079 to 1081 are bound twice, as text values here and as edit-control objects
		// below. Both bindings run on each exchange.
		DDX_Text(pDX, 1079, ref d.m_strValue1);
		DDX_Text(pDX, 1080, ref d.m_strValue2);
		DDX_Text(pDX, 1081, ref d.m_strValue3);
		DDX_Control(pDX, 1079, d.m_editValue1);
		DDX_Control(pDX, 1080, d.m_editValue2);
		DDX_Control(pDX, 1081, d.m_editValue3);
		DDX_Control(pDX, 1108, d.m_editLog);
		DDX_Control(pDX, 1118, d.m_editThreads);
		DDX_Control(pDX, 1114, d.m_editConnectionTimeOut);
		DDX_Text(pDX, 1115, ref d.m_nConnectioTimeOut);
		DDX_Text(pDX, 1119, ref d.m_nThreads);
	}

	/// <summary>
	/// The flag is always stored. Controls 1128, 1050, 1078 and 1108 are shown or hidden only when
	/// bIsGUIUpdate is nonzero. ShowWindow gets bLogEvent directly, so 0 hides them and 1 shows
	/// them.
	/// </summary>
	internal static void EnableJobSettingsLog(ref CDlgJobSettings d, int bIsEnable, int bIsGUIUpdate)
	{
		d.bLogEvent = bIsEnable;
		if (bIsGUIUpdate != 0)
		{
			ShowWindow(GetDlgItem(d, 1128), d.bLogEvent);
			ShowWindow(GetDlgItem(d, 1050), d.bLogEvent);
			ShowWindow(GetDlgItem(d, 1078), d.bLogEvent);
			ShowWindow(GetDlgItem(d, 1108), d.bLogEvent);
		}
	}

	internal static void InitJobSettings(CDlgJobSettings d)
	{
	}

	internal static void ReleaseJobSettings(CDlgJobSettings d)
	{
	}

	internal static bool SaveJobSettings(ref CDlgJobSettings d, ref ST_IMAP_MIGRATION_JOB objST_IMAP_MIGRATION_JOB)
	{
		UpdateData(d, 1);
		// Combo indices are stored one-based: selection 0 is saved as 1. No selection (CB_ERR, -1)
		// is saved as 0.
		objST_IMAP_MIGRATION_JOB.m_nSubject = SendMessageW(d.m_cmbSubject.m_hWnd, CB_GETCURSEL, 0u, 0) + 1;
		objST_IMAP_MIGRATION_JOB.m_nFrom = SendMessageW(d.m_cmbFrom.m_hWnd, CB_GETCURSEL, 0u, 0) + 1;
		objST_IMAP_MIGRATION_JOB.m_nTo = SendMessageW(d.m_cmbTo.m_hWnd, CB_GETCURSEL, 0u, 0) + 1;
		objST_IMAP_MIGRATION_JOB.m_nCC = SendMessageW(d.m_cmbCC.m_hWnd, CB_GETCURSEL, 0u, 0) + 1;
		// Log level and creation mode are written only while logging is on. Otherwise the job
		// keeps its earlier values.
		if (d.bLogEvent == 1)
		{
			objST_IMAP_MIGRATION_JOB.m_nLogLevel = d.m_nLogLevel;

			// Only combo index 1 gives 1. Index 0, any other index or no selection gives 0.
			if (SendMessageW(d.m_cmbTOCreation.m_hWnd, CB_GETCURSEL, 0u, 0) == 1)
			{
				objST_IMAP_MIGRATION_JOB.m_nTOFileCreation = 1;
			}
			else
			{
				objST_IMAP_MIGRATION_JOB.m_nTOFileCreation = 0;
			}
		}
		// The value entered in control 1119 is multiplied by 60000 before storing. For example, 2
		// is saved as 120000.
		objST_IMAP_MIGRATION_JOB.m_nThreads = d.m_nThreads * 60000;
		objST_IMAP_MIGRATION_JOB.m_nConnectioTimeOut = d.m_nConnectioTimeOut;
		return true;
	}

	internal static CRuntimeClass GetMailboxValidateBaseClass()
	{
		return SimpleDialogRuntimeClass();
	}

	internal static void MailboxValidateDataExchange(ref CDlgMailboxValidate d, in CDataExchange pDX)
	{
		DDX_Control(pDX, 1101, d.m_ctrlProgress);
	}

	internal static unsafe AFX_MSGMAP* GetMailboxValidateMessageMap(ref CDlgMailboxValidate d)
	{
		return GetMailboxValidateThisMessageMap();
	}

	/// <summary>
	/// Waits 100 ms, clears m_bValidating and then closes the dialog through the cancel path. It
	/// returns 0 to the message sender.
	/// </summary>
	internal static int OnMailboxValidateFinished(ref CDlgMailboxValidate d, uint wParam, int lParam)
	{
		Sleep(100u);
		d.m_bValidating = 0;
		CDialogOnCancel(d);
		return 0;
	}

	internal static void InitMailboxValidate(CDlgMailboxValidate d)
	{
	}

	internal static void ReleaseMailboxValidate(CDlgMailboxValidate d)
	{
	}

	internal static CRuntimeClass GetOpenSchedulerBaseClass()
	{
		// Uses the plain dialog runtime class rather than the simple dialog class the other
		// dialogs here use.
		return DialogRuntimeClass();
	}

	internal static void OpenSchedulerDataExchange(ref CDlgOpenScheduler d, in CDataExchange pDX)
	{
	}

	internal static unsafe AFX_MSGMAP* GetOpenSchedulerMessageMap(ref CDlgOpenScheduler d)
	{
		return GetOpenSchedulerThisMessageMap();
	}

	/// <summary>
	/// Waits 300 ms and then closes the dialog through the OK path. Returns 0.
	/// </summary>
	internal static int OnOpenSchedulerFinished(ref CDlgOpenScheduler d, uint wParam, int lParam)
	{
		Sleep(300u);
		CDialogOnOK(d);
		return 0;
	}

	internal static void InitOpenScheduler(CDlgOpenScheduler d)
	{
	}

	internal static void ReleaseOpenScheduler(CDlgOpenScheduler d)
	{
	}

	/// <summary>
	/// After the default handling runs, the SWP_SHOWWINDOW bit (0x40) is cleared, so this position
	/// change does not show the window. A null pointer skips the change.
	/// </summary>
	internal static unsafe void OnOpenSchedulerWindowPosChanging(ref CDlgOpenScheduler d, tagWINDOWPOS* lpwndpos)
	{
		Default(d);
		if (lpwndpos != null)
		{
			lpwndpos->flags = lpwndpos->flags & ~0x40;
		}
	}

	/// <summary>
	/// The template ID is cut to 16 bits. For example, 70000 becomes 70000 - 65536 = 4464.
	/// </summary>
	internal static int CreateDialogFromTemplate(in CDialog d, uint nIDTemplate, in CWnd pParentWnd)
	{
		return CreateDialog(d, (ushort)nIDTemplate, pParentWnd);
	}

	internal static void ReleaseOpenSchedulerSettings(ST_OPEN_SCHDULAR d)
	{
	}

	internal static void ReleaseOpenSchedulerTheme(ST_OPEN_SCHDULAR_GUI_THEME d)
	{
	}

	internal static CRuntimeClass GetAddBackupDirBaseClass()
	{
		return SimpleDialogRuntimeClass();
	}

	internal static void AddBackupDirDataExchange(ref CDlgDravilixImapAddBackupDir d, in CDataExchange pDX)
	{
		DDX_Control(pDX, 1049, d.m_editBackupPath);
		DDX_Control(pDX, 1050, d.m_btnBrowse);
	}

	internal static unsafe AFX_MSGMAP* GetAddBackupDirMessageMap(ref CDlgDravilixImapAddBackupDir d)
	{
		return GetAddBackupDirThisMessageMap();
	}

	internal static CRuntimeClass GetAddNewMailBoxBaseClass()
	{
		return SimpleDialogRuntimeClass();
	}

	internal static void AddNewMailBoxDataExchange(ref CDlgDravilixImapAddNewMailBox d, in CDataExchange pDX)
	{
		DDX_Text(pDX, 1001, ref d.m_nPortNumber);
		DDX_Text(pDX, 1000, ref d.m_strServer);
		DDX_Text(pDX, 1003, ref d.m_strUserName);
		DDX_Text(pDX, 1002, ref d.m_strPassword);
		DDX_Text(pDX, 1106, ref d.m_strNewMailsFromDate);
		DDX_Control(pDX, 1060, d.m_chkOverride);
		DDX_Text(pDX, 1107, ref d.m_nFolderTransferLimit);
		DDX_Control(pDX, 1129, d.m_cmbEncryption);
		DDX_Control(pDX, 1117, d.m_cmbAuthentication);
	}

	internal static unsafe AFX_MSGMAP* GetAddNewMailBoxMessageMap(ref CDlgDravilixImapAddNewMailBox d)
	{
		return GetAddNewMailBoxThisMessageMap();
	}

	internal static void CloseAddNewMailBox(in CDlgDravilixImapAddNewMailBox d)
	{
		CDialogOnCancel(d);
	}

	internal static void EnableAddNewMailBoxLimits(in CDlgDravilixImapAddNewMailBox d, int bStatus)
	{
		EnableWindow(GetDlgItem(d, 1106), bStatus);
		EnableWindow(GetDlgItem(d, 1107), bStatus);
	}

	/// <summary>
	/// Only BM_GETCHECK returning 1 (checked) enables the date and transfer-limit controls 1106 and
	/// 1107. An unchecked or indeterminate box disables them.
	/// </summary>
	internal static void OnAddNewMailBoxOverrideChanged(in CDlgDravilixImapAddNewMailBox d)
	{
		int nStatus;
		if (SendMessageW(d.m_chkOverride.m_hWnd, BM_GETCHECK, 0u, 0) == 1)
		{
			nStatus = 1;
		}
		else
		{
			nStatus = 0;
		}
		EnableAddNewMailBoxLimits(d, nStatus);
	}

	internal static CRuntimeClass GetEditJobSettingsBaseClass()
	{
		return SimpleDialogRuntimeClass();
	}
}
