global using static Mfc;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

// The rules the jobs rest on.
public unsafe class RuleTests
{
    /// <summary>
    /// The detail is 48 bytes: four CStrings at 0 to 12, ints at 16 and 20, longs at 24 and 32, and
    /// ints at 40 and 44.
    /// </summary>
    static ST_FAILED_ITEMS_LOG_DETAIL* Detail()
    {
        ST_FAILED_ITEMS_LOG_DETAIL* d = (ST_FAILED_ITEMS_LOG_DETAIL*)@new(48u);
        string[] texts = { "Re: <plan>", "ann@x.org", "2026-01-02", "denied" };
        for (int i = 0; i < 4; i++)
        {
            CString.Set((CString*)((nint)d + 4 * i), texts[i]);
        }
        *(int*)((nint)d + 16) = 1; *(int*)((nint)d + 20) = 2; *(long*)((nint)d + 24) = 300; *(long*)((nint)d + 32) = 400;
        *(int*)((nint)d + 40) = 5; *(int*)((nint)d + 44) = 6;
        return d;
    }

    /// <summary>
    /// A record holds its name as a CString at 0 and, at 4, a list with one detail.
    /// </summary>
    static void* Record(string source)
    {
        void* record = @new(32u);
        CString.Set((CString*)record, source);
        ListAddTail((byte*)record + 4, (int)Detail());
        return record;
    }

    /// <summary>
    /// The folder log is written first and the path log second, so loading must read them in that
    /// order.
    /// </summary>
    internal static void StoreReport(string path, string folder, string source)
    {
        CArchive* ar = (CArchive*)@new((uint)sizeof(CArchive));
        ArchiveOpen(ar, path, CArchive.store);
        Module1.FolderFailedItemsLogSerialize((ST_FOLDER_FAILED_ITEMS_LOG*)Record(folder), ar);
        Module1.FailedItemsPathsSerialize((ST_FAILED_ITEMS_PATHS*)Record(source), ar);
        ArchiveClose(ar);
    }

    [Fact]
    public void Failed_item_records_load_back_equal_and_a_truncated_file_raises_end_of_file()
    {
        Desk.NewDesktop();
        StoreReport("report.dat", "Inbox", "a.pst");
        CArchive* ar = (CArchive*)@new((uint)sizeof(CArchive));
        ArchiveOpen(ar, "report.dat", CArchive.load);
        ST_FOLDER_FAILED_ITEMS_LOG* log = (ST_FOLDER_FAILED_ITEMS_LOG*)@new(32u);
        ST_FAILED_ITEMS_PATHS* paths = (ST_FAILED_ITEMS_PATHS*)@new(32u);
        Module1.FolderFailedItemsLogSerialize(log, ar);
        Module1.FailedItemsPathsSerialize(paths, ar);
        ArchiveClose(ar);

        Assert.Equal("Inbox", CString.Get((CString*)log));
        Assert.Equal("a.pst", CString.Get((CString*)paths));
        ST_FAILED_ITEMS_LOG_DETAIL* expected = Detail();
        foreach (nint record in new[] { (nint)log, (nint)paths })
        {
            // The list count at list+12 must be 1. The head node's data at +8 is the loaded
            // detail.
            Assert.Equal(1, *(int*)(record + 4 + 12));
            nint loaded = *(int*)(*(int*)(record + 4 + 4) + 8);
            for (int i = 0; i < 4; i++)
            {
                Assert.Equal(CString.Get((CString*)((nint)expected + 4 * i)), CString.Get((CString*)(loaded + 4 * i)));
            }
            // The numeric fields from 16 to 48 must match byte for byte.
            Assert.Equal(Bytes((nint)expected + 16, 32), Bytes(loaded + 16, 32));
        }

        // Cut to 30 bytes, the file ends inside the first record.
        File.WriteAllBytes("short.dat", File.ReadAllBytes("report.dat").Take(30).ToArray());
        ArchiveOpen(ar, "short.dat", CArchive.load);
        CArchiveException ex = Assert.Throws<CArchiveException>(() => Module1.FolderFailedItemsLogSerialize(log, ar));
        Assert.Equal(CArchiveException.endOfFile, ex.m_cause);
        ArchiveClose(ar);
    }

    static byte[] Bytes(nint p, int n)
    {
        byte[] b = new byte[n];
        System.Runtime.InteropServices.Marshal.Copy(p, b, 0, n);
        return b;
    }

    [Fact]
    public void Pointer_arrays_go_through_the_archive_in_chunks_and_a_short_read_raises_end_of_file()
    {
        Desk.NewDesktop();
        // The values are written as plain ints and never followed, so any numbers serve.
        int[] pointers = { 0x10000010, 0x10000020, 0x10000030 };
        CArchive* ar = (CArchive*)@new((uint)sizeof(CArchive));
        ArchiveOpen(ar, "pointers.dat", CArchive.store);
        fixed (int* p = pointers)
        {
            Module1.SerializeButtonInfoPointers(ar, (ST_BUTTON_INFO**)p, 3);
        }
        ArchiveClose(ar);
        // One slot more than needed; the read fills only three.
        int* back = stackalloc int[4];
        ArchiveOpen(ar, "pointers.dat", CArchive.load);
        Module1.SerializeButtonInfoPointers(ar, (ST_BUTTON_INFO**)back, 3);

        Assert.Equal(pointers, new[] { back[0], back[1], back[2] });
        // The archive holds only the three values written, so reading one more raises end of file.
        Assert.Equal(CArchiveException.endOfFile, Assert.Throws<CArchiveException>(() => Module1.SerializeFailedItemsLogDetailPointers(ar, (ST_FAILED_ITEMS_LOG_DETAIL**)back, 1)).m_cause);
        ArchiveClose(ar);
        // A null array with a count of one raises an invalid-argument exception.
        Assert.Throws<CInvalidArgException>(() => Module1.SerializeFailedItemsPathDetailPointers(ar, null, 1));
    }

    [Fact]
    public void Info_box_without_an_owner_posts_nothing()
    {
        Desk.NewDesktop();
        CDlgDravilixInfoBox* box = Module1.ConstructInfoBox((CDlgDravilixInfoBox*)@new((uint)sizeof(CDlgDravilixInfoBox)), 0, null);
        CreateDialog(box, 0);
        Desktop.Execute("click 32877");
        Desktop.PumpMessages();

        // With no owner the click posts nothing, not even after the queue is pumped.
        Assert.DoesNotContain("1588", Desk.Output);
    }

    [Theory]
    [InlineData(-2, true, true)]
    [InlineData(-2, false, false)]
    [InlineData(-1, false, true)]
    [InlineData(-1, true, false)]
    [InlineData(1002, true, false)]
    public void Dashboard_starts_timer_1002_only_when_the_awaited_call_comes(int state, bool fromOutside, bool starts)
    {
        Desk.NewDesktop();
        CDlgTopLeftBackupJobDeshboard* dashboard = (CDlgTopLeftBackupJobDeshboard*)Module1.TopLeftBackupJobDashboardCreateObject();
        int hWnd = CreateWindowFor(dashboard, "dashboard", "", 0, 1003, false);
        *(int*)((nint)dashboard + 1568) = state;
        Module1.TopLeftBackupJobDashboardSetCalledFromOutside(dashboard, fromOutside);

        Assert.Equal(starts, HasTimer(hWnd, 1002u));
        // Starting the timer also sets the state at 1568 to 1002. Otherwise the state stays as
        // set.
        Assert.Equal(starts ? 1002 : state, *(int*)((nint)dashboard + 1568));
        KillTimer(hWnd, 1002u);
    }

    [Fact]
    public void Dashboard_child_follows_WM_SIZE_only_once_made()
    {
        Desk.NewDesktop();
        CDlgTopLeftBackupJobDeshboard* dashboard = (CDlgTopLeftBackupJobDeshboard*)Module1.TopLeftBackupJobDashboardCreateObject();
        int hWnd = CreateWindowFor(dashboard, "dashboard", "", 0, 1003, false, 0, 0, 300, 200);
        SendMessageW(hWnd, WM_SIZE, 0u, MAKELPARAM(640, 480));
        // Before the first tick there is no child, so WM_SIZE has nothing to move.
        Assert.Equal(0, *(int*)((nint)dashboard + 1576 + 32));
        SendMessageW(hWnd, WM_TIMER, 1002u, 0);
        // The first tick makes the child at the window's current 300-pixel width.
        Assert.Equal(300, FindWnd(*(int*)((nint)dashboard + 1576 + 32)).Cx);

        SendMessageW(hWnd, WM_SIZE, 0u, MAKELPARAM(640, 480));
        Wnd child = FindWnd(*(int*)((nint)dashboard + 1576 + 32));
        // Once the child exists, WM_SIZE gives it the whole client area.
        Assert.Equal((0, 0, 640, 480), (child.X, child.Y, child.Cx, child.Cy));
    }

    [Fact]
    public void Tab_height_follows_the_demo_tab_flags()
    {
        Desk.NewDesktop();
        CDravilixExchangeMigratorView* view = (CDravilixExchangeMigratorView*)Module1.ViewCreateObject();
        CDemoTab* tab = (CDemoTab*)((nint)view + 1576);

        // The height is 22 by default, 12 with the flag at 35020, and 25 once 35016 is set as
        // well.
        Assert.Equal(22, Module1.DemoTabGetTabsHeight(tab));
        *(int*)((nint)tab + 35020) = 1;
        Assert.Equal(12, Module1.DemoTabGetTabsHeight(tab));
        *(int*)((nint)tab + 35016) = 1;
        Assert.Equal(25, Module1.DemoTabGetTabsHeight(tab));
    }

    [Fact]
    public void A_new_document_clears_the_modified_flag()
    {
        CDravilixExchangeMigratorDoc* doc = (CDravilixExchangeMigratorDoc*)Module1.DocCreateObject();
        Module1.DocumentSetModifiedFlag((CDocument*)doc, 1);
        Assert.Equal(1, Module1.DocumentIsModified((CDocument*)doc));

        // OnNewDocument is called through the vtable. It returns 1 and clears the flag.
        Assert.Equal(1, ((delegate*<void*, int>)Virtual(doc, VtOnNewDocument))(doc));
        Assert.Equal(0, Module1.DocumentIsModified((CDocument*)doc));
    }

    [Fact]
    public void Online_licence_wait_returns_the_state_that_ends_the_busy_one()
    {
        CDlgUpdateOnlineLicense* dialog = (CDlgUpdateOnlineLicense*)@new((uint)sizeof(CDlgUpdateOnlineLicense));
        *(int*)((nint)dialog + 5264) = 2;
        nint p = (nint)dialog;
        new Thread(() => { Thread.Sleep(100); *(int*)(p + 5264) = 3; }).Start();

        Assert.Equal(3, Module1.UpdateOnlineLicenseWaitWhileBusy(dialog));
    }

    [Fact]
    public void Refresh_start_refuses_while_running_or_without_a_window()
    {
        CRefreshBackupDirectoryThread* thread = (CRefreshBackupDirectoryThread*)@new(64u);
        // A zeroed object has no window, so it refuses to start.
        Assert.False(Module1.RefreshThreadRun(thread));
        *(int*)thread = 1;
        *(byte*)((nint)thread + 52) = 1;
        // With a window but the running byte at 52 set, a second start is refused.
        Assert.False(Module1.RefreshThreadRun(thread));
        Assert.True(Module1.RefreshThreadIsRunning(thread));
    }

    [Fact]
    public void Refresh_stop_dispatches_messages_until_the_thread_ends()
    {
        Desk.NewDesktop();
        int hWnd = CreateWindowFor(null, "frame", "", 0, 128, false);
        CRefreshBackupDirectoryThread* thread = Module1.ConstructRefreshBackupDirectoryThread((CRefreshBackupDirectoryThread*)@new(64u), hWnd, Desk.Folder);
        Module1.RefreshThreadBegin(thread);
        Thread.Sleep(200);
        Module1.RefreshThreadStop(thread);

        // Stop leaves the byte at 16 set to 1.
        Assert.Equal(1, *(sbyte*)((nint)thread + 16));
        Assert.False(Module1.RefreshThreadIsRunning(thread));
        // Stop dispatches messages while it waits, so the thread's last 1589, with wParam 0,
        // reaches the window.
        Assert.Contains("<- message 1589 wParam 0", Desk.Output);
    }

    [Fact]
    public void Single_thread_lock_holds_a_second_locker_until_unlock()
    {
        CSCSingleThreadLock* threadLock = Module1.ConstructSingleThreadLock((CSCSingleThreadLock*)@new(28u), 10);
        Module1.SingleThreadLockLock(threadLock);
        nint p = (nint)threadLock;
        Stopwatch held = Stopwatch.StartNew();
        Thread second = new Thread(() => { Module1.SingleThreadLockLock((CSCSingleThreadLock*)p); held.Stop(); });
        second.Start();
        // 1.3 s of blocking shows the second locker is held, not merely slow.
        Thread.Sleep(1300);
        Assert.True(held.IsRunning);

        Module1.SingleThreadLockUnlock(threadLock);
        Assert.True(second.Join(3000));
        Assert.True(held.ElapsedMilliseconds >= 1300);
    }

    [Fact]
    public void Event_reset_and_set_change_its_signal()
    {
        CEvent* ev = (CEvent*)@new(8u);
        // The event starts signalled with manual reset, so a zero wait reads its state without
        // changing it.
        CEventConstruct(ev, 1, 1);
        Module1.EventReset(ev);
        Assert.Equal(WAIT_TIMEOUT, WaitForSingleObject(ev->m_hObject, 0u));
        Module1.EventSet(ev);
        Assert.Equal(WAIT_OBJECT_0, WaitForSingleObject(ev->m_hObject, 0u));
    }
}
