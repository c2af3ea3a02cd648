using System;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs GarlaBex.exe's Main in-process on typed input, in a folder of its own.
internal static class Desk
{
    public static string Folder;

    /// <summary>
    /// Every test shares this static desktop and the process's current directory, which is why
    /// parallel runs are turned off.
    /// </summary>
    public static void NewDesktop(string input = "")
    {
        Folder = Path.Combine(Path.GetTempPath(), "garlabex-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(Folder);
        // Main writes its files to the current directory, so each run gets an empty folder of its
        // own.
        Environment.CurrentDirectory = Folder;
        Desktop.Reset(new StringReader(input), new StringWriter());
    }

    public static string Output => Desktop.Output.ToString();

    public static string Run(string input, Action prepare = null)
    {
        NewDesktop(input);
        prepare?.Invoke();
        Assert.Equal(0, Module1.Main(new string[0]));
        return Output;
    }
}
