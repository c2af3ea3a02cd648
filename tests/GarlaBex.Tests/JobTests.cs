using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// One test a job, each through GarlaBex.exe's Main and the desktop's typed commands.
public unsafe class JobTests
{
    [Fact]
    public void Start_makes_the_frame_its_view_and_the_tab_under_the_header_then_ends_with_the_input_or_ID_APP_EXIT()
    {
        string output = Desk.Run("windows\n");

        Assert.Contains("id 128 CMainFrame \"Dravilix\"", output);
        // The view starts at x 200, to the right of the tool box pane.
        Assert.Matches("id 59648 CDravilixExchangeMigratorView \"\" enabled check 0 sel -1 rect \\(200,0,824,768\\)", output);
        Assert.Contains("id 1002 CDemoTab \"tabs height 22\" enabled check 0 sel -1 rect (0,61,824,707)", output);
        CWinApp* app = (CWinApp*)AfxGetApp();
        int frame = app->m_pMainWnd, view = (int)FindWnd(GetDlgItem(((CWnd*)frame)->m_hWnd, 59648)).Object;
        // The frame keeps its view pointer at offset 1240.
        Assert.Equal(view, *(int*)(frame + 1240));
        // 57665 ends Main before the next line is read, so no listing follows.
        Assert.DoesNotContain("> windows", Desk.Run("menu 57665\nwindows\n"));
    }

    [Fact]
    public void About_box_opens_from_ID_APP_ABOUT_and_closes_on_OK()
    {
        string output = Desk.Run("menu 57664\nwindows\nclick 1\nwindows\n");

        // Splitting on the prompt gives text before any listing at [0], the listing with the box
        // open at [1], and the listing after OK at [2].
        string[] listings = output.Split(new[] { "> windows" }, System.StringSplitOptions.None);
        Assert.Contains("CAboutDlg", listings[1]);
        Assert.DoesNotContain("CAboutDlg", listings[2]);
    }

    [Fact]
    public void Tool_box_pane_holds_the_tool_box_with_its_five_buttons()
    {
        string output = Desk.Run("windows\n");

        string pane = output.Substring(output.IndexOf("CLeftToolBoxPane"));
        foreach (int id in new[] { 32869, 32870, 32871, 32872, 32873 })
        {
            // Buttons are listed six spaces in under the pane. Each hwnd is read from the listing
            // itself.
            Assert.Contains($"      hwnd {FindButton(pane, id)} id {id} CDravilixImageButton", pane);
        }
        Assert.Contains("id 132 CDlgToolBox", pane);
    }

    static string FindButton(string listing, int id) => Regex.Match(listing, $"hwnd (\\d+) id {id} ").Groups[1].Value;

    [Fact]
    public void Info_box_buttons_post_1588_with_their_id_and_the_parent_id_to_the_owner_and_reset_disables_eight()
    {
        int[] ids = { 32872, 32873, 32874, 32876, 32877, 32878, 32879, 32880, 32881 };
        // 32900 opens the info box, and 32901 resets it after every button has been clicked.
        string output = Desk.Run("menu 32900\n" + string.Concat(ids.Select(id => $"click {id}\n")) + "menu 32901\nwindows\n");

        foreach (int id in ids)
        {
            // Every click posts 1588 to hwnd 1, with the button id as wParam and 59648, the parent
            // id, as lParam.
            Assert.Contains($"hwnd 1 <- message 1588 wParam {id} lParam 59648", output);
        }
        string box = output.Substring(output.LastIndexOf("CDlgDravilixInfoBox"));
        // After reset eight buttons are disabled and 32872 stays enabled.
        Assert.Equal(8, Regex.Matches(box, "CDravilixImageButton \"\" disabled").Count);
        Assert.Matches("id 32872 CDravilixImageButton \"\" enabled", box);
    }

    [Fact]
    public void Failed_items_report_lists_the_stored_records_and_exports_them_to_html()
    {
        string output = Desk.Run("menu 32902\nwindows\nmenu 32906\nclick 1\n", () =>
        {
            // One folder record and one path record are stored before Main starts, so the report
            // shows two rows.
            RuleTests.StoreReport("FailedItemsReport.dat", "Inbox", "C:\\mail\\a.pst");
        });

        // Each row is the record's folder or path followed by the detail's fields in their stored
        // order.
        Assert.Contains("id 1182 control \"\" enabled check 0 sel -1 rect (0,0,0,0) items [Inbox|Re: <plan>|ann@x.org|2026-01-02|denied|1|2|300|400|5|6; C:\\mail\\a.pst|Re: <plan>|ann@x.org|2026-01-02|denied|1|2|300|400|5|6]", output);
        Assert.Contains("message box: 2 rows exported to FailedItemsReport.html", output);
        // The export escapes HTML's special characters, so "<plan>" arrives as text.
        Assert.Contains("<tr><td>Inbox</td><td>Re: &lt;plan&gt;</td>", File.ReadAllText(Path.Combine(Desk.Folder, "FailedItemsReport.html")));
    }

    [Fact]
    public void Dashboard_from_its_runtime_class_gets_timer_1002_whose_first_tick_makes_its_child_at_full_size()
    {
        string output = Desk.Run("menu 32903\nwait 350\nwindows\n");

        // Exactly one tick shows up within the 350 ms wait.
        Assert.Single(Regex.Matches(output, "<- WM_TIMER 1002"));
        Assert.Contains("id 1003 CDlgTopLeftBackupJobDeshboard", output);
        Assert.Contains("id 134 CDlgBackupJobDeshboard \"\" enabled check 0 sel -1 rect (0,0,400,300)", output);
    }

    [Fact]
    public void Licence_update_dialog_moves_its_three_fields_through_DDX()
    {
        Desk.NewDesktop();
        CDlgUpdateLicense* dialog = Module1.ConstructUpdateLicense((CDlgUpdateLicense*)@new((uint)sizeof(CDlgUpdateLicense)), null);
        CreateDialog(dialog, 0);
        foreach (string line in new[] { "type 1144 KEY-1", "type 1147 ann@x.org", "type 1149 Ann", "click 1" })
        {
            Desktop.Execute(line);
        }

        // The three fields are CStrings at 9080, 9084 and 9088, four bytes apart.
        Assert.Equal("KEY-1", CString.Get((CString*)((nint)dialog + 9080)));
        Assert.Equal("ann@x.org", CString.Get((CString*)((nint)dialog + 9084)));
        Assert.Equal("Ann", CString.Get((CString*)((nint)dialog + 9088)));
        // OK moves the fields out through DDX and then destroys the dialog.
        Assert.Null(FindWnd(((CWnd*)dialog)->m_hWnd));
    }

    [Fact]
    public void Online_licence_update_asks_the_server_posts_1040_and_ends_with_its_refusal()
    {
        string output = Desk.Run("menu 32905\ntype 1141 KEY-1\ntype 1147 ann@x.org\ntype 1149 Ann\nclick 1\nwait 1000\nwindows\n");

        Assert.Matches("hwnd \\d+ <- message 1040 wParam 0 lParam 0", output);
        Assert.Contains("message box: the licence server refused \"check the licence key\"", output);
        // The refusal closes the dialog, so the last listing no longer holds it.
        Assert.DoesNotContain("CDlgUpdateOnlineLicense", output.Substring(output.LastIndexOf("> windows")));
    }

    [Fact]
    public void Export_writes_each_grid_row_as_a_table_row()
    {
        Desk.NewDesktop();
        int grid = CreateWindowFor(null, "grid", "", 0, 1182, false);
        ListInsertRow(grid, "a", "b&c");
        ListInsertRow(grid, "d", "e");
        CExportGriedDataInHTMLFile* exporter = (CExportGriedDataInHTMLFile*)@new((uint)sizeof(CExportGriedDataInHTMLFile));
        CString.Set((CString*)exporter, "grid.html");
        *(int*)((nint)exporter + 12) = grid;

        // The result is the number of rows written; the header and footer lines are not counted.
        Assert.Equal(2, Module1.ExportGridDataToHtml(exporter));
        Assert.Equal(new[] { "<html><body><table>", "<tr><td>a</td><td>b&amp;c</td></tr>", "<tr><td>d</td><td>e</td></tr>", "</table></body></html>" },
            File.ReadAllLines("grid.html"));
        // The int at offset 32 is back to zero once the export ends.
        Assert.Equal(0, *(int*)((nint)exporter + 12 + 8 + 12));
    }

    [Fact]
    public void Refresh_thread_reports_the_backup_directory_refuses_a_second_start_and_stops_on_request()
    {
        // The first 32907 starts the refresh, the second is refused while it runs, and 32908 stops
        // it.
        string output = Desk.Run("menu 32907\nwait 300\nmenu 32907\nmenu 32908\n", () =>
        {
            Directory.CreateDirectory(Path.Combine(Desk.Folder, "job1"));
            Directory.CreateDirectory(Path.Combine(Desk.Folder, "job2"));
        });

        // wParam 2 matches the two job folders made above.
        Assert.Contains("hwnd 1 <- message 1589 wParam 2 lParam 0", output);
        Assert.Contains("message box: the backup directory is being refreshed already", output);
        Assert.EndsWith("message box: the backup directory refresh has stopped", output.Trim());
    }
}
