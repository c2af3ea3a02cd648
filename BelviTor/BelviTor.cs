/*
 * Manages two native worker pools and the application, dialog and restore-thread glue around them,
 * all by pointer arithmetic over fixed native layouts. Each pool pairs a fixed array of work
 * records with a parallel array of synchronization objects and places the first count of those
 * objects in one multi-lock. A caller constructs a pool, then either locks every object or takes
 * one free record by the index that the lock returns, and destructs the pool last, which waits
 * before it frees anything. GC handle helpers keep managed objects in native cells as 32-bit ints,
 * with each cell going through Alloc, then Set, then Free. The rest supplies recovery flags,
 * copy-data job commands, window-position filtering and per-type restore dialog creation.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Diagnostics;
using Aspose.Email.Storage.Pst;

internal unsafe partial class Module1
{
	/// <summary>
	/// Builds the pool layout: the count at offset 0, item pointers at 4..403, each item's sync
	/// object (item + 4) at 404..803, and the lock pointer at 804. All 100 items are built whatever
	/// the count, but only the first count sync objects go into the lock.
	/// </summary>
	internal static unsafe CSCDuplicateItemLogThread* DuplicateItemLogThreadConstruct(CSCDuplicateItemLogThread* thread, int iMaxCount)
	{
		*(int*)thread = iMaxCount;
		// Zero becomes 1 and anything above 100 becomes 100, so 250 is stored as 100.
		if (iMaxCount == 0)
		{
			*(int*)thread = 1;
		}
		else if (iMaxCount > 100)
		{
			*(int*)thread = 100;
		}
		// slot walks the item-pointer array, and slot + 400 is the matching entry of the
		// sync-object array that the lock reads.
		CSCDuplicateItemLogThread* slot = (CSCDuplicateItemLogThread*)((nint)thread + 4);
		uint remaining = 100u;
		do
		{
			ST_DUPLICATE_ITEM_MULTI_PROCESS* memory = (ST_DUPLICATE_ITEM_MULTI_PROCESS*)@new(20u);
			ST_DUPLICATE_ITEM_MULTI_PROCESS* item = null;
			// If the constructor throws, the finally frees the raw 20 bytes and the exception
			// propagates; a null allocation leaves the stored item pointer null.
			bool constructed = false;
			try
			{
				if (memory != null)
				{
					item = DuplicateItemProcessConstruct(memory);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete(memory, 20u);
				}
			}
			*(int*)((nint)slot + 400) = (int)((nint)item + 4);
			*(int*)slot = (int)item;
			// Each step advances by one 4-byte pointer, so 100 steps cover 400 bytes.
			slot = (CSCDuplicateItemLogThread*)((nint)slot + 4);
			remaining--;
		}
		while (remaining != 0);
		// The lock is built over the array at offset 404 with the clamped count, so a count of 5
		// waits only on items 0 to 4.
		CMultiLock* lockMemory = (CMultiLock*)@new(80u);
		CMultiLock* multiLock = null;
		bool lockConstructed = false;
		try
		{
			if (lockMemory != null)
			{
				multiLock = CMultiLockConstruct(lockMemory, (CSyncObject**)((nint)thread + 404), (uint)(*(int*)thread), 0);
			}
			lockConstructed = true;
		}
		finally
		{
			if (!lockConstructed)
			{
				delete(lockMemory, 80u);
			}
		}
		*(int*)((nint)thread + 804) = (int)multiLock;
		return thread;
	}

	/// <summary>
	/// The order matters: wait first, then destroy the lock, then the items, because the lock's
	/// array points into the items. Each pointer is zeroed after it is freed.
	/// </summary>
	internal static unsafe void DuplicateItemLogThreadDestruct(CSCDuplicateItemLogThread* thread)
	{
		DuplicateItemLogThreadWait(thread, 0);
		CMultiLock* multiLock = (CMultiLock*)(*(int*)((nint)thread + 804));
		if (multiLock != null)
		{
			CMultiLockDestruct(multiLock);
			delete(multiLock, 80u);
		}
		*(int*)((nint)thread + 804) = 0;
		CSCDuplicateItemLogThread* slot = (CSCDuplicateItemLogThread*)((nint)thread + 4);
		uint remaining = 100u;
		do
		{
			ST_DUPLICATE_ITEM_MULTI_PROCESS* item = (ST_DUPLICATE_ITEM_MULTI_PROCESS*)(*(int*)slot);
			if (item != null)
			{
				DuplicateItemProcessDelete(item, 1u);
			}
			*(int*)slot = 0;
			slot = (CSCDuplicateItemLogThread*)((nint)slot + 4);
			remaining--;
		}
		while (remaining != 0);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool DuplicateItemLogThreadLockAll(CSCDuplicateItemLogThread* thread, int iLockTime, [MarshalAs(UnmanagedType.U1)] bool bReleseAll)
	{
		bool locked = true;
		// A third argument of 1 waits for every object in the lock, for up to iLockTime.
		uint result = Lock((CMultiLock*)(*(int*)((nint)thread + 804)), (uint)iLockTime, 1, 0u);
		// A result of 128 or WAIT_TIMEOUT returns false and resets nothing; otherwise bReleseAll
		// resets the first count items.
		if (result == 128u || result == WAIT_TIMEOUT)
		{
			locked = false;
		}
		else if (bReleseAll)
		{
			for (int i = 0; i < *(int*)thread; i++)
			{
				DuplicateItemProcessReset((ST_DUPLICATE_ITEM_MULTI_PROCESS*)(*(int*)((nint)thread + 4 + i * 4)));
			}
		}
		return locked;
	}

	internal static unsafe ST_DUPLICATE_ITEM_MULTI_PROCESS* DuplicateItemLogThreadGetIndexedObject(CSCDuplicateItemLogThread* thread, int iLockTime)
	{
		// A third argument of 0 waits for any single object, and the result is used as the slot
		// index.
		uint index = Lock((CMultiLock*)(*(int*)((nint)thread + 804)), (uint)iLockTime, 0, 0u);
		// A result of 128, WAIT_TIMEOUT or anything from 100 up gives null; index 3, for example,
		// reads the pointer at offset 4 + 3*4 = 16 and resets that item before returning it.
		if (index == 128u || index == WAIT_TIMEOUT || index >= 100u)
		{
			return null;
		}
		ST_DUPLICATE_ITEM_MULTI_PROCESS* item = (ST_DUPLICATE_ITEM_MULTI_PROCESS*)(*(int*)((int)(index * 4u) + (nint)thread + 4));
		DuplicateItemProcessReset(item);
		return item;
	}

	/// <summary>
	/// Uses the same scheme with 40 records of 168 bytes: 0 becomes 1, anything above 40 becomes
	/// 40, item pointers sit at 4..163, each record's sync object (record + 52) at 168..327, and
	/// the lock at 328. Offset 164 is set to 200 and is the sleep in milliseconds between polls in
	/// ExportMultiItemThreadWait.
	/// </summary>
	internal static unsafe CSCExportMultiItemThread* ExportMultiItemThreadConstruct(CSCExportMultiItemThread* thread, int iMaxCount)
	{
		*(int*)thread = iMaxCount;
		if (iMaxCount == 0)
		{
			*(int*)thread = 1;
		}
		else if (iMaxCount > 40)
		{
			*(int*)thread = 40;
		}
		// slot + 164 is the sync-array entry for the same record, at 168 + i*4.
		CSCExportMultiItemThread* slot = (CSCExportMultiItemThread*)((nint)thread + 4);
		uint remaining = 40u;
		do
		{
			ST_MULTI_PROCESS* memory = (ST_MULTI_PROCESS*)@new(168u);
			ST_MULTI_PROCESS* item = null;
			// A throwing constructor frees the 168 raw bytes in the finally and the exception
			// propagates.
			bool constructed = false;
			try
			{
				if (memory != null)
				{
					item = MultiProcessConstruct(memory);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					delete(memory, 168u);
				}
			}
			*(int*)((nint)slot + 164) = (int)((nint)item + 52);
			*(int*)slot = (int)item;
			slot = (CSCExportMultiItemThread*)((nint)slot + 4);
			remaining--;
		}
		while (remaining != 0);
		// The lock is built over the array at 168 with the clamped count.
		CMultiLock* lockMemory = (CMultiLock*)@new(80u);
		CMultiLock* multiLock = null;
		bool lockConstructed = false;
		try
		{
			if (lockMemory != null)
			{
				multiLock = CMultiLockConstruct(lockMemory, (CSyncObject**)((nint)thread + 168), (uint)(*(int*)thread), 0);
			}
			lockConstructed = true;
		}
		finally
		{
			if (!lockConstructed)
			{
				delete(lockMemory, 80u);
			}
		}
		*(int*)((nint)thread + 328) = (int)multiLock;
		*(int*)((nint)thread + 164) = 200;
		return thread;
	}

	/// <summary>
	/// Passing a null window selects the blocking branch of Wait, which locks all objects and
	/// resets the active records. The lock is then freed, and after it all 40 records are freed and
	/// each field is zeroed.
	/// </summary>
	internal static unsafe void ExportMultiItemThreadDestruct(CSCExportMultiItemThread* thread)
	{
		ExportMultiItemThreadWait(thread, null);
		uint lockAddress = (uint)(*(int*)((nint)thread + 328));
		if (lockAddress != 0)
		{
			CMultiLock* multiLock = (CMultiLock*)lockAddress;
			CMultiLockDestruct(multiLock);
			delete(multiLock, 80u);
			*(int*)((nint)thread + 328) = 0;
		}
		CSCExportMultiItemThread* slot = (CSCExportMultiItemThread*)((nint)thread + 4);
		uint remaining = 40u;
		do
		{
			ST_MULTI_PROCESS* item = (ST_MULTI_PROCESS*)(*(int*)slot);
			if (item != null)
			{
				MultiProcessDestruct(item);
				delete(item, 168u);
			}
			*(int*)slot = 0;
			slot = (CSCExportMultiItemThread*)((nint)slot + 4);
			remaining--;
		}
		while (remaining != 0);
	}

	/// <summary>
	/// Folds lock results from 128 up: a value below 128 + count becomes count, which callers never
	/// accept as a slot, while larger values such as WAIT_TIMEOUT pass through. With count 5, 130
	/// becomes 5 and 258 stays 258; results below 128 are returned unchanged.
	/// </summary>
	private static unsafe uint ExportMultiItemThreadAdjustIndex(CSCExportMultiItemThread* thread, uint index)
	{
		if (index >= 128u)
		{
			uint count = (uint)(*(int*)thread);
			index = ((index >= count + 128u) ? index : count);
		}
		return index;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool ExportMultiItemThreadLockAll(CSCExportMultiItemThread* thread, int iLockTime, [MarshalAs(UnmanagedType.U1)] bool bReleseAll)
	{
		uint index = Lock((CMultiLock*)(*(int*)((nint)thread + 328)), (uint)iLockTime, 1, 0u);
		// The result is folded before the 128 / WAIT_TIMEOUT test below.
		index = ExportMultiItemThreadAdjustIndex(thread, index);
		bool locked = true;
		if (index == 128u || index == WAIT_TIMEOUT)
		{
			locked = false;
		}
		else if (bReleseAll)
		{
			for (int i = 0; i < *(int*)thread; i++)
			{
				MultiProcessReset((ST_MULTI_PROCESS*)(*(int*)((nint)thread + 4 + i * 4)));
			}
		}
		return locked;
	}

	/// <summary>
	/// hWnd is only tested for null. When it is non-null, the code polls a wait-all lock with a
	/// one-second timeout until the folded result is below count, then resets only the record at
	/// that index. When it is null, the code blocks with INFINITE and resets the first count
	/// records.
	/// </summary>
	internal static unsafe void ExportMultiItemThreadWait(CSCExportMultiItemThread* thread, HWND__* hWnd)
	{
		if (hWnd != null)
		{
			uint index;
			while (true)
			{
				index = Lock((CMultiLock*)(*(int*)((nint)thread + 328)), 1000u, 1, 0u);
				index = ExportMultiItemThreadAdjustIndex(thread, index);
				// Timeouts and folded values equal to count fail this test and retry after the
				// sleep.
				if (index < (uint)(*(int*)thread))
				{
					break;
				}
				// Uses the interval at offset 164, which is 200 ms as set at construction.
				Sleep((uint)(*(int*)((nint)thread + 164)));
			}
			MultiProcessReset((ST_MULTI_PROCESS*)(*(int*)((int)(index * 4u) + (nint)thread + 4)));
		}
		else
		{
			Lock((CMultiLock*)(*(int*)((nint)thread + 328)), INFINITE, 1, 0u);
			for (int i = 0; i < *(int*)thread; i++)
			{
				MultiProcessReset((ST_MULTI_PROCESS*)(*(int*)((nint)thread + 4 + i * 4)));
			}
		}
	}

	/// <summary>
	/// In this wait-any form, a folded result below count selects a record, which is reset and
	/// returned; timeouts and folded values give null.
	/// </summary>
	internal static unsafe ST_MULTI_PROCESS* ExportMultiItemThreadGetIndexedObject(CSCExportMultiItemThread* thread, int iLockTime)
	{
		uint index = Lock((CMultiLock*)(*(int*)((nint)thread + 328)), (uint)iLockTime, 0, 0u);
		index = ExportMultiItemThreadAdjustIndex(thread, index);
		if (index < (uint)(*(int*)thread))
		{
			ST_MULTI_PROCESS* item = (ST_MULTI_PROCESS*)(*(int*)((int)(index * 4u) + (nint)thread + 4));
			MultiProcessReset(item);
			return item;
		}
		return null;
	}

	/// <summary>
	/// The cell holds a GCHandle value as a 32-bit int. This rebuilds the handle from that value
	/// and replaces its target in place, so the cell must first come from the matching Alloc
	/// helper.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe gcroot<IAsyncResult>* SetAsyncResult(gcroot<IAsyncResult>* root, IAsyncResult value)
	{
		IntPtr pointer = new IntPtr(*(int*)root);
		GCHandle gcHandle = (GCHandle)pointer;
		gcHandle.Target = value;
		return root;
	}

	/// <summary>
	/// Frees the handle and zeroes the cell, so the cell must be allocated again before any further
	/// Set or Free.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeAsyncResult(gcroot<IAsyncResult>* root)
	{
		IntPtr pointer = new IntPtr(*(int*)root);
		GCHandle gcHandle = (GCHandle)pointer;
		gcHandle.Free();
		*(int*)root = 0;
	}

	/// <summary>
	/// Allocates a normal handle with a null target and stores its value in the cell. Set later
	/// fills the target, and each Alloc needs exactly one Free.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe gcroot<IAsyncResult>* AllocAsyncResult(gcroot<IAsyncResult>* root)
	{
		IntPtr pointer = (IntPtr)GCHandle.Alloc(null);
		*(int*)root = (int)pointer.ToPointer();
		return root;
	}

	/// <summary>
	/// Uses the same handle pattern for FolderInfo cells.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe gcroot<FolderInfo>* SetFolderInfo(gcroot<FolderInfo>* root, FolderInfo value)
	{
		IntPtr pointer = new IntPtr(*(int*)root);
		GCHandle gcHandle = (GCHandle)pointer;
		gcHandle.Target = value;
		return root;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeFolderInfo(gcroot<FolderInfo>* root)
	{
		IntPtr pointer = new IntPtr(*(int*)root);
		GCHandle gcHandle = (GCHandle)pointer;
		gcHandle.Free();
		*(int*)root = 0;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe gcroot<FolderInfo>* AllocFolderInfo(gcroot<FolderInfo>* root)
	{
		IntPtr pointer = (IntPtr)GCHandle.Alloc(null);
		*(int*)root = (int)pointer.ToPointer();
		return root;
	}

	/// <summary>
	/// The Free/Alloc pairs from here on repeat the same pattern for MapiMessage, MessageInfo,
	/// MailMessage and OlmMessageInfo cells.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeMapiMessage(gcroot<Aspose.Email.Mapi.MapiMessage>* root)
	{
		IntPtr pointer = new IntPtr(*(int*)root);
		GCHandle gcHandle = (GCHandle)pointer;
		gcHandle.Free();
		*(int*)root = 0;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe gcroot<Aspose.Email.Mapi.MapiMessage>* AllocMapiMessage(gcroot<Aspose.Email.Mapi.MapiMessage>* root)
	{
		IntPtr pointer = (IntPtr)GCHandle.Alloc(null);
		*(int*)root = (int)pointer.ToPointer();
		return root;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreePstMessageInfo(gcroot<MessageInfo>* root)
	{
		IntPtr pointer = new IntPtr(*(int*)root);
		GCHandle gcHandle = (GCHandle)pointer;
		gcHandle.Free();
		*(int*)root = 0;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe gcroot<MessageInfo>* AllocPstMessageInfo(gcroot<MessageInfo>* root)
	{
		IntPtr pointer = (IntPtr)GCHandle.Alloc(null);
		*(int*)root = (int)pointer.ToPointer();
		return root;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeMailMessage(gcroot<Aspose.Email.MailMessage>* root)
	{
		IntPtr pointer = new IntPtr(*(int*)root);
		GCHandle gcHandle = (GCHandle)pointer;
		gcHandle.Free();
		*(int*)root = 0;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe gcroot<Aspose.Email.MailMessage>* AllocMailMessage(gcroot<Aspose.Email.MailMessage>* root)
	{
		IntPtr pointer = (IntPtr)GCHandle.Alloc(null);
		*(int*)root = (int)pointer.ToPointer();
		return root;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal static unsafe void FreeOlmMessageInfo(gcroot<Aspose.Email.Storage.Olm.OlmMessageInfo>* root)
	{
		IntPtr pointer = new IntPtr(*(int*)root);
		GCHandle gcHandle = (GCHandle)pointer;
		gcHandle.Free();
		*(int*)root = 0;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal static unsafe gcroot<Aspose.Email.Storage.Olm.OlmMessageInfo>* AllocOlmMessageInfo(gcroot<Aspose.Email.Storage.Olm.OlmMessageInfo>* root)
	{
		IntPtr pointer = (IntPtr)GCHandle.Alloc(null);
		*(int*)root = (int)pointer.ToPointer();
		return root;
	}

	/// <summary>
	/// The app argument is not used; the static message map is returned.
	/// </summary>
	internal static unsafe AFX_MSGMAP* GetAppMessageMap(CBelviTorApp* app)
	{
		return AppGetThisMessageMap();
	}

	internal static unsafe void DestructApp(CBelviTorApp* app)
	{
		CWinAppDestruct(app);
	}

	internal static unsafe void DestructMainDialog(CBelviTorDlg* dialog)
	{
		CDialogDestruct((CDialog*)dialog);
	}

	/// <summary>
	/// Each global is destructed through its pointer, then the saved copy is freed with its size
	/// (80 or 496 bytes), and the global is set to null so a second call skips it.
	/// </summary>
	internal static unsafe void ReleaseAllResource(CBelviTorApp* app)
	{
		if (g_pST_RESTORE_JOB_NAME != null)
		{
			ST_RESTORE_JOB_NAME* jobName = g_pST_RESTORE_JOB_NAME;
			RestoreJobNameDestruct(g_pST_RESTORE_JOB_NAME);
			delete(jobName, 80u);
			g_pST_RESTORE_JOB_NAME = null;
		}
		if (g_pST_IMAP_RESTORE_JOB != null)
		{
			ST_IMAP_RESTORE_JOB* restoreJob = g_pST_IMAP_RESTORE_JOB;
			RestoreJobDestruct(g_pST_IMAP_RESTORE_JOB);
			delete(restoreJob, 496u);
			g_pST_IMAP_RESTORE_JOB = null;
		}
	}

	internal static unsafe int AppExitInstance(CBelviTorApp* app)
	{
		return CWinAppExitInstance((CWinApp*)app);
	}

	/// <summary>
	/// Uses a fixed 5000 ms ping interval; the recovery parameter is null and the restart flags are
	/// 0.
	/// </summary>
	internal static unsafe uint AppGetApplicationRecoveryPingInterval(CWinApp* app)
	{
		return 5000u;
	}

	internal static unsafe void* AppGetApplicationRecoveryParameter(CWinApp* app)
	{
		return null;
	}

	internal static unsafe uint AppGetApplicationRestartFlags(CWinApp* app)
	{
		return 0u;
	}

	internal static unsafe int AppRestoreAutosavedFilesAtRestart(CWinApp* app)
	{
		// Each of these helpers masks one bit of the flags word at offset 172 and returns the bit
		// itself, not 1. With flags 0x24, for example, this returns 32,
		// AppSupportsAutosaveAtRestart returns 4, and the others return 0, so callers must test
		// for nonzero.
		return *(int*)((nint)app + 172) & 32;
	}

	internal static unsafe int AppReopenPreviousFilesAtRestart(CWinApp* app)
	{
		return *(int*)((nint)app + 172) & 16;
	}

	internal static unsafe int AppSupportsAutosaveAtInterval(CWinApp* app)
	{
		return *(int*)((nint)app + 172) & 8;
	}

	internal static unsafe int AppSupportsAutosaveAtRestart(CWinApp* app)
	{
		return *(int*)((nint)app + 172) & 4;
	}

	internal static unsafe int AppSupportsApplicationRecovery(CWinApp* app)
	{
		return *(int*)((nint)app + 172) & 2;
	}

	internal static unsafe int AppSupportsRestartManager(CWinApp* app)
	{
		return *(int*)((nint)app + 172) & 1;
	}

	internal static unsafe void DestructAboutDialog(CAboutDlg* dialog)
	{
		CDialogDestruct((CDialog*)dialog);
	}

	/// <summary>
	/// Both data-exchange handlers are empty, so no controls are exchanged.
	/// </summary>
	internal static unsafe void AboutDialogDoDataExchange(CAboutDlg* dialog, CDataExchange* pDX)
	{
	}

	internal static unsafe void MainDialogDoDataExchange(CBelviTorDlg* dialog, CDataExchange* pDX)
	{
	}

	internal static unsafe AFX_MSGMAP* GetMainDialogMessageMap(CBelviTorDlg* dialog)
	{
		return MainDialogGetThisMessageMap();
	}

	internal static unsafe HICON__* GetMainDialogIcon(CBelviTorDlg* dialog)
	{
		// The icon handle is kept at offset 176 of the dialog.
		return (HICON__*)(*(int*)((nint)dialog + 176));
	}

	/// <summary>
	/// Acts only on data ids 2048 and 2049 with a non-null request. Every path, including a null
	/// struct, ends in Default.
	/// </summary>
	internal static unsafe int MainDialogOnCopyData(CBelviTorDlg* dialog, CWnd* pWnd, tagCOPYDATASTRUCT* pCopyDataStruct)
	{
		if (pCopyDataStruct == null)
		{
			return Default(dialog);
		}
		// The first field of the copy-data struct is the id, and offset 8 holds the data pointer.
		uint dataId = (uint)(*(int*)pCopyDataStruct);
		if (dataId == 2048u || dataId == 2049u)
		{
			ST_RESTORE_JOB_START_STOP_PASH* request = (ST_RESTORE_JOB_START_STOP_PASH*)(*(int*)((nint)pCopyDataStruct + 8));
			if (request != null)
			{
				// The command word sits at offset 4096 of the request block.
				uint command = (uint)(*(int*)((nint)request + 4096));
				// For id 2049 the request is stored at offset 168 and g_dwJobRunningStatus is
				// mapped 1→1, 3→3 and 4→0; any other command leaves the status unchanged.
				if (dataId == 2049u)
				{
					*(int*)((nint)dialog + 168) = (int)request;
					if (command == 1u)
					{
						g_dwJobRunningStatus = 1u;
					}
					else if (command == 3u)
					{
						g_dwJobRunningStatus = 3u;
					}
					else if (command == 4u)
					{
						g_dwJobRunningStatus = 0u;
					}
				}
				else
				{
					*(int*)((nint)dialog + 168) = (int)request;
					if (command == 3u)
					{
						PauseRestoreJob(dialog);
					}
					else if (command == 4u)
					{
						StopRestoreJob(dialog);
					}
				}
			}
		}
		return Default(dialog);
	}

	internal static unsafe void MainDialogOnWindowPosChanging(CBelviTorDlg* dialog, tagWINDOWPOS* lpwndpos)
	{
		// Default handling runs first, then bit 0x40 (SWP_SHOWWINDOW) is cleared from the flags at
		// offset 24, so this position change carries no show request.
		Default(dialog);
		if (lpwndpos != null)
		{
			*(int*)((nint)lpwndpos + 24) = *(int*)((nint)lpwndpos + 24) & -65;
		}
	}

	internal static unsafe CRuntimeClass* GetRestoreImapMailboxesBaseClass()
	{
		return CWinThreadGetThisClass();
	}

	/// <summary>
	/// Builds the 200-byte dialog with no parent and stores it at both offset 68 and offset 32. If
	/// the constructor throws, the unwind helper frees the memory and the exception propagates.
	/// Always returns 0.
	/// </summary>
	internal static unsafe int RestoreImapMailboxesCreateDialog(CThreadRestoreImapMailboxes* thread)
	{
		CDlgThreadRestoreAllMailboxes* memory = (CDlgThreadRestoreAllMailboxes*)@new(200u);
		CDlgThreadRestoreAllMailboxes* dialog = null;
		bool constructed = false;
		try
		{
			if (memory != null)
			{
				dialog = AllMailboxesDialogConstruct(memory, null);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor(&delete, memory);
			}
		}
		*(int*)((nint)thread + 68) = (int)dialog;
		*(int*)((nint)thread + 32) = (int)dialog;
		return 0;
	}

	/// <summary>
	/// Returning nonzero lets the thread go on into its message loop.
	/// </summary>
	internal static unsafe int RestoreImapMailboxesInitInstance(CThreadRestoreImapMailboxes* thread)
	{
		return 1;
	}

	/// <summary>
	/// Releases the thread's resources, posts a quit message with code 0, then returns whatever the
	/// base ExitInstance returns.
	/// </summary>
	internal static unsafe int RestoreImapMailboxesExitInstance(CThreadRestoreImapMailboxes* thread)
	{
		RestoreImapMailboxesRelease(thread);
		PostQuitMessage(0);
		return CWinThreadExitInstance((CWinThread*)thread);
	}

	/// <summary>
	/// Returns a new 92-byte thread object, or null if allocation returns null; a throwing
	/// constructor frees the memory through the unwind helper.
	/// </summary>
	internal static unsafe CObject* CreateSingleImapUserMailboxThread()
	{
		CThreadRestoreSingleImapUserMailbox* memory = (CThreadRestoreSingleImapUserMailbox*)@new(92u);
		CThreadRestoreSingleImapUserMailbox* thread = null;
		bool constructed = false;
		try
		{
			if (memory != null)
			{
				thread = SingleImapUserMailboxConstruct(memory);
			}
			constructed = true;
		}
		finally
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor(&delete, memory);
			}
		}
		return (CObject*)thread;
	}

	internal static unsafe CRuntimeClass* GetSingleImapUserMailboxBaseClass()
	{
		return CWinThreadGetThisClass();
	}

	/// <summary>
	/// Records iRestoreType at offset 68, then builds the matching dialog with no parent and also
	/// writes it to offset 32. Any type outside 0..5 builds nothing and leaves those fields as they
	/// were, and the method returns 0 in every case.
	/// </summary>
	internal static unsafe int SingleImapUserMailboxCreateRestoreDialog(CThreadRestoreSingleImapUserMailbox* thread, int iRestoreType)
	{
		*(int*)((nint)thread + 68) = iRestoreType;
		// Types 0 and 1 both give the PST dialog at 72; 2 gives OLM at 88, 3 MBOX at 84, 4 MSG at
		// 76 and 5 EML at 80.
		switch (iRestoreType)
		{
		case 0:
		case 1:
		{
			CDlgThreadRestorePSTinSingleMailbox* memory = (CDlgThreadRestorePSTinSingleMailbox*)@new(25120u);
			CDlgThreadRestorePSTinSingleMailbox* dialog = null;
			bool constructed = false;
			try
			{
				if (memory != null)
				{
					dialog = PSTRestoreDialogConstruct(memory, null);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					___CxxCallUnwindDelDtor(&delete, memory);
				}
			}
			*(int*)((nint)thread + 72) = (int)dialog;
			*(int*)((nint)thread + 32) = (int)dialog;
			break;
		}
		case 2:
		{
			CDlgThreadRestoreOLMinSingleMailbox* memory = (CDlgThreadRestoreOLMinSingleMailbox*)@new(25120u);
			CDlgThreadRestoreOLMinSingleMailbox* dialog = null;
			bool constructed = false;
			try
			{
				if (memory != null)
				{
					dialog = OLMRestoreDialogConstruct(memory, null);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					___CxxCallUnwindDelDtor(&delete, memory);
				}
			}
			*(int*)((nint)thread + 88) = (int)dialog;
			*(int*)((nint)thread + 32) = (int)dialog;
			break;
		}
		case 3:
		{
			CDlgThreadRestoreMBOXinSingleMailbox* memory = (CDlgThreadRestoreMBOXinSingleMailbox*)@new(25120u);
			CDlgThreadRestoreMBOXinSingleMailbox* dialog = null;
			bool constructed = false;
			try
			{
				if (memory != null)
				{
					dialog = MBOXRestoreDialogConstruct(memory, null);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					___CxxCallUnwindDelDtor(&delete, memory);
				}
			}
			*(int*)((nint)thread + 84) = (int)dialog;
			*(int*)((nint)thread + 32) = (int)dialog;
			break;
		}
		case 4:
		{
			// The MSG and EML dialogs allocate 25112 bytes, against 25120 for the other three.
			CDlgThreadRestoreMSGinSingleMailbox* memory = (CDlgThreadRestoreMSGinSingleMailbox*)@new(25112u);
			CDlgThreadRestoreMSGinSingleMailbox* dialog = null;
			bool constructed = false;
			try
			{
				if (memory != null)
				{
					dialog = MSGRestoreDialogConstruct(memory, null);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					___CxxCallUnwindDelDtor(&delete, memory);
				}
			}
			*(int*)((nint)thread + 76) = (int)dialog;
			*(int*)((nint)thread + 32) = (int)dialog;
			break;
		}
		case 5:
		{
			CDlgThreadRestoreEMLinSingleMailbox* memory = (CDlgThreadRestoreEMLinSingleMailbox*)@new(25112u);
			CDlgThreadRestoreEMLinSingleMailbox* dialog = null;
			bool constructed = false;
			try
			{
				if (memory != null)
				{
					dialog = EMLRestoreDialogConstruct(memory, null);
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					___CxxCallUnwindDelDtor(&delete, memory);
				}
			}
			*(int*)((nint)thread + 80) = (int)dialog;
			*(int*)((nint)thread + 32) = (int)dialog;
			break;
		}
		}
		return 0;
	}

	internal static unsafe int SingleImapUserMailboxInitInstance(CThreadRestoreSingleImapUserMailbox* thread)
	{
		return 1;
	}

	/// <summary>
	/// Follows the same shutdown order as the all-mailboxes thread: release, post the quit message,
	/// then return the base exit code.
	/// </summary>
	internal static unsafe int SingleImapUserMailboxExitInstance(CThreadRestoreSingleImapUserMailbox* thread)
	{
		SingleImapUserMailboxRelease(thread);
		PostQuitMessage(0);
		return CWinThreadExitInstance((CWinThread*)thread);
	}
}
