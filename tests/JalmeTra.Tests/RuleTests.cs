using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Xunit;

// The rules the jobs rest on: requests refused, the filter's toggles and lists, the server info
// compare, and the wizard's stop state while a server check runs.
public unsafe class RuleTests
{
    /// <summary>
    /// The space after the id keeps id 102 from matching the line of 1020, and the match stops at
    /// the newline, so only that one control's line is checked.
    /// </summary>
    static string Line(string listing, int id) => Regex.Match(listing, $"hwnd \\d+ id {id} [^\\n]*").Value;

    [Fact]
    public void A_short_request_is_refused_and_a_missing_job_file_is_reported()
    {
        // The first request carries a single field and the second carries none, so both are
        // answered 0. The third is a full request whose job file does not exist yet.
        string output = Desk.Run("copydata 1431 519 0:wstr=JOB\ncopydata 1432 4\n" + Desk.Request(1432));

        Assert.Contains("copydata 1431 answered 0", output);
        Assert.Contains("copydata 1432 answered 0", output);
        // Carriage returns are removed so that the message box and the answer line are separated
        // by exactly one newline.
        Assert.Contains($"message box: the restore job {Desk.JobFile} cannot be read\ncopydata 1432 answered 1", output.Replace("\r", ""));
    }

    [Fact]
    public void Filter_toggles_enable_their_groups_reversed_dates_are_refused_and_a_switched_off_folder_list_stays_out_of_the_job()
    {
        string output = Desk.Run(Desk.Request(1431) + "click 12324\nclick 12324\nwindows\nclick 1028\nwindows\n" +
            "date 1020 2024-05-01\ndate 1021 2024-04-01\nclick 1022\nclick 1029\ntype 1057 Inbox\nclick 1027\nclick 1029\nclick 1028\nwindows\nclick 12324\nclick 12324\nclick 12325\n");

        string[] listings = Desk.Listings(output);
        Assert.Contains("disabled", Line(listings[1], 1020));
        Assert.Contains("enabled", Line(listings[2], 1020));
        Assert.Contains("enabled", Line(listings[2], 1025));
        Assert.Contains("message box: the first day of the date range is after its last day", output);
        Assert.DoesNotContain("items", Line(listings[3], 1025));
        Assert.Contains("disabled", Line(listings[3], 1030));
        Assert.Contains("items [Inbox]", Line(listings[3], 1056));
        ST_IMAP_RESTORE_JOB* job = Desk.Load(Desk.JobFile);
        // Inbox was typed, but its list was switched off before the job was saved, so both toggles
        // and the folder count on disk are zero.
        Assert.Equal((0, 0, 0), (job->stFilter.bMultiTo, job->stFilter.bFolderName, job->stFilter.listFolderName.m_nCount));
    }

    [Fact]
    public void Server_infos_are_equal_only_when_every_field_is()
    {
        // c begins as a copy of a. Each change after that differs from a in one field only.
        ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE* a = (ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE*)@new(20u), c = (ST_RESTORE_JOB_CHECK_SERVER_INFO_UPDATE*)@new(20u);
        CString.Set(&a->strIPAddress, "127.0.0.1");
        CString.Set(&a->strID, "ann");
        a->nProtocol = 143;
        Module1.ServerInfoAssign(c, a);
        Assert.True(Module1.ServerInfoEquals(a, c));
        c->bSSL = true;
        Assert.False(Module1.ServerInfoEquals(a, c));
        // c is copied from a again, so only strID differs and the stale bSSL does not decide the
        // result.
        Module1.ServerInfoAssign(c, a);
        CString.Set(&c->strID, "bob");
        Assert.False(Module1.ServerInfoEquals(a, c));
    }

    [Fact]
    public void While_a_server_check_runs_the_sheet_keeps_Back_Next_Cancel_and_Close_locked_until_Stop()
    {
        // Port 0 lets the system choose a free port. This listener never answers, so the check
        // keeps running until Stop.
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        int port = ((IPEndPoint)silent.LocalEndpoint).Port;
        string output = Desk.Run(Desk.Request(1431) + $"click 12324\ncheck 1054 1\ncheck 1054 0\ntype 1051 127.0.0.1\ntype 1052 {port}\ntype 1055 ann\nclick 1034\nwindows\nclose\nclick 1049\nwait 3000\nwindows\nclose\n");
        silent.Stop();

        string[] listings = Desk.Listings(output);
        foreach (int id in new[] { 12323, 12324, 2, 1034 })
        {
            Assert.Contains("disabled", Line(listings[1], id));
            Assert.Contains("enabled", Line(listings[2], id));
        }
        Assert.Contains("disabled", Line(listings[1], 1055));
        Assert.DoesNotContain("hidden", Line(listings[1], 1049));
        Assert.Contains("hidden", Line(listings[2], 1049));
        // The message names the port the listener was given.
        Assert.Contains($"message box: the check of the IMAP server 127.0.0.1:{port} failed: The operation was canceled.", output);
        Assert.Contains("copydata 1431 answered 1", listings[2]);
    }
}
