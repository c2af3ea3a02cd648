using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Xunit;

// One test a job, each through PelmeDor.exe's Main and the desktop's typed commands.
public unsafe class JobTests
{
    [Fact]
    public void Start_waits_hidden_a_second_instance_ends_at_once_and_the_close_request_ends_the_program()
    {
        Process running = Desk.Start();
        // This read blocks until the first process has answered `windows`, so the second start
        // finds the mutex held.
        running.StandardOutput.ReadLine();
        Process second = Desk.Start();
        second.StandardInput.Close();
        // The second instance must end by itself with no output. Its output is checked empty
        // below.
        Assert.True(second.WaitForExit(10000));
        running.StandardInput.Close();
        running.WaitForExit();
        // This in-process run starts only after the other process has exited, so the mutex is free
        // again.
        string first = Desk.Run("windows\n" + Desk.Request(1433) + "click 2\nwindows\n");

        Assert.Equal("", second.StandardOutput.ReadToEnd());
        Assert.Contains("hwnd 1 id 102 CPelmeDorDlg \"\" enabled hidden", first);
        Assert.Contains("copydata 1433 answered 1", first);
        // Nothing may follow the message sent after click 2. EndsWith checks that it is the last
        // line.
        Assert.EndsWith("hwnd 1 <- message 1124 wParam 0 lParam 0\n", first);
    }

    [Fact]
    public void Create_verifies_the_login_and_writes_every_page_to_the_job_file()
    {
        string output = Desk.Run(Desk.Request(1433) + Desk.Mailbox() +
            "select 1200 2\nclick 1066\ntype 1062 boss@x.org\nclick 1065\nclick 1067\ndate 1063 2024-01-01\ndate 1064 2024-02-01\nclick 1060\nselect 1070 1\n" +
            "select 1200 3\nclick 1110\nselect 1200 4\nselect 1072 1\nselect 1078 1\ntype 1050 2\ntype 1119 5\ntype 1115 30\n" +
            "check 1060 1\ncheck 1139 1\nclick 1139\nclick 1\nwait 3000\n");

        Assert.Contains("<- message 1125", output);
        Assert.Contains("<- message 1126 wParam 1", output);
        ST_IMAP_MIGRATION_JOB* job = Desk.Load(Desk.JobFile);
        ST_BACKUP_JOB_CHECK_SERVER_INFO_UPDATE* info = &job->m_stServerInfo;
        Assert.Equal(("127.0.0.1", 10143, "ann", "ann-secret"), (CString.Get(&info->strServer), info->nPort, CString.Get(&info->strUser), CString.Get(&info->strPassword)));
        Assert.Equal((Path.GetTempPath(), 0), (CString.Get(&job->m_strBackupDirectory), job->m_nDirectoryOption));
        Assert.Equal(new[] { "boss@x.org" }, Desk.Texts(job->m_objMailFilter.m_pEmailAddressList));
        Assert.Equal(new[] { "2024-01-01\t2024-02-01" }, Desk.Texts(job->m_arrDateList));
        Assert.Equal((true, true, true, false), (job->chEnableEmailAddress, job->chEmailAddressFilterInclude, job->chEnableDateBased, job->chDateBasedInclude));
        Assert.Equal(1, job->m_nSchedulerOption);
        // Typing 5 into 1119 is stored as 300000, and the edit test's 7 is stored as 420000. The
        // field therefore holds the typed value times 60000.
        Assert.Equal((2, 1, 1, 1, 1, 2, 300000, 30), (job->m_nSubject, job->m_nFrom, job->m_nTo, job->m_nCC, job->m_nTOFileCreation, job->m_nLogLevel, job->m_nThreads, job->m_nConnectioTimeOut));
        Assert.Equal((1, 1, 1), (job->chOption, job->chFileProcOption, job->chSkipPreviousFailed));
    }

    [Fact]
    public void Edit_loads_the_job_into_the_edit_tabs_and_OK_writes_the_changes_back()
    {
        Desk.Run(Desk.Request(1433) + Desk.Mailbox() + "select 1200 2\nclick 1066\ntype 1062 boss@x.org\nclick 1065\nselect 1200 4\ntype 1119 5\nclick 1\nwait 3000\n");
        // Passing the first run's JobFile makes the edit request load that file instead of a fresh
        // one.
        string output = Desk.Run(Desk.Request(1432) + "windows\ntype 1003 ann\nselect 1200 3\nclick 1110\nselect 1200 4\ntype 1119 7\nselect 1077 3\nclick 1\nwait 3000\n", Desk.JobFile);

        Assert.Contains("id 1002 edit \"127.0.0.1\"", output);
        Assert.Contains("id 1119 edit \"5\"", output);
        Assert.Contains("id 1066 button \"\" enabled check 1", output);
        ST_IMAP_MIGRATION_JOB* job = Desk.Load(Desk.JobFile);
        Assert.Contains("<- message 1126 wParam 1", output);
        // Selecting item 3 of 1077 is stored as m_nCC 4. The scheduler option written by the first
        // run survives the edit.
        Assert.Equal((420000, 4, 1), (job->m_nThreads, job->m_nCC, job->m_nSchedulerOption));
    }

    [Fact]
    public void Mailbox_list_and_Exchange_mailbox_log_in_and_a_wrong_password_fails_with_the_servers_error()
    {
        // Two dialogs opened with 1015 add bob and then ann, and the mailbox list keeps that
        // order.
        string list = Desk.Run(Desk.Request(1433, 1000) + "type 1088 127.0.0.1\ntype 1089 10143\nclick 1015\ncheck 1060 1\nwindows\ntype 1003 bob\ntype 1002 bob-secret\nclick 1\n" +
            "click 1015\ntype 1003 ann\ntype 1002 ann-secret\nclick 1\n" +
            $"select 1200 1\ntype 1083 {Path.GetTempPath()}\nclick 1\nwait 3000\n");
        string listJob = Desk.JobFile;
        Desk.Run(Desk.Request(1433, 1001) + Desk.Mailbox().Replace("ann-secret", "bob-secret").Replace("1003 ann", "1003 bob") + "click 1\nwait 3000\n");
        string exchangeJob = Desk.JobFile;
        // Click 2 after the failed login ends the wizard before any job is written.
        string wrong = Desk.Run(Desk.Request(1433) + Desk.Mailbox("nope") + "click 1\nwait 3000\nclick 2\n");
        string wrongJob = Desk.JobFile;
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        // The silent listener keeps the check running, and click 2 stops it before it ends.
        string stopped = Desk.Run(Desk.Request(1433) + Desk.Mailbox().Replace("10143", ((IPEndPoint)silent.LocalEndpoint).Port.ToString()) + "click 1\nclick 2\n");
        silent.Stop();

        Assert.Matches("id 1106 edit \"\" enabled", list);
        ST_IMAP_MIGRATION_JOB* job = Desk.Load(listJob);
        Assert.Equal((1000, "127.0.0.1", 10143), (job->m_nCredentialType, CString.Get(&job->m_stServerInfo.strServer), job->m_stServerInfo.nPort));
        Assert.Equal(new[] { "bob\tbob-secret", "ann\tann-secret" }, Desk.Texts(job->m_pMailboxList));
        job = Desk.Load(exchangeJob);
        Assert.Equal((1001, "bob", "bob-secret"), (job->m_nCredentialType, CString.Get(&job->m_stServerInfo.strUser), CString.Get(&job->m_stServerInfo.strPassword)));
        Assert.Matches("message box: ann cannot log in to 127.0.0.1:10143: .*[Aa]uthentication failed", wrong);
        Assert.Contains("message box: the check of ann at 127.0.0.1:", stopped);
        // Neither a failed login nor a stopped check leaves a job file behind.
        Assert.False(File.Exists(wrongJob) || File.Exists(Desk.JobFile));
    }
}
