using System.IO;
using Xunit;

// One test a job, each through JalmeTra.exe's Main and the desktop's typed commands.
public unsafe class JobTests
{
    [Fact]
    public void Start_waits_hidden_drops_close_and_Esc_and_ends_on_its_close_request_running_the_exit_callbacks()
    {
        // close and the first click 2 come while the dialog is hidden and must not end the run.
        string output = Desk.Run("windows\nclose\nclick 2\n" + Desk.Request(1431) + "click 2\nwindows\n");

        Assert.Contains("hwnd 1 id 102 CJalmeTraDlg \"\" enabled hidden", Desk.Listings(output)[1]);
        // Carriage returns are dropped so the check holds for either line ending.
        Assert.Contains("copydata 1431 answered 1\nhwnd 1 <- message 1124 wParam 0 lParam 0", output.Replace("\r", ""));
        // Nothing after message 1124 is read, so no listing may follow it.
        Assert.DoesNotContain("> windows", output.Substring(output.IndexOf("message 1124")));
        Assert.True(AfxGetApp() != null);
        // Running the module uninitializer must clear both the app object and theApp.
        CrtImplementationDetails.ModuleUninitializer._ModuleUninitializer.Uninitialize();
        Assert.True(AfxGetApp() == null && Module1.theApp == null);
    }

    [Fact]
    public void Create_runs_the_wizard_and_Finish_writes_what_was_typed_to_the_job_file()
    {
        string output = Desk.Run(Desk.Request(1431) + Desk.Wizard + "windows\nclick 12325\n");

        Assert.Contains("hwnd 2 <- message 1136 wParam 0 lParam 5", output);
        Assert.Contains("\"The restore job will be written to " + Desk.JobFile + "\"", output);
        ST_IMAP_RESTORE_JOB* job = Desk.Load(Desk.JobFile);
        Assert.Equal(("127.0.0.1", 10143, 1, "ann", "secret", 1, 0), (CString.Get(&job->strIPAddress), job->nProtocol, job->bSSL, CString.Get(&job->strID), CString.Get(&job->strPassword), job->bUserAccountFullControl, job->bUserAccountReadOnly));
        Assert.Equal(1, job->listSource.m_nCount);
        int source = ((CList.CNode*)job->listSource.m_pNodeHead)->data;
        // A source holds its file name first and its full path second.
        Assert.Equal(("Ann.pst", "/mail/Ann.pst"), (CString.Get((CString*)source), CString.Get((CString*)(source + 4))));
        ST_IMAP_RESTORE_FILTER* filter = &job->stFilter;
        Assert.Equal(new[] { "2024-01-01\t2024-03-31" }, ListGetStrings(filter->nListStrTo));
        Assert.Equal(new[] { "Inbox" }, ListGetStrings(&filter->listFolderName));
        Assert.Equal((1, true, 1, false), (filter->bMultiTo, filter->bMultiDateInclude, filter->bFolderName, filter->bFolderNameInclude));
        // Typing 10 into 1077 gives an nLogSize of 600000. The edit test types 5 and gets 300000,
        // so each unit is 60000.
        Assert.Equal((3, 1, 1, 1, 1, 3, 600000), (job->nCreateIndexLevel, job->nDeleteIndexLevel, job->nDuplicatedIndexLevel, job->nMsgFileIndexLevel, job->bSaveEmlFile, job->nLogLevel, job->nLogSize));
    }

    [Fact]
    public void Edit_loads_the_job_into_its_dialogs_and_OK_writes_the_changes_back()
    {
        Desk.Run(Desk.Request(1431) + Desk.Wizard + "click 12325\n");
        string created = Desk.JobFile;
        // JOB is replaced with the first run's file here, before Run would point it at a new one.
        string output = Desk.Run(Desk.Request(1432).Replace("JOB", created) +
            "windows\ntype 1051 localhost\nclick 1014\nselect 1064 2\ntype 1077 5\nclick 1\nclick 1037\nwindows\nselect 1058 0\nclick 1026\nclick 1029\nclick 1\nclick 1\n");

        string[] listings = Desk.Listings(output);
        // listings[1] is the first dialog, filled from the loaded job.
        Assert.Contains("id 1051 edit \"127.0.0.1\"", listings[1]);
        Assert.Contains("id 1059 control \"secret\"", listings[1]);
        Assert.Contains("id 1058 control \"\" enabled check 0 sel -1 rect (0,0,0,0) items [Inbox]", listings[2]);
        Assert.Contains("items [2024-01-01|2024-03-31]", listings[2]);
        ST_IMAP_RESTORE_JOB* job = Desk.Load(created);
        Assert.Equal("localhost", CString.Get(&job->strIPAddress));
        Assert.Equal((3, 3, 300000), (job->nCreateIndexLevel, job->nDeleteIndexLevel, job->nLogSize));
        // Once the folder list is emptied, bFolderName is saved as 0 as well.
        Assert.Equal((0, 0), (job->stFilter.bFolderName, job->stFilter.listFolderName.m_nCount));
        Assert.Equal(1, job->stFilter.bMultiTo);
    }

    [Fact]
    public void Backup_directory_records_and_pointer_arrays_go_to_an_archive_and_back_and_a_short_file_ends_early()
    {
        string path = Path.GetTempFileName();
        // The record is 72 bytes: CStrings at 0 and 16, an int at 32, a long at 48 and a double at
        // 64.
        ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME* record = (ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME*)@new(72u);
        CString.Set((CString*)record, "Ann.pst");
        CString.Set((CString*)((nint)record + 16), "ann@x.org");
        *(int*)((nint)record + 32) = 7;
        *(long*)((nint)record + 48) = 1L << 40;
        *(double*)((nint)record + 64) = 45000.5;
        int* pointers = (int*)@new(12u);
        pointers[0] = 1; pointers[1] = 2; pointers[2] = 3;
        CArchive* ar = (CArchive*)@new(64u);
        ArchiveOpen(ar, path, CArchive.store);
        Module1.BackupDirectoryNameSerialize(record, ar);
        Module1.SerializeBackupDirectoryNames(ar, (ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME**)pointers, 3);
        ArchiveClose(ar);

        ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME* copy = (ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME*)@new(72u);
        int* loaded = (int*)@new(16u);
        ArchiveOpen(ar, path, CArchive.load);
        Module1.BackupDirectoryNameSerialize(copy, ar);
        Module1.SerializeBackupDirectoryNames(ar, (ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME**)loaded, 3);
        // Only three values follow the record, so reading one more raises end of file.
        Assert.Equal(CArchiveException.endOfFile, Assert.Throws<CArchiveException>(() => Module1.SerializeBackupDirectoryNames(ar, (ST_RESTORE_JOB_BACKUP_DIRECTORY_NAME**)loaded, 1)).m_cause);
        ArchiveClose(ar);
        Assert.Equal(("Ann.pst", "ann@x.org", 7, 1L << 40, 45000.5), (CString.Get((CString*)copy), CString.Get((CString*)((nint)copy + 16)), *(int*)((nint)copy + 32), *(long*)((nint)copy + 48), *(double*)((nint)copy + 64)));
        Assert.Equal((1, 2, 3), (loaded[0], loaded[1], loaded[2]));
    }
}
