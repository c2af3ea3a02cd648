global using static Mfc;
using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs JalmeTra.exe's Main in-process on typed input; JobFile is a restore job file of the test's own.
internal static class Desk
{
    public static string JobFile;

    public static string Run(string input)
    {
        JobFile = Path.Combine(Path.GetTempPath(), "jalmetra-" + Guid.NewGuid().ToString("N") + ".job");
        // "JOB" in the input stands for this run's job file, so scripted requests can name it.
        Desktop.Reset(new StringReader(input.Replace("JOB", JobFile)), new StringWriter());
        Assert.Equal(0, Module1.Main(new string[0]));
        return Desktop.Output.ToString();
    }

    /// <summary>
    /// Sends a copy-data request with the given command, whose data is the job file's path as a
    /// wide string.
    /// </summary>
    public static string Request(int command) => $"copydata {command} 520 0:wstr=JOB\n";

    // The wizard's pages filled in, up to the status page.
    public const string Wizard = "type 1014 /mail/Ann.pst\ncheck 1080 1\nclick 12324\n" +
        "type 1051 127.0.0.1\ntype 1052 10143\ncheck 1054 1\ntype 1055 ann\ntype 1058 secret\nclick 12324\n" +
        "click 1028\ndate 1020 2024-01-01\ndate 1021 2024-03-31\nclick 1022\nclick 1029\ntype 1057 Inbox\nclick 1027\nselect 1030 1\nclick 12324\n" +
        "select 1063 2\nselect 1069 1\ntype 1075 3\ntype 1077 10\nclick 12324\n";

    /// <summary>
    /// Reads a job file back through the program's own loader, and the test fails if that loader
    /// fails.
    /// </summary>
    public static unsafe ST_IMAP_RESTORE_JOB* Load(string path)
    {
        ST_IMAP_RESTORE_JOB* job = (ST_IMAP_RESTORE_JOB*)@new((uint)sizeof(ST_IMAP_RESTORE_JOB));
        Assert.True(Module1.LoadRestoreJob(job, path));
        return job;
    }

    // The window listings the output holds, one for each `windows`.
    public static string[] Listings(string output) => output.Split(new[] { "> windows" }, StringSplitOptions.None);
}
