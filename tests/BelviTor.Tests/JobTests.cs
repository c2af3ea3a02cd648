using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

// One test a job, each through BelviTor.exe's Main on a restore job file and the desktop's typed commands.
public unsafe class JobTests
{
    [Fact]
    public void Start_loads_the_job_opens_the_hidden_dialogs_and_each_thread_end_closes_them_up_to_the_main_dialog()
    {
        string pipe = Desk.Pipe(".mbox");
        // The pipe is fed only after about a second, so the restore dialogs are still open when
        // "windows" lists them.
        Task feeder = Desk.Feed(pipe, () => false, 1000);
        string output = Desk.Run(Desk.Job("ann", "ann-secret", new[] { pipe }), "windows\nwait 20000\n");

        Assert.Contains("hwnd 1 id 102 CBelviTorDlg \"\" enabled hidden", output);
        Assert.Contains("hwnd 2 id 130 CDlgThreadRestoreAllMailboxes \"\" enabled check", output);
        Assert.Contains("hwnd 3 id 133 CDlgThreadRestoreMBOXinSingleMailbox \"\" enabled hidden", output);
        // Message 1312 reaches the innermost dialog first and then each parent, ending at the main
        // dialog.
        Assert.Contains("hwnd 3 <- message 1312 wParam 0 lParam 0\nhwnd 2 <- message 1312 wParam 0 lParam 0\nhwnd 1 <- message 1312 wParam 0 lParam 0", output);
        Assert.True(feeder.Wait(5000));
        // Once Main returns, the job, the job name and the application object have all been
        // released.
        Assert.True(Module1.g_pST_IMAP_RESTORE_JOB == null && Module1.g_pST_RESTORE_JOB_NAME == null && Module1.theApp == null);
        // An unreadable job shows a message box, yet Main still returns 0, which Run asserts.
        Assert.Contains("message box: the restore job \"/nowhere.job\" cannot be read", Desk.Run("/nowhere.job", ""));
    }

    [Fact]
    public void Restore_appends_MBOX_EML_and_MSG_messages_into_the_folder_named_after_the_source_skipping_duplicates_and_filtered_dates()
    {
        string mbox = Desk.Source(".mbox", Desk.Mbox), mboxJob = Desk.Job("ann", "ann-secret", new[] { mbox });
        Desk.Run(mboxJob, "wait 20000\n");
        Assert.Equal(new[] { "first", "second" }, Desk.Subjects("ann", mbox));
        Assert.Contains("duplicate \"first\" skipped", Desk.Log(mboxJob));
        Assert.Contains("2 restored, 0 filtered out, 1 duplicates skipped", Desk.Log(mboxJob));
        // There are 12 copies with distinct IDs, each holding 2 unique messages and 1 duplicate:
        // 24 + 12. The plain next file adds 2 + 1, so 26 restored and 13 skipped.
        string many = Desk.Source(".mbox", string.Concat(Enumerable.Range(0, 12).Select(i => Desk.Mbox.Replace("<m", $"<{i}m")))), next = Desk.Source(".mbox", Desk.Mbox);
        string twoJob = Desk.Job("ann", "ann-secret", new[] { many, next });
        Desk.Run(twoJob, "wait 20000\n");
        Assert.Contains("26 restored, 0 filtered out, 13 duplicates skipped", Desk.Log(twoJob));

        string emls = Desk.NewPath("");
        Directory.CreateDirectory(emls);
        File.WriteAllText(Path.Combine(emls, "1.eml"), "Subject: eml one\nDate: Wed, 03 Jan 2024 10:00:00 +0000\n\nbody\n");
        File.WriteAllText(Path.Combine(emls, "2.eml"), "Subject: eml two\nDate: Thu, 04 Jan 2024 10:00:00 +0000\n\nbody\n");
        // Excluding the range 2024-01-04 to 2024-01-04 filters out "eml two". "eml one", dated
        // January 3, is restored.
        string emlJob = Desk.Job("bob", "bob-secret", new[] { emls }, false, "2024-01-04\t2024-01-04");
        Desk.Run(emlJob, "wait 20000\n");
        Assert.Equal(new[] { "eml one" }, Desk.Subjects("bob", emls));
        Assert.Contains("1 restored, 1 filtered out, 0 duplicates skipped", Desk.Log(emlJob));

        string msg = Desk.NewPath(".msg");
        File.Copy("data/note.msg", msg);
        string output = Desk.Run(Desk.Job("bob", "bob-secret", new[] { msg }), "windows\nwait 20000\n");
        Assert.Contains("id 134 CDlgThreadRestoreMSGinSingleMailbox", output);
        Assert.Equal(new[] { "note from carl" }, Desk.Subjects("bob", msg));
    }

    [Fact]
    public void Restore_of_PST_and_OLM_takes_the_same_path_and_ends_with_the_stand_in_s_error()
    {
        foreach ((string extension, int dialog, string error) in new[] { (".pst", 131, "no package here reads PST or OST files"), (".olm", 132, "no package here reads OLM files") })
        {
            // The empty PST and OLM files still open their own dialogs (131, 132) before the
            // reader fails.
            string job = Desk.Job("ann", "ann-secret", new[] { Desk.Source(extension, "") });
            string output = Desk.Run(job, "windows\nwait 20000\n");

            Assert.Contains($"id {dialog} CDlgThreadRestore", output);
            Assert.Contains("hwnd 1 <- message 1312", output);
            Assert.Contains(error, Desk.Log(job));
            Assert.Contains("0 restored", Desk.Log(job));
        }
    }

    [Fact]
    public void Copydata_2049_pauses_and_resumes_the_restore_and_2048_pauses_and_stops_it()
    {
        string pipe = Desk.Pipe(".mbox");
        int restoredWhilePaused = -1;
        // The messages are fed only once the status reads 3 (paused). One second later the folder
        // must still be empty.
        Task feeder = Desk.Feed(pipe, () => Module1.g_dwJobRunningStatus == 3u).ContinueWith(_ =>
        {
            Thread.Sleep(1000);
            restoredWhilePaused = Desk.Subjects("ann", pipe).Length;
        });
        // A 3 pauses through 2049 and a 1 resumes, so both messages arrive after the resume.
        Desk.Run(Desk.Job("ann", "ann-secret", new[] { pipe }), "copydata 2049 4100 4096:u32=3\nwait 2000\ncopydata 2049 4100 4096:u32=1\nwait 20000\n");
        Assert.True(feeder.Wait(5000));
        Assert.Equal(0, restoredWhilePaused);
        Assert.Equal(new[] { "first", "second" }, Desk.Subjects("ann", pipe));

        pipe = Desk.Pipe(".mbox");
        feeder = Desk.Feed(pipe, () => Module1.g_dwJobRunningStatus == 3u);
        string job = Desk.Job("ann", "ann-secret", new[] { pipe });
        // Sending 4 after the pause stops the restore, so the pipe's messages never reach the
        // folder.
        Desk.Run(job, "copydata 2048 4100 4096:u32=3\nwait 1000\ncopydata 2048 4100 4096:u32=4\nwait 20000\n");
        Assert.True(feeder.Wait(5000));
        Assert.Contains("the restore was stopped", Desk.Log(job));
        Assert.Empty(Desk.Subjects("ann", pipe));
    }
}
