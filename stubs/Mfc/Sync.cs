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

[StructLayout(LayoutKind.Explicit, Size = 16)]
public struct CMultiLock
{
    [FieldOffset(0)] public int m_hObject;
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

    // CMultiLock over one sync object; Lock waits for it (CMultiLock::Lock).
    public static void CMultiLockConstruct(CMultiLock* multiLock, CEvent* syncObject) => multiLock->m_hObject = syncObject->m_hObject;

    public static uint Lock(CMultiLock* multiLock, uint dwTimeOut, int bWaitForAll, uint dwWakeMask) => WaitForSingleObject(multiLock->m_hObject, dwTimeOut);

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
}
