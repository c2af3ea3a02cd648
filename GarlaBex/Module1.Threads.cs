// GarlaBex's backup-directory refresh thread and the single-thread lock it scans under.
using System;
using System.IO;

internal partial class Module1
{
    // posted to the window at +0 after each scan: wParam = job folders in the backup directory
    private const uint BackupDirectoryRefreshedMessage = 1589u;
    private static unsafe CRefreshBackupDirectoryThread* s_refreshThread;
    private static unsafe CSCSingleThreadLock* s_backupDirectoryLock;

    // =========================================================================
    // CRefreshBackupDirectoryThread
    // =========================================================================

    internal static unsafe CRefreshBackupDirectoryThread* ConstructRefreshBackupDirectoryThread(CRefreshBackupDirectoryThread* thread, int hWnd, string backupDirectory)
    {
        *(int*)thread = hWnd;
        CString.Set((CString*)((nint)thread + 4), backupDirectory);
        // The lock is created on first use and shared by every thread object. Timed-out waits
        // sleep 100 ms before retrying.
        if (s_backupDirectoryLock == null)
        {
            s_backupDirectoryLock = ConstructSingleThreadLock((CSCSingleThreadLock*)@new(28u), 100);
        }
        return thread;
    }

    private static unsafe uint RefreshBackupDirectoryThreadProc(void* thread) => RefreshThreadRun((CRefreshBackupDirectoryThread*)thread) ? 1u : 0u;

    /// <summary>
    /// The stop flag is cleared before the thread starts, or a stop left over from the last run
    /// would end the new run at its first check. The handle stored at +56 is what a later stop
    /// waits on.
    /// </summary>
    internal static unsafe void RefreshThreadBegin(CRefreshBackupDirectoryThread* thread)
    {
        *(sbyte*)((nint)thread + 16) = 0;
        *(int*)((nint)thread + 56) = AfxBeginThread(&RefreshBackupDirectoryThreadProc, thread)->m_hThread;
    }

    // Scans the backup directory and reports it, once a second, until the stop is requested.
    internal static unsafe bool RefreshThreadExecute(CRefreshBackupDirectoryThread* thread, uint hWnd)
    {
        string directory = CString.Get((CString*)((nint)thread + 4));
        while (!RefreshThreadIsStopRequested(thread))
        {
            // The lock covers only the scan. The count is posted after the lock is released.
            SingleThreadLockLock(s_backupDirectoryLock);
            int jobFolders = 0;
            try
            {
                // A missing directory, or an IO or access error, reports 0 job folders.
                jobFolders = Directory.Exists(directory) ? Directory.GetDirectories(directory).Length : 0;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
            }
            finally
            {
                SingleThreadLockUnlock(s_backupDirectoryLock);
            }
            PostMessageW(hWnd, BackupDirectoryRefreshedMessage, (uint)jobFolders, 0);
            // Twenty 50 ms slices make the one-second pause, so a stop request is seen within
            // about 50 ms.
            for (int slice = 0; slice < 20 && !RefreshThreadIsStopRequested(thread); slice++)
            {
                Sleep(50u);
            }
        }
        return true;
    }

    /// <summary>
    /// Dispatches everything already queued, so the calling thread's windows keep working while it
    /// waits.
    /// </summary>
    internal static unsafe void PumpPendingMessages(void* p)
    {
        tagMSG msg;
        while (PeekMessageW(&msg, 0, 0u, 0u, 1u) != 0)
        {
            DispatchMessageW(&msg);
        }
    }

    internal static unsafe bool WaitForHandle(int hHandle, int dwMilliseconds) => WaitForSingleObject(hHandle, (uint)dwMilliseconds) == WAIT_OBJECT_0;

    internal static unsafe void MainFrameOnToolsRefreshBackupDirectory(CMainFrame* frame)
    {
        if (s_refreshThread == null)
        {
            // Built once, from the current directory and this frame's window. Later runs reuse
            // both, even if the current directory has changed since.
            s_refreshThread = ConstructRefreshBackupDirectoryThread((CRefreshBackupDirectoryThread*)@new(64u), ((CWnd*)frame)->m_hWnd, Environment.CurrentDirectory);
        }
        if (RefreshThreadIsRunning(s_refreshThread))
        {
            AfxMessageBox("the backup directory is being refreshed already");
            return;
        }
        RefreshThreadBegin(s_refreshThread);
    }

    internal static unsafe void MainFrameOnToolsStopRefresh(CMainFrame* frame)
    {
        if (s_refreshThread != null)
        {
            RefreshThreadStop(s_refreshThread);
            AfxMessageBox("the backup directory refresh has stopped");
        }
    }

    // =========================================================================
    // CSCSingleThreadLock: an auto-reset event, free when signalled, waited for through a CMultiLock
    // =========================================================================

    internal static unsafe CSCSingleThreadLock* ConstructSingleThreadLock(CSCSingleThreadLock* threadLock, int sleepMilliseconds)
    {
        // Initially signalled and auto-reset, so the lock starts free.
        CEventConstruct((CEvent*)threadLock, 1, 0);
        CMultiLock* multiLock = (CMultiLock*)@new((uint)sizeof(CMultiLock));
        CMultiLockConstruct(multiLock, (CEvent*)threadLock);
        *(int*)((nint)threadLock + 16) = (int)multiLock;
        *(int*)((nint)threadLock + 24) = sleepMilliseconds;
        return threadLock;
    }

    internal static unsafe void SingleThreadLockRelease(CSCSingleThreadLock* threadLock) => EventSet((CEvent*)threadLock);

    internal static unsafe void SingleThreadLockSetOwner(CSCSingleThreadLock* threadLock) => EventReset((CEvent*)threadLock);
}
