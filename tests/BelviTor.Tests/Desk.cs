global using static Mfc;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs BelviTor.exe's Main in-process on a restore job and typed input. The IMAP server is the
// repo's Dovecot (dovecot/start) on 127.0.0.1:10143 with the users ann and bob; each source file has
// a new name, so each restore goes into a new folder.
internal static class Desk
{
    // MailKit's first connection in a process is slow under Mono.
    static Desk() => Subjects("bob", "INBOX");

    /// <summary>
    /// The third message repeats the first one's Message-ID, so restoring this text gives two
    /// messages and one duplicate skipped.
    /// </summary>
    public const string Mbox = "From a@x.org Mon Jan  1 10:00:00 2024\nSubject: first\nDate: Mon, 01 Jan 2024 10:00:00 +0000\nMessage-ID: <m1@x.org>\n\none\n" +
        "From a@x.org Tue Jan  2 10:00:00 2024\nSubject: second\nDate: Tue, 02 Jan 2024 10:00:00 +0000\nMessage-ID: <m2@x.org>\n\ntwo\n" +
        "From a@x.org Mon Jan  1 10:00:00 2024\nSubject: first\nDate: Mon, 01 Jan 2024 10:00:00 +0000\nMessage-ID: <m1@x.org>\n\none\n";

    public static string NewPath(string extension) => Path.Combine(Path.GetTempPath(), "belvitor" + Guid.NewGuid().ToString("N") + extension);

    public static string Source(string extension, string content)
    {
        string path = NewPath(extension);
        File.WriteAllText(path, content);
        return path;
    }

    // A named pipe as the source: the restore waits for its messages until Feed writes them (from
    // another process, as the reader's share mode refuses a writer in its own).
    public static string Pipe(string extension)
    {
        string path = NewPath(extension);
        Process.Start("mkfifo", path).WaitForExit();
        return path;
    }

    /// <summary>
    /// SpinUntil gives up after timeout ms, but the copy runs either way, so the pipe is always
    /// fed. With () =&gt; false, the feed is only delayed.
    /// </summary>
    public static Task Feed(string pipe, Func<bool> when, int timeout = 20000) => Task.Run(() =>
    {
        SpinWait.SpinUntil(when, timeout);
        Process.Start("cp", $"{Source(".txt", Mbox)} {pipe}").WaitForExit();
    });

    // A restore job in the format JalmeTra.exe writes (port 10143, 30 s timeout): server, user,
    // password, the job's ints, the date filter, folder filter off, then the sources.
    public static string Job(string user, string password, string[] sources, bool include = true, params string[] ranges)
    {
        string path = NewPath(".job");
        using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
        {
            void Text(string text)
            {
                // The char count is written as a 4-byte int, followed by UTF-16LE bytes: "ann" is
                // 3, then 6 bytes.
                writer.Write(text.Length);
                writer.Write(Encoding.Unicode.GetBytes(text));
            }
            Text("127.0.0.1");
            Text(user);
            Text(password);
            // The last three values are: date filter on when any range is given, include (1) or
            // exclude (0) the ranges, and the count of ranges.
            foreach (int value in new[] { 10143, 0, 30, 0, 0, 1, 1, 3, 1, 1, 1, 0, 600000, 3, 0, ranges.Length > 0 ? 1 : 0, include ? 1 : 0, ranges.Length })
            {
                writer.Write(value);
            }
            Array.ForEach(ranges, Text);
            writer.Write(new byte[12]);
            writer.Write(sources.Length);
            foreach (string source in sources)
            {
                // Each source is five strings (file name, full path, three empty), then 48 zero
                // bytes.
                Array.ForEach(new[] { Path.GetFileName(source), source, "", "", "" }, Text);
                writer.Write(new byte[48]);
            }
        }
        return path;
    }

    public static string Run(string job, string input)
    {
        // Main runs in-process, so the status global keeps the previous run's value. Setting it
        // back to 1 keeps a run from starting with a leftover 3 or 4.
        Module1.g_dwJobRunningStatus = 1u;
        Desktop.Reset(new StringReader(input), new StringWriter());
        Assert.Equal(0, Module1.Main(new[] { job }));
        // The \r is dropped so the assertions can use \n line ends on any platform.
        return Desktop.Output.ToString().Replace("\r", "");
    }

    public static string Log(string job) => File.ReadAllText(job + ".log");

    // the subjects in the user's folder named after the source
    public static string[] Subjects(string user, string source)
    {
        using (ImapClient client = new ImapClient())
        {
            client.Connect("127.0.0.1", 10143, SecureSocketOptions.None);
            // Every test user's password is the user name followed by "-secret".
            client.Authenticate(user, user + "-secret");
            IMailFolder folder = client.GetFolder(Path.GetFileNameWithoutExtension(source));
            folder.Open(FolderAccess.ReadOnly);
            // An empty folder gives an empty array without a fetch. The sort keeps comparisons
            // independent of the order the messages arrived in.
            string[] subjects = folder.Count == 0 ? new string[0] : folder.Fetch(0, -1, MessageSummaryItems.Envelope).Select(summary => summary.Envelope.Subject).OrderBy(subject => subject).ToArray();
            client.Disconnect(true);
            return subjects;
        }
    }
}
