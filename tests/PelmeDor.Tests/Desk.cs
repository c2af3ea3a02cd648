global using static Mfc;
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs PelmeDor.exe's Main in-process on typed input, then its exit callbacks (which free the
// single-instance mutex); JOB is a migration job file of the test's own. The IMAP server is the
// repo's Dovecot (dovecot/start) on 127.0.0.1:10143 with the users ann and bob.
internal static class Desk
{
    /// <summary>
    /// Each Run sets this static field, and tests read it after Run returns, so runs must not
    /// overlap. This is why parallel tests are disabled.
    /// </summary>
    public static string JobFile;

    // MailKit's first connection in a process is slow under Mono; the jobs' waits are for the login alone.
    static Desk()
    {
        using (MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient())
        {
            client.Connect("127.0.0.1", 10143, MailKit.Security.SecureSocketOptions.None);
            client.Authenticate("bob", "bob-secret");
            client.Disconnect(true);
        }
    }

    public static string Run(string input, string jobFile = null)
    {
        // A new GUID name for each run keeps one test from loading another test's job. Passing
        // jobFile lets a second run edit the file the first run wrote.
        JobFile = jobFile ?? Path.Combine(Path.GetTempPath(), "pelmedor-" + Guid.NewGuid().ToString("N") + ".job");
        // Every "JOB" in the input becomes the job path.
        Desktop.Reset(new StringReader(input.Replace("JOB", JobFile)), new StringWriter());
        Assert.Equal(0, Module1.Main(new string[0]));
        // Without this, the next Run in the same process would find the single-instance mutex
        // still held.
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.Uninitialize();
        return Desktop.Output.ToString().Replace("\r", "");
    }

    // PelmeDor.exe in a process of its own, its first typed line `windows` answered: it holds the single-instance mutex.
    public static System.Diagnostics.Process Start()
    {
        System.Diagnostics.Process process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("mono", typeof(Module1).Assembly.Location)
            { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false });
        // The caller reads one output line, which shows the mutex is taken before a second
        // instance starts.
        process.StandardInput.WriteLine("windows");
        return process;
    }

    /// <summary>
    /// Request(1433, 1000) gives "copydata 1433 524 0:wstr=JOB 520:i32=1000\n", and Run later
    /// replaces JOB with the path.
    /// </summary>
    public static string Request(int command, int credentialType = 0) => $"copydata {command} 524 0:wstr=JOB 520:i32={credentialType}\n";

    // The single IMAP mailbox and an existing backup directory: enough for OK.
    public static string Mailbox(string password = "ann-secret") => $"type 1002 127.0.0.1\ntype 1001 10143\ntype 1003 ann\ntype 1000 {password}\nselect 1200 1\ntype 1083 {Path.GetTempPath()}\n";

    public static unsafe ST_IMAP_MIGRATION_JOB* Load(string path)
    {
        ST_IMAP_MIGRATION_JOB* job = Module1.MigrationJobConstruct((ST_IMAP_MIGRATION_JOB*)@new((uint)sizeof(ST_IMAP_MIGRATION_JOB)));
        Assert.True(Module1.LoadMigrationJob(job, path));
        return job;
    }

    public static unsafe string[] Texts(CList* list) => ListGetStrings(list);
}
