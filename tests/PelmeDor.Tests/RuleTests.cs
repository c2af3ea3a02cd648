using System.IO;
using Xunit;

// The rules the jobs rest on: the filter and item-option rules, the credential checks by type,
// the list records and their archive, the check-box grid's order and the CSV column mapping.
public unsafe class RuleTests
{
    [Fact]
    public void A_switched_on_filter_with_no_rows_stays_out_and_the_first_file_option_forces_skip_previous_failed()
    {
        // The date range is reversed and no address is typed, so both filters are switched on
        // without a row.
        Desk.Run(Desk.Request(1433) + Desk.Mailbox() + "select 1200 2\nclick 1066\nclick 1067\ndate 1063 2024-03-01\ndate 1064 2024-02-01\nclick 1060\nselect 1200 4\ncheck 1060 1\ncheck 1138 1\nclick 1138\nclick 1\nwait 3000\n");

        ST_IMAP_MIGRATION_JOB* job = Desk.Load(Desk.JobFile);
        // -1 stands for a null list, so the expected 0 requires the list to exist and be empty.
        Assert.Equal((false, false, 0), (job->chEnableEmailAddress, job->chEnableDateBased, job->m_arrDateList.value == 0 ? -1 : ((CList*)job->m_arrDateList)->m_nCount));
        // Choosing 1138 leaves chFileProcOption at 0 but still forces chSkipPreviousFailed to 1.
        Assert.Equal((1, 0, 1), (job->chOption, job->chFileProcOption, job->chSkipPreviousFailed));
    }

    [Fact]
    public void The_credential_check_follows_the_type_a_list_needs_its_server_and_mailboxes_a_single_mailbox_its_login()
    {
        string list = Desk.Run(Desk.Request(1433, 1000) + "click 1\nclick 2\n");
        string single = Desk.Run(Desk.Request(1433) + "click 1\nclick 2\n");

        Assert.Contains("message box: enter the IMAP server and add its mailboxes", list);
        // The two messages differ only because the credential type differs.
        Assert.Contains("message box: enter the IMAP server, its port and the user", single);
    }

    [Fact]
    public void Job_name_records_and_pointer_arrays_go_to_an_archive_and_back_and_a_short_file_ends_early()
    {
        string path = Path.GetTempFileName();
        ST_JOB_NAME* job = (ST_JOB_NAME*)@new(80u);
        // These are raw offsets into the 80-byte record. The same offsets are read back from the
        // copy below.
        CString.Set((CString*)((nint)job + 24), "nightly");
        *(int*)((nint)job + 44) = 9;
        *(long*)((nint)job + 56) = 1L << 33;
        *(double*)((nint)job + 72) = 45000.25;
        int* pointers = (int*)@new(8u);
        pointers[0] = 7; pointers[1] = 8;
        CArchive* ar = (CArchive*)@new(64u);
        ArchiveOpen(ar, path, CArchive.store);
        Assert.False(Module1.SerializeJobName(job, ar));
        // The two ints stand in as pointer entries and are read back into loaded.
        Module1.SerializeJobNames(ar, (ST_JOB_NAME**)pointers, 2);
        ArchiveClose(ar);

        ST_JOB_NAME* copy = (ST_JOB_NAME*)@new(80u);
        int* loaded = (int*)@new(8u);
        ArchiveOpen(ar, path, CArchive.load);
        Module1.SerializeJobName(copy, ar);
        Module1.SerializeJobNames(ar, (ST_JOB_NAME**)loaded, 2);
        // The archive holds exactly one record and two entries, so a further read throws
        // endOfFile.
        Assert.Equal(CArchiveException.endOfFile, Assert.Throws<CArchiveException>(() => Module1.SerializeJobNames(ar, (ST_JOB_NAME**)loaded, 1)).m_cause);
        ArchiveClose(ar);
        Assert.Equal(("nightly", 9, 1L << 33, 45000.25), (CString.Get((CString*)((nint)copy + 24)), *(int*)((nint)copy + 44), *(long*)((nint)copy + 56), *(double*)((nint)copy + 72)));
        Assert.Equal((7, 8), (loaded[0], loaded[1]));
    }

    [Fact]
    public void The_check_box_grid_toggles_a_row_checks_all_and_sorts_checked_rows_first()
    {
        // The grid's fields at 32, 7296, 7312 and 7316 are read by raw offset inside this
        // 7320-byte block.
        CCheckBoxBCGPGridCtrl* grid = (CCheckBoxBCGPGridCtrl*)@new(7320u);
        Desktop.Reset(new StringReader(""), new StringWriter());
        CreateWindowFor(grid, "CCheckBoxBCGPGridCtrl", "", 0, 1, false);
        ListInsertRow(*(int*)((nint)grid + 32), "ann");
        ListInsertRow(*(int*)((nint)grid + 32), "bob");
        CBCGPGridRow* ann = GetRow((CBCGPGridCtrl*)grid, 0), bob = GetRow((CBCGPGridCtrl*)grid, 1);

        Module1.CheckBoxGrid_OnRowCheckBoxClick(grid, bob);
        Assert.Equal((0, 1, 1), (ann->m_nCheck, bob->m_nCheck, *(int*)((nint)grid + 7312)));
        // While the byte at 7296 is 0, ann sorts before bob (-1). Once it is set, the checked bob
        // sorts first (1).
        Assert.Equal(-1, Module1.CheckBoxGrid_CompareRows(grid, ann, bob, 0));
        *(byte*)((nint)grid + 7296) = 1;
        Assert.Equal(1, Module1.CheckBoxGrid_CompareRows(grid, ann, bob, 0));
        Module1.CheckBoxGrid_CheckAll(grid, 1);
        // One row click leaves 1 at 7312, and checking all leaves 2 at 7316.
        Assert.Equal((1, 1, 2), (ann->m_nCheck, bob->m_nCheck, *(int*)((nint)grid + 7316)));
        // With both rows checked, the order falls back to -1.
        Assert.Equal(-1, Module1.CheckBoxGrid_CompareRows(grid, ann, bob, 0));
    }

    [Fact]
    public void The_CSV_mapping_keeps_its_columns_and_grows_its_column_list()
    {
        CDravilixCSVFileReadWrite* csv = (CDravilixCSVFileReadWrite*)@new(44u);
        Module1.CSVFile_SetMappingStatusColumn(csv, 3);
        Module1.CSVFile_SetColumnMap(csv, 1, 4);
        for (int column = 10; column < 15; column++)
        {
            Module1.CSVFile_AddColumn(csv, column);
        }

        CDWordArray* columns = (CDWordArray*)((nint)csv + 24);
        // The status column sits at offset 4, the map from 1 to 4 at offsets 12 and 16, and the
        // list holds five added columns.
        Assert.Equal((3, 1, 4, 5), (*(int*)((nint)csv + 4), *(int*)((nint)csv + 12), *(int*)((nint)csv + 16), columns->m_nSize));
        // The fifth entry is 14, so columns are appended in the order they were added.
        Assert.Equal(14u, ((uint*)columns->m_pData)[4]);
    }
}
