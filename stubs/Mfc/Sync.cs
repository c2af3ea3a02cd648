// Stand-in for Win32 and MFC threads, events and locks (AfxBeginThread, CEvent, CMultiLock,
// WaitForSingleObject, Sleep), mapped onto managed threads and wait handles. Handles are small integers.
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;

[StructLayout(LayoutKind.Explicit, Size = 8)]
public struct CEvent
{
    [FieldOffset(4)] public int m_hObject;
}

[StructLayout(LayoutKind.Explicit, Size = 8)]
public struct CSyncObject
{
    [FieldOffset(4)] public int m_hObject;
}

// +0 room for one object's pointer, +64 the CSyncObject* array, +76 its count
[StructLayout(LayoutKind.Explicit, Size = 80)]
public struct CMultiLock
{
    [FieldOffset(64)] public int m_ppObjectArray;
    [FieldOffset(76)] public uint m_dwCount;
}

[StructLayout(LayoutKind.Explicit, Size = 64)]
public struct CWinThread
{
    [FieldOffset(32)] public int m_pMainWnd;
    [FieldOffset(44)] public int m_hThread;
    [FieldOffset(48)] public int m_nThreadID;
}

public static unsafe partial class Mfc
{
    public const uint WAIT_OBJECT_0 = 0, WAIT_TIMEOUT = 258, INFINITE = 0xFFFFFFFF;
    static readonly List<WaitHandle> s_handles = new List<WaitHandle> { null };

    static int NewHandle(WaitHandle h)
    {
        lock (s_handles)
        {
            s_handles.Add(h);
            return s_handles.Count - 1;
        }
    }

    static WaitHandle Handle(int h)
    {
        lock (s_handles)
        {
            return s_handles[h];
        }
    }

    public static void Sleep(uint dwMilliseconds) => Thread.Sleep((int)dwMilliseconds);

    public static int CreateEventW(int bManualReset, int bInitialState) =>
        NewHandle(new EventWaitHandle(bInitialState != 0, bManualReset != 0 ? EventResetMode.ManualReset : EventResetMode.AutoReset));

    public static int SetEvent(int hEvent) => ((EventWaitHandle)Handle(hEvent)).Set() ? 1 : 0;

    public static int ResetEvent(int hEvent) => ((EventWaitHandle)Handle(hEvent)).Reset() ? 1 : 0;

    public static uint WaitForSingleObject(int hHandle, uint dwMilliseconds) =>
        Handle(hHandle).WaitOne(dwMilliseconds == INFINITE ? -1 : (int)dwMilliseconds) ? WAIT_OBJECT_0 : WAIT_TIMEOUT;

    // CEvent(bInitiallyOwn, bManualReset)
    public static void CEventConstruct(CEvent* ev, int bInitiallyOwn, int bManualReset) => ev->m_hObject = CreateEventW(bManualReset, bInitiallyOwn);

    // CMultiLock over one sync object, or over an array of them.
    public static void CMultiLockConstruct(CMultiLock* multiLock, CEvent* syncObject)
    {
        *(int*)multiLock = (int)syncObject;
        CMultiLockConstruct(multiLock, (CSyncObject**)multiLock, 1u, 0);
    }

    public static CMultiLock* CMultiLockConstruct(CMultiLock* multiLock, CSyncObject** ppObjects, uint dwCount, int bInitialLock)
    {
        multiLock->m_ppObjectArray = (int)ppObjects;
        multiLock->m_dwCount = dwCount;
        if (bInitialLock != 0)
        {
            Lock(multiLock, INFINITE, 1, 0u);
        }
        return multiLock;
    }

    // CMultiLock::Lock: the index of the object that came free, or WAIT_TIMEOUT; with bWaitForAll, 0 once all are.
    public static uint Lock(CMultiLock* multiLock, uint dwTimeOut, int bWaitForAll, uint dwWakeMask)
    {
        int* objects = (int*)multiLock->m_ppObjectArray;
        WaitHandle[] handles = new WaitHandle[multiLock->m_dwCount];
        for (int i = 0; i < handles.Length; i++)
        {
            handles[i] = Handle(((CSyncObject*)objects[i])->m_hObject);
        }
        int timeout = dwTimeOut == INFINITE ? -1 : (int)dwTimeOut;
        if (bWaitForAll != 0)
        {
            return WaitHandle.WaitAll(handles, timeout) ? WAIT_OBJECT_0 : WAIT_TIMEOUT;
        }
        int index = WaitHandle.WaitAny(handles, timeout);
        return index == WaitHandle.WaitTimeout ? WAIT_TIMEOUT : (uint)index;
    }

    // AfxBeginThread(pfnThreadProc, pParam): the thread handle is signalled when the thread ends.
    public static CWinThread* AfxBeginThread(delegate*<void*, uint> pfnThreadProc, void* pParam)
    {
        CWinThread* t = (CWinThread*)malloc((uint)sizeof(CWinThread));
        ManualResetEvent ended = new ManualResetEvent(false);
        t->m_hThread = NewHandle(ended);
        nint proc = (nint)pfnThreadProc, param = (nint)pParam;
        Thread thread = new Thread(() =>
        {
            try
            {
                ((delegate*<void*, uint>)proc)((void*)param);
            }
            finally
            {
                ended.Set();
            }
        }) { IsBackground = true };
        t->m_nThreadID = thread.ManagedThreadId;
        thread.Start();
        return t;
    }

    // User-interface threads (AfxBeginThread with a runtime class). Every window here is served by
    // the one desktop loop, so such a thread runs its InitInstance when it is resumed, and ends
    // (ExitInstance, its handle signalled, the object freed) when its main window is destroyed, as
    // MFC ends a thread whose m_pMainWnd goes. PostQuitMessage in that ExitInstance ends only it.
    public const uint CREATE_SUSPENDED = 4;
    static readonly Dictionary<int, nint> s_uiThreads = new Dictionary<int, nint>();
    static int s_endingUiThreads;
    static CRuntimeClass* s_threadClass;

    public static CRuntimeClass* CWinThreadGetThisClass() => s_threadClass != null ? s_threadClass : s_threadClass = RuntimeClass("CWinThread", 68, 0, 0);

    public static int CWinThreadExitInstance(CWinThread* thread) => 0;

    public static CWinThread* AfxBeginThread(CRuntimeClass* pThreadClass, int nPriority, uint nStackSize, uint dwCreateFlags)
    {
        CWinThread* thread = (CWinThread*)pThreadClass->CreateObject();
        thread->m_hThread = NewHandle(new ManualResetEvent(false));
        if ((dwCreateFlags & CREATE_SUSPENDED) == 0)
        {
            ResumeThread(thread);
        }
        return thread;
    }

    public static uint ResumeThread(CWinThread* thread)
    {
        int initialized = ((delegate*<void*, int>)Virtual(thread, VtInitInstance))(thread);
        CWnd* mainWnd = (CWnd*)thread->m_pMainWnd;
        if (initialized == 0 || mainWnd == null || FindWnd(mainWnd->m_hWnd) == null)
        {
            EndUiThread(thread);
        }
        else
        {
            lock (s_uiThreads)
            {
                s_uiThreads[mainWnd->m_hWnd] = (nint)thread;
            }
        }
        return 1;
    }

    // called when a window is destroyed
    static void EndUiThreadOf(int hWnd)
    {
        nint thread;
        lock (s_uiThreads)
        {
            if (!s_uiThreads.TryGetValue(hWnd, out thread) || !s_uiThreads.Remove(hWnd))
            {
                return;
            }
        }
        EndUiThread((CWinThread*)thread);
    }

    static void EndUiThread(CWinThread* thread)
    {
        Interlocked.Increment(ref s_endingUiThreads);
        try
        {
            ((delegate*<void*, int>)Virtual(thread, VtExitInstance))(thread);
        }
        finally
        {
            Interlocked.Decrement(ref s_endingUiThreads);
        }
        SetEvent(thread->m_hThread);
        free(thread);
    }

    public static void PostQuitMessage(int nExitCode)
    {
        if (s_endingUiThreads == 0)
        {
            Desktop.PostQuitMessage(nExitCode);
        }
    }
}
