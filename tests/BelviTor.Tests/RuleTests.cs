using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Xunit;
using COleDateTime = ATL.COleDateTime;

// The rules the restore rests on: the pools, the duplicate check, pause and stop, the date comparisons,
// the choice of restore dialog, and the errors that end a job.
public unsafe class RuleTests
{
    /// <summary>
    /// Reads the int four bytes past the offset inside a pool item; the tests hand it to ResetEvent
    /// and SetEvent as that item's event.
    /// </summary>
    static int EventOf(void* item, int offset) => *(int*)((nint)item + offset + 4);

    [Fact]
    public void Pools_clamp_their_size_hand_out_free_items_only_and_lock_all_once_all_are_free()
    {
        // The export pool keeps its size between 1 and 40: 0 is raised to 1 and 41 lowered to 40.
        // The first int of the pool holds the size.
        Assert.Equal((1, 40), (*(int*)Module1.ExportMultiItemThreadConstruct((CSCExportMultiItemThread*)@new(332u), 0), *(int*)Module1.ExportMultiItemThreadConstruct((CSCExportMultiItemThread*)@new(332u), 41)));
        // The duplicate-log pool clamps the same way to 1..100, so 0 gives 1 and 101 gives 100.
        Assert.Equal((1, 100), (*(int*)Module1.DuplicateItemLogThreadConstruct((CSCDuplicateItemLogThread*)@new(808u), 0), *(int*)Module1.DuplicateItemLogThreadConstruct((CSCDuplicateItemLogThread*)@new(808u), 101)));

        CSCExportMultiItemThread* pool = Module1.ExportMultiItemThreadConstruct((CSCExportMultiItemThread*)@new(332u), 2);
        ST_MULTI_PROCESS* first = Module1.ExportMultiItemThreadGetIndexedObject(pool, 200);
        // A reset event marks the item busy, so the next request must pass it by and hand out
        // another.
        ResetEvent(EventOf(first, 52));
        ST_MULTI_PROCESS* second = Module1.ExportMultiItemThreadGetIndexedObject(pool, 200);
        ResetEvent(EventOf(second, 52));
        Assert.True(first != null && second != null && first != second);
        // With both items busy, a request gives null rather than sharing one.
        Assert.True(Module1.ExportMultiItemThreadGetIndexedObject(pool, 100) == null);
        // LockAll fails while any one item is still busy.
        Assert.False(Module1.ExportMultiItemThreadLockAll(pool, 100, true));
        SetEvent(EventOf(second, 52));
        // Once its event is set again, the second item is the free one handed out.
        Assert.True(Module1.ExportMultiItemThreadGetIndexedObject(pool, 100) == second);
        SetEvent(EventOf(first, 52));
        // LockAll succeeds only when every item's event is set.
        Assert.True(Module1.ExportMultiItemThreadLockAll(pool, 100, true));
        Module1.ExportMultiItemThreadDestruct(pool);

        CSCDuplicateItemLogThread* logPool = Module1.DuplicateItemLogThreadConstruct((CSCDuplicateItemLogThread*)@new(808u), 1);
        ST_DUPLICATE_ITEM_MULTI_PROCESS* item = Module1.DuplicateItemLogThreadGetIndexedObject(logPool, 200);
        // In a duplicate-log item the event sits at offset 4, not 52.
        ResetEvent(EventOf(item, 4));
        Assert.True(Module1.DuplicateItemLogThreadGetIndexedObject(logPool, 100) == null);
        Assert.False(Module1.DuplicateItemLogThreadLockAll(logPool, 100, true));
        SetEvent(EventOf(item, 4));
        Assert.True(Module1.DuplicateItemLogThreadLockAll(logPool, 100, true));
        Module1.DuplicateItemLogThreadDestruct(logPool);
    }

    [Fact]
    public void A_message_is_a_duplicate_when_the_folder_holds_it_or_it_was_restored_before_until_the_tables_are_cleared()
    {
        CSCDuplicateItemDataManager* manager = (CSCDuplicateItemDataManager*)@new(92u);
        Module1.ResetDuplicateItemData(manager);
        DateTime day = new DateTime(2024, 1, 1);

        Assert.False(Module1.IsDuplicateItem(manager, "<a@x.org>", day, "one"));
        // Angle brackets are stripped before the check, and the date and folder do not count once
        // an ID is known.
        Assert.True(Module1.IsDuplicateItem(manager, "a@x.org", day.AddDays(1), "other"));
        // Without an ID the date and folder decide. The same pair repeats as a duplicate below,
        // and a new date does not.
        Assert.False(Module1.IsDuplicateItem(manager, null, day, "one"));
        Assert.True(Module1.IsDuplicateItem(manager, "", day, "one"));
        Assert.False(Module1.IsDuplicateItem(manager, null, day.AddDays(1), "one"));
        ((System.Collections.Generic.HashSet<string>)GCHandle.FromIntPtr((IntPtr)(*(int*)((nint)manager + 60))).Target).Add("f@x.org");
        // An ID already in the target folder's set is a duplicate even though it was never
        // restored here.
        Assert.True(Module1.IsDuplicateItem(manager, "<f@x.org>", day, "in the folder"));
        // The count at offset 88 is the number of duplicates found so far: the three true results
        // above.
        Assert.Equal(3, *(int*)((nint)manager + 88));

        // Clearing empties both the restored set and the folder set, so the same IDs pass again.
        Module1.ClearDuplicateItemData(manager);
        Assert.False(Module1.IsDuplicateItem(manager, "a@x.org", day, "one"));
        Assert.False(Module1.IsDuplicateItem(manager, "f@x.org", day, "in the folder"));
        Module1.ReleaseDuplicateItemData(manager);
    }

    [Fact]
    public void Pause_waits_until_resume_or_stop_and_copydata_sets_the_job_state()
    {
        // While the status stays 3 the wait keeps waiting. It returns 1 once another thread sets
        // 1, and 0 once it sets 0.
        foreach ((uint after, int answer) in new[] { (1u, 1), (0u, 0) })
        {
            Module1.g_dwJobRunningStatus = 3u;
            Task.Delay(300).ContinueWith(_ => Module1.g_dwJobRunningStatus = after);
            Stopwatch watch = Stopwatch.StartNew();
            Assert.Equal(answer, Module1.WaitWhileMBOXRestoreJobPaused(null));
            // The check uses 250 of the 300 ms delay to leave room for timer slack.
            Assert.True(watch.ElapsedMilliseconds >= 250);
        }

        CBelviTorDlg* dialog = (CBelviTorDlg*)@new((uint)sizeof(CBelviTorDlg));
        byte* request = (byte*)@new(4100u);
        tagCOPYDATASTRUCT data = new tagCOPYDATASTRUCT { lpData = (int)request };
        // Each row gives dwData, the command at byte 4096 of the request, and the status expected
        // after it. Under 2049, commands 3 and 1 are stored as sent and 4 gives 0. 2047 leaves the
        // status as it was.
        foreach ((int dwData, uint command, uint state) in new[] { (2049, 3u, 3u), (2049, 1u, 1u), (2049, 4u, 0u), (2048, 3u, 3u), (2048, 4u, 0u), (2047, 1u, 0u), (2048, 1u, 0u) })
        {
            data.dwData = dwData;
            *(uint*)(request + 4096) = command;
            Module1.MainDialogOnCopyData(dialog, null, &data);
            Assert.Equal(state, Module1.g_dwJobRunningStatus);
        }
    }

    [Fact]
    public void Dates_compare_only_when_both_are_valid_and_the_filter_keeps_days_inside_a_range_or_outside_it()
    {
        // 1.000005 days is 0.000005 × 86400 = 0.432 s past 1.0, close enough to count as equal.
        COleDateTime one = new COleDateTime { m_dt = 1.0 }, two = new COleDateTime { m_dt = 2.0 }, nearOne = new COleDateTime { m_dt = 1.000005 };
        // Before day zero the fraction still counts forward from midnight. So -1.5 is noon and
        // -1.25 is six o'clock on the same day, the reverse of the raw double order.
        COleDateTime noon = new COleDateTime { m_dt = -1.5 }, morning = new COleDateTime { m_dt = -1.25 };
        COleDateTime nullDate = new COleDateTime { m_status = 2 }, invalid = new COleDateTime { m_status = 1 };
        Assert.Equal((true, false, true, false), (Module1.IsDateTimeLess(&one, &two), Module1.IsDateTimeLess(&two, &one), Module1.IsDateTimeGreater(&two, &one), Module1.IsDateTimeGreater(&one, &two)));
        Assert.Equal((false, true), (Module1.IsDateTimeLess(&noon, &morning), Module1.IsDateTimeGreater(&noon, &morning)));
        // Any comparison that involves a null date is false in both directions.
        Assert.Equal((false, false), (Module1.IsDateTimeLess(&one, &nullDate), Module1.IsDateTimeGreater(&nullDate, &one)));
        Assert.Equal((true, false), (Module1.IsDateTimeEqual(&one, &nearOne), Module1.IsDateTimeEqual(&one, &two)));
        // Two null dates are equal, two invalid ones are not, and a null date never equals a valid
        // one.
        Assert.Equal((true, false, false), (Module1.IsDateTimeEqual(&nullDate, &nullDate), Module1.IsDateTimeEqual(&invalid, &invalid), Module1.IsDateTimeEqual(&one, &nullDate)));

        ST_IMAP_RESTORE_FILTER* filter = (ST_IMAP_RESTORE_FILTER*)@new((uint)sizeof(ST_IMAP_RESTORE_FILTER));
        filter->nListStrTo = @new((uint)sizeof(CList));
        // One range is stored as a single string, the from and to dates joined by a tab.
        ListAddString(filter->nListStrTo, "2024-01-01\t2024-01-31");
        DateTime lastDay = new DateTime(2024, 1, 31, 15, 0, 0), after = new DateTime(2024, 2, 1);
        // With bMultiTo off the ranges are ignored and every date passes.
        Assert.True(Module1.IsInRestoreDateFilter(filter, after));
        filter->bMultiTo = 1;
        filter->bMultiDateInclude = true;
        // 15:00 on the end date is still inside, so the end day counts whole. DateTime.MinValue
        // falls outside.
        Assert.Equal((true, false, false), (Module1.IsInRestoreDateFilter(filter, lastDay), Module1.IsInRestoreDateFilter(filter, after), Module1.IsInRestoreDateFilter(filter, DateTime.MinValue)));
        filter->bMultiDateInclude = false;
        // Exclude turns each result of include around.
        Assert.Equal((false, true, true), (Module1.IsInRestoreDateFilter(filter, lastDay), Module1.IsInRestoreDateFilter(filter, after), Module1.IsInRestoreDateFilter(filter, DateTime.MinValue)));
    }

    [Fact]
    public void The_restore_type_comes_from_the_first_source_s_extension_or_its_folder_s_first_file()
    {
        string folder = Desk.NewPath("");
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "a.msg"), "");
        // Extensions match regardless of case (.PST gives 0). A folder takes the type of its first
        // file, here a.msg, giving 4. An unknown name or no source gives 3, as .mbox does.
        foreach ((string path, int type) in new[] { ("/x/a.PST", 0), ("/x/a.ost", 1), ("/x/a.olm", 2), ("/x/a.mbox", 3), ("/x/a.msg", 4), ("/x/a.eml", 5), (folder, 4), ("/x/mail", 3), (null, 3) })
        {
            ST_IMAP_RESTORE_JOB* job = (ST_IMAP_RESTORE_JOB*)@new((uint)sizeof(ST_IMAP_RESTORE_JOB));
            if (path != null)
            {
                // The source record holds its path as a CString in its second int.
                int* source = (int*)@new(72u);
                CString.Set((CString*)(source + 1), path);
                ListAddTail(&job->listSource, (int)source);
            }
            Assert.Equal(type, Module1.RestoreTypeOf(job));
        }
    }

    [Fact]
    public void A_failed_login_or_an_unreadable_source_ends_the_job_and_the_log_says_why()
    {
        string wrongPassword = Desk.Job("ann", "nope", new[] { Desk.Source(".mbox", Desk.Mbox) });
        // The wait gives the job time to fail and write its log before Main ends.
        Desk.Run(wrongPassword, "wait 20000\n");
        Assert.Contains("the restore into ann at 127.0.0.1:10143 failed: Authentication failed.", Desk.Log(wrongPassword));

        string missing = Desk.Job("ann", "ann-secret", new[] { Desk.NewPath(".mbox") });
        Desk.Run(missing, "wait 20000\n");
        Assert.Contains("failed: Could not find file", Desk.Log(missing));
        // A source that cannot be read still logs a count, of zero.
        Assert.Contains("0 restored", Desk.Log(missing));
    }
}
