// GarlaBex's dialogs: their constructors, class records and message maps, the main frame's menu
// commands that open them, the failed-items records in the archive, and the grid's HTML export.
using System;
using System.IO;
using System.Net;

internal partial class Module1
{
    /// <summary>
    /// Both names are relative, so File.Exists and the StreamWriter look them up in the process's
    /// current directory, not in the executable's folder.
    /// </summary>
    private const string FailedItemsReportFile = "FailedItemsReport.dat", FailedItemsReportHtmlFile = "FailedItemsReport.html";
    /// <summary>
    /// The single info box that the View menu reuses while its window is still alive.
    /// </summary>
    private static unsafe CDlgDravilixInfoBox* s_infoBox;
    /// <summary>
    /// These records and maps are built on first use and then cached. ClassRecord and the
    /// GetThisMessageMap methods never rebuild them.
    /// </summary>
    private static unsafe CRuntimeClass* s_infoBoxClass, s_toolBoxClass, s_showReportClass, s_dashboardClass, s_dashboardDialogClass, s_updateLicenseClass, s_updateOnlineLicenseClass;
    private static unsafe AFX_MSGMAP* s_infoBoxMap, s_toolBoxMap, s_showReportMap, s_dashboardMap, s_updateLicenseMap, s_updateOnlineLicenseMap;

    // =========================================================================
    // DlgDravilixInfoBox
    // =========================================================================

    internal static unsafe CDlgDravilixInfoBox* ConstructInfoBox(CDlgDravilixInfoBox* dialog, int hOwnerWindow, CWnd* pParent)
    {
        // The class record gives the info box 31160 bytes. The image buttons constructed below and
        // the owner handle at 4224 must fit inside that size.
        CDialogConstruct(dialog, IDD_INFO_BOX, pParent, ClassVtable(CDialogVtable(), ClassRecord(ref s_infoBoxClass, "CDlgDravilixInfoBox", 31160, 0, &InfoBoxGetBaseClass),
            (VtDoDataExchange, (nint)(delegate*<CDlgDravilixInfoBox*, CDataExchange*, void>)&InfoBoxDoDataExchange),
            (VtGetMessageMap, (nint)(delegate*<CDlgDravilixInfoBox*, AFX_MSGMAP*>)&InfoBoxGetMessageMap),
            (VtOnOK, (nint)(delegate*<CDlgDravilixInfoBox*, void>)&InfoBoxOnOK),
            (VtOnCancel, (nint)(delegate*<CDlgDravilixInfoBox*, void>)&InfoBoxOnCancel)));
        // Nine image buttons, one every 2880 bytes, which is the size in CDravilixImageButton's
        // class record. They sit at 4296, 7176, and so on up to 27336, and the last one ends at
        // 30216. The count must stay in step with the nine click entries in the message map.
        for (int offset = 4296; offset <= 27336; offset += 2880)
        {
            ConstructImageButton((CDravilixImageButton*)((nint)dialog + offset));
        }
        *(int*)((nint)dialog + 4224) = hOwnerWindow;
        return dialog;
    }

    /// <summary>
    /// Built once. Each of the nine button ids gets its own click handler.
    /// </summary>
    internal static unsafe AFX_MSGMAP* InfoBoxGetThisMessageMap() => s_infoBoxMap != null ? s_infoBoxMap : s_infoBoxMap = MessageMap(CDialogGetThisMessageMap(),
        ON_BN_CLICKED<CDlgDravilixInfoBox>(32872, &InfoBoxOnButton32872Clicked),
        ON_BN_CLICKED<CDlgDravilixInfoBox>(32877, &InfoBoxOnButton32877Clicked),
        ON_BN_CLICKED<CDlgDravilixInfoBox>(32876, &InfoBoxOnButton32876Clicked),
        ON_BN_CLICKED<CDlgDravilixInfoBox>(32874, &InfoBoxOnButton32874Clicked),
        ON_BN_CLICKED<CDlgDravilixInfoBox>(32873, &InfoBoxOnButton32873Clicked),
        ON_BN_CLICKED<CDlgDravilixInfoBox>(32881, &InfoBoxOnButton32881Clicked),
        ON_BN_CLICKED<CDlgDravilixInfoBox>(32880, &InfoBoxOnButton32880Clicked),
        ON_BN_CLICKED<CDlgDravilixInfoBox>(32879, &InfoBoxOnButton32879Clicked),
        ON_BN_CLICKED<CDlgDravilixInfoBox>(32878, &InfoBoxOnButton32878Clicked));

    /// <summary>
    /// Copies the whole structure by value, so the destination keeps no link to the source.
    /// </summary>
    internal static unsafe void CopyButtonProperty(ST_BUTTON_PRPPERTY* destination, ST_BUTTON_PRPPERTY* source) => *destination = *source;

    // The info box about the view, owned by the main frame, which its buttons report to.
    internal static unsafe void MainFrameOnViewInfoBox(CMainFrame* frame)
    {
        // An existing box is reused only while its handle still maps to this same object. Once
        // that window is gone, a new box is built.
        if (s_infoBox != null && FindWnd(((CWnd*)s_infoBox)->m_hWnd)?.Object == s_infoBox)
        {
            return;
        }
        // The frame's handle is stored as the owner at offset 4224, and the frame is also the
        // parent.
        s_infoBox = ConstructInfoBox((CDlgDravilixInfoBox*)@new((uint)sizeof(CDlgDravilixInfoBox)), ((CWnd*)frame)->m_hWnd, (CWnd*)frame);
        InfoBoxSetDisplayOptions(s_infoBox, 1, 1, 1);
        ST_BUTTON_PRPPERTY colours;
        // The property structure is filled as eight ints: four colour values, then four zero
        // fields.
        int* colour = (int*)&colours;
        colour[0] = 0xFFFFFF; colour[1] = 0x3C3C; colour[2] = 0xBC903C; colour[3] = 0xEAD999;
        colour[4] = colour[5] = colour[6] = colour[7] = 0;
        InfoBoxSetButtonProperty(s_infoBox, &colours);
        // AFX_IDW_PANE_FIRST is the child id the frame gives its view, the same id
        // MainFrameOnCreate uses to find it.
        InfoBoxSetParentWindowId(s_infoBox, AFX_IDW_PANE_FIRST);
        // Modeless: this call returns at once, and the box lives on, held in s_infoBox.
        CreateDialog(s_infoBox, ((CWnd*)frame)->m_hWnd);
    }

    internal static unsafe void MainFrameOnViewResetInfoBox(CMainFrame* frame)
    {
        // Before the info box has ever been opened there is nothing to reset, so the command does
        // nothing.
        if (s_infoBox != null)
        {
            InfoBoxResetButtons(s_infoBox);
        }
    }

    // =========================================================================
    // DlgToolBox
    // =========================================================================

    internal static unsafe void ConstructToolBox(CDlgToolBox* dialog, CWnd* pParent)
    {
        // The class size is 18568. Its base is CDialog's record, reached through
        // GetBCGPDialogClass.
        CDialogConstruct(dialog, IDD_TOOL_BOX, pParent, ClassVtable(CDialogVtable(), ClassRecord(ref s_toolBoxClass, "CDlgToolBox", 18568, 0, &GetBCGPDialogClass),
            (VtDoDataExchange, (nint)(delegate*<CDlgToolBox*, CDataExchange*, void>)&ToolBoxDoDataExchange),
            (VtGetMessageMap, (nint)(delegate*<CDlgToolBox*, AFX_MSGMAP*>)&ToolBoxGetMessageMap),
            (VtOnOK, (nint)(delegate*<CDlgToolBox*, void>)&ToolBoxOnOK),
            (VtOnCancel, (nint)(delegate*<CDlgToolBox*, void>)&ToolBoxOnCancel)));
        // Five image buttons, at 4168, 7048, 9928, 12808 and 15688. The last one ends at 18568,
        // exactly the class size, so another button would overrun the object.
        for (int offset = 4168; offset <= 15688; offset += 2880)
        {
            ConstructImageButton((CDravilixImageButton*)((nint)dialog + offset));
        }
    }

    /// <summary>
    /// Built once with no entries of its own, so every message falls through to the dialog's map.
    /// </summary>
    internal static unsafe AFX_MSGMAP* ToolBoxGetThisMessageMap() => s_toolBoxMap != null ? s_toolBoxMap : s_toolBoxMap = MessageMap(CDialogGetThisMessageMap());

    // =========================================================================
    // DlgShowReport and the failed-items records
    // =========================================================================

    internal static unsafe CRuntimeClass* GetReportDialogBaseClass() => GetBCGPDialogClass();

    /// <summary>
    /// The only entry routes the export command to the HTML writer below.
    /// </summary>
    internal static unsafe AFX_MSGMAP* ShowReportGetThisMessageMap() => s_showReportMap != null ? s_showReportMap : s_showReportMap = MessageMap(CDialogGetThisMessageMap(),
        ON_COMMAND<CDlgShowReport>(ID_REPORT_EXPORT_HTML, &ShowReportOnExportHtml));

    internal static unsafe void MainFrameOnViewFailedItemsReport(CMainFrame* frame)
    {
        // Modal: the dialog is built, run and freed within this call, so nothing keeps a pointer
        // to it afterwards.
        CDlgShowReport* dialog = (CDlgShowReport*)@new((uint)sizeof(CDlgShowReport));
        CDialogConstruct(dialog, IDD_SHOW_REPORT, (CWnd*)frame, ClassVtable(CDialogVtable(), ClassRecord(ref s_showReportClass, "CDlgShowReport", 5736, 0, &ShowReportGetBaseClass),
            (VtDoDataExchange, (nint)(delegate*<CDlgShowReport*, CDataExchange*, void>)&ShowReportDoDataExchange),
            (VtGetMessageMap, (nint)(delegate*<CDlgShowReport*, AFX_MSGMAP*>)&ShowReportGetMessageMap),
            (VtOnInitDialog, (nint)(delegate*<CDlgShowReport*, int>)&ShowReportOnInitDialog),
            (VtOnCancel, (nint)(delegate*<CDlgShowReport*, void>)&ShowReportOnCancel)));
        DoModal(dialog);
        delete(dialog, (uint)sizeof(CDlgShowReport));
    }

    // Lists the failed items of the report file in the grid: the folder log, then the path list.
    internal static unsafe int ShowReportOnInitDialog(CDlgShowReport* dialog)
    {
        // The base initialisation runs first, so the controls exist before the grid is filled.
        CDialogOnInitDialog(dialog);
        // Without a report file the grid stays empty. Returning 1 lets Windows set the default
        // focus.
        if (!File.Exists(FailedItemsReportFile))
        {
            return 1;
        }
        // The grid's handle sits 32 bytes into the member at 5264. The HTML export reads it from
        // the same place.
        int grid = *(int*)((nint)dialog + 5264 + 32);
        ST_FOLDER_FAILED_ITEMS_LOG* log = (ST_FOLDER_FAILED_ITEMS_LOG*)@new((uint)sizeof(ST_FOLDER_FAILED_ITEMS_LOG));
        ST_FAILED_ITEMS_PATHS* paths = (ST_FAILED_ITEMS_PATHS*)@new((uint)sizeof(ST_FAILED_ITEMS_PATHS));
        CArchive ar;
        // The records are read in the order they were stored: the folder log first, then the path
        // list.
        ArchiveOpen(&ar, FailedItemsReportFile, CArchive.load);
        try
        {
            FolderFailedItemsLogSerialize(log, &ar);
            FailedItemsPathsSerialize(paths, &ar);
        }
        catch (CArchiveException)
        {
            // A short file is not fatal. Whatever was read before the end stays in the records and
            // is still listed.
            AfxMessageBox("the failed-items report ends too early");
        }
        // The archive is closed on both paths, before the lists are shown.
        ArchiveClose(&ar);
        // Each record starts with its path string, which fills the first column of every row. Its
        // list's head pointer is at 4 + 4.
        ListFailedItems(grid, (CString*)log, *(int*)((nint)log + 4 + 4));
        ListFailedItems(grid, (CString*)paths, *(int*)((nint)paths + 4 + 4));
        return 1;
    }

    /// <summary>
    /// Walks a list whose nodes hold the next node at offset 0 and the detail at offset 8, stopping
    /// at a zero link. Each detail is four strings (0 to 12), two ints (16, 20), two longs (24, 32)
    /// and two ints (40, 44). That makes 48 bytes, the size LoadFailedItems allocates, and eleven
    /// columns counting the source.
    /// </summary>
    private static unsafe void ListFailedItems(int grid, CString* source, int node)
    {
        for (; node != 0; node = *(int*)node)
        {
            nint detail = *(int*)(node + 8);
            ListInsertRow(grid, CString.Get(source), CString.Get((CString*)detail), CString.Get((CString*)(detail + 4)), CString.Get((CString*)(detail + 8)),
                CString.Get((CString*)(detail + 12)), (*(int*)(detail + 16)).ToString(), (*(int*)(detail + 20)).ToString(), (*(long*)(detail + 24)).ToString(),
                (*(long*)(detail + 32)).ToString(), (*(int*)(detail + 40)).ToString(), (*(int*)(detail + 44)).ToString());
        }
    }

    /// <summary>
    /// Only the four strings at 0, 4, 8 and 12 own memory; the numeric fields need no release.
    /// </summary>
    internal static unsafe void FailedItemsLogDetailDestruct(ST_FAILED_ITEMS_LOG_DETAIL* detail)
    {
        for (int offset = 0; offset < 16; offset += 4)
        {
            CString.Release((CString*)((nint)detail + offset));
        }
    }

    /// <summary>
    /// A path detail starts with the same four strings, so it is released the same way.
    /// </summary>
    internal static unsafe void FailedItemsPathDetailDestruct(ST_FAILED_ITEMS_PATH_DETAIL* detail) => FailedItemsLogDetailDestruct((ST_FAILED_ITEMS_LOG_DETAIL*)detail);

    // A folder log or a path list: the folder (or source) path, the count, then each detail.
    private static unsafe void StoreFailedItems(void* record, CArchive* ar, delegate*<void*, CArchive*, void> storeDetail)
    {
        ArchiveStoreString(ar, (CString*)record);
        // The count comes from the list's own field, at 12 within the list, which itself begins 4
        // bytes into the record. It must equal the number of nodes walked below, or loading would
        // read the wrong number of details. An empty list stores 0.
        WriteCount(ar, (uint)*(int*)((nint)record + 4 + 12));
        for (int node = *(int*)((nint)record + 4 + 4); node != 0; node = *(int*)node)
        {
            storeDetail((void*)*(int*)(node + 8), ar);
        }
    }

    // The details already in the list are deleted, then the stored ones are read into new ones.
    private static unsafe void LoadFailedItems(void* record, CArchive* ar, delegate*<void*, CArchive*, void> loadDetail, delegate*<void*, uint, void*> scalarDelete, delegate*<void*, void> removeAll)
    {
        // The path string is replaced first, matching the store order.
        ArchiveLoadString(ar, (CString*)record);
        void* list = (void*)((nint)record + 4);
        // Details are freed through their delete function while the nodes still point at them, and
        // only then does removeAll drop the nodes. Swapping the two steps would lose the pointers.
        for (int node = *(int*)((nint)list + 4); node != 0; node = *(int*)node)
        {
            scalarDelete((void*)*(int*)(node + 8), 1u);
        }
        removeAll(list);
        // A stored count of 0 leaves the list empty.
        for (uint count = ReadCount(ar); count > 0u; count--)
        {
            // 48 bytes, the size of a detail as ListFailedItems reads it.
            void* detail = @new(48u);
            // The detail is added to the tail before it is read. This keeps the file order, and a
            // detail the reader stops in is still owned by the list.
            ListAddTail(list, (int)detail);
            loadDetail(detail, ar);
        }
    }

    /// <summary>
    /// The typed store, delete and remove functions are cast to the void-pointer forms the shared
    /// helpers take. They must keep those parameter layouts.
    /// </summary>
    internal static unsafe void FolderFailedItemsLogStore(ST_FOLDER_FAILED_ITEMS_LOG* log, CArchive* ar) =>
        StoreFailedItems(log, ar, (delegate*<void*, CArchive*, void>)(delegate*<ST_FAILED_ITEMS_LOG_DETAIL*, CArchive*, void>)&FailedItemsLogDetailStore);

    internal static unsafe void FolderFailedItemsLogLoad(ST_FOLDER_FAILED_ITEMS_LOG* log, CArchive* ar) =>
        LoadFailedItems(log, ar, (delegate*<void*, CArchive*, void>)(delegate*<ST_FAILED_ITEMS_LOG_DETAIL*, CArchive*, void>)&FailedItemsLogDetailLoad,
            (delegate*<void*, uint, void*>)(delegate*<ST_FAILED_ITEMS_LOG_DETAIL*, uint, void*>)&FailedItemsLogDetailScalarDelete,
            (delegate*<void*, void>)(delegate*<TFailedItemsLogList*, void>)&FailedItemsLogListRemoveAll);

    internal static unsafe void FailedItemsPathsStore(ST_FAILED_ITEMS_PATHS* paths, CArchive* ar) =>
        StoreFailedItems(paths, ar, (delegate*<void*, CArchive*, void>)(delegate*<ST_FAILED_ITEMS_PATH_DETAIL*, CArchive*, void>)&FailedItemsPathDetailStore);

    internal static unsafe void FailedItemsPathsLoad(ST_FAILED_ITEMS_PATHS* paths, CArchive* ar) =>
        LoadFailedItems(paths, ar, (delegate*<void*, CArchive*, void>)(delegate*<ST_FAILED_ITEMS_PATH_DETAIL*, CArchive*, void>)&FailedItemsPathDetailLoad,
            (delegate*<void*, uint, void*>)(delegate*<ST_FAILED_ITEMS_PATH_DETAIL*, uint, void*>)&FailedItemsPathDetailScalarDelete,
            (delegate*<void*, void>)(delegate*<TFailedItemsPathList*, void>)&FailedItemsPathListRemoveAll);

    // =========================================================================
    // ExportGriedDataInHTMLFile
    // =========================================================================

    internal static unsafe void ShowReportOnExportHtml(CDlgShowReport* dialog)
    {
        CExportGriedDataInHTMLFile* exporter = (CExportGriedDataInHTMLFile*)@new((uint)sizeof(CExportGriedDataInHTMLFile));
        // The exporter's first field is the output file name. The grid handle goes to offset 12,
        // the start of the grid that ExportGridDataToHtml reads.
        CString.Set((CString*)exporter, FailedItemsReportHtmlFile);
        *(int*)((nint)exporter + 12) = *(int*)((nint)dialog + 5264 + 32);
        // Returns the number of rows the grid held when the export began.
        int rows = ExportGridDataToHtml(exporter);
        AfxMessageBox($"{rows} rows exported to {FailedItemsReportHtmlFile}");
        // The name string is released by hand before the memory is freed.
        CString.Release((CString*)exporter);
        delete(exporter, (uint)sizeof(CExportGriedDataInHTMLFile));
    }

    // Writes the page, then each row of the grid through ExportGridDataHandleRow.
    internal static unsafe int ExportGridDataToHtml(CExportGriedDataInHTMLFile* exporter)
    {
        // The grid sits at offset 12. Its list handle is at 0, the writer slot at 4 and the
        // row-item list at 8.
        CDravilixGrid* grid = (CDravilixGrid*)((nint)exporter + 12);
        // Counted before the file is opened, so rows added during the export are not written.
        int rows = ListGetItemCount(*(int*)grid);
        using (StreamWriter html = new StreamWriter(CString.Get((CString*)exporter)))
        {
            // The writer reaches the row handler through a GCHandle kept in the grid's int slot at
            // 4. The handle must stay allocated until every row has been written.
            System.Runtime.InteropServices.GCHandle writer = System.Runtime.InteropServices.GCHandle.Alloc(html);
            *(int*)((nint)grid + 4) = (int)(IntPtr)writer;
            html.WriteLine("<html><body><table>");
            for (int row = 0; row < rows; row++)
            {
                ExportGridDataHandleRow(exporter, row);
            }
            html.WriteLine("</table></body></html>");
            writer.Free();
        }
        return rows;
    }

    // One row: its cells are gathered into the row-item list, written as a table row, then released.
    internal static unsafe void GridHandleRow(CDravilixGrid* grid, int row)
    {
        TRowItemsEnum* items = (TRowItemsEnum*)((nint)grid + 8);
        foreach (string cell in ListGetRow(*(int*)grid, row))
        {
            // Each cell becomes a new node whose string is at node + 8, in the grid's column
            // order.
            CString.Set((CString*)(ListAddTail(items, 0) + 8), cell);
        }
        StreamWriter html = (StreamWriter)System.Runtime.InteropServices.GCHandle.FromIntPtr((IntPtr)(*(int*)((nint)grid + 4))).Target;
        html.Write("<tr>");
        for (int node = *(int*)((nint)items + 4); node != 0; node = *(int*)node)
        {
            // HtmlEncode keeps characters such as < and & in a cell from breaking the table
            // markup.
            html.Write("<td>" + WebUtility.HtmlEncode(CString.Get((CString*)(node + 8))) + "</td>");
        }
        html.WriteLine("</tr>");
        // Clearing the list makes the next row start empty. Without it, every row would repeat the
        // cells of the rows before.
        RowItemsRemoveAll(items);
    }

    // =========================================================================
    // DlgTopLeftBackupJobDeshboard
    // =========================================================================

    private static unsafe CRuntimeClass* DashboardClass() => ClassRecord(ref s_dashboardClass, "CDlgTopLeftBackupJobDeshboard", 8984,
        (nint)(delegate*<CObject*>)&TopLeftBackupJobDashboardCreateObject, &TopLeftBackupJobDashboardGetBaseClass);

    // The dashboard waits for the call from outside (-2); its child dialog comes with the first timer.
    internal static unsafe CDlgTopLeftBackupJobDeshboard* ConstructTopLeftBackupJobDashboard(CDlgTopLeftBackupJobDeshboard* dashboard)
    {
        // The dashboard is built on the view's vtable, with its own class record of 8984 bytes.
        SetVtable(dashboard, ClassVtable(CViewVtable(), DashboardClass(),
            (VtDoDataExchange, (nint)(delegate*<CDlgTopLeftBackupJobDeshboard*, CDataExchange*, void>)&TopLeftBackupJobDashboardDoDataExchange),
            (VtGetMessageMap, (nint)(delegate*<CDlgTopLeftBackupJobDeshboard*, AFX_MSGMAP*>)&TopLeftBackupJobDashboardGetMessageMap)));
        *(int*)((nint)dashboard + 1568) = -2;
        *(byte*)((nint)dashboard + 8976) = 0;
        // The child dialog is embedded at 1576 and takes 7400 bytes, ending at 8976. That next
        // byte records whether the dialog has been created.
        CDialogConstruct((void*)((nint)dashboard + 1576), IDD_BACKUP_JOB_DASHBOARD, (CWnd*)dashboard,
            ClassVtable(CDialogVtable(), ClassRecord(ref s_dashboardDialogClass, "CDlgBackupJobDeshboard", 7400, 0, &DashboardDialogGetBaseClass)));
        return dashboard;
    }

    internal static unsafe AFX_MSGMAP* TopLeftBackupJobDashboardGetThisMessageMap() => s_dashboardMap != null ? s_dashboardMap : s_dashboardMap = MessageMap(CWndGetThisMessageMap(),
        ON_WM_SIZE<CDlgTopLeftBackupJobDeshboard>(&TopLeftBackupJobDashboardOnSize),
        ON_WM_TIMER<CDlgTopLeftBackupJobDeshboard>(&TopLeftBackupJobDashboardOnTimer));

    internal static unsafe void TopLeftBackupJobDashboardOnTimer(CDlgTopLeftBackupJobDeshboard* dashboard, uint nIDEvent)
    {
        int hWnd = *(int*)((nint)dashboard + 32);
        // Only timer 1002 acts, and only until the child dialog exists; later ticks return at
        // once.
        if (nIDEvent != 1002u || *(byte*)((nint)dashboard + 8976) != 0)
        {
            return;
        }
        // The timer is killed before the dialog is made, so this runs at most once per dashboard.
        KillTimer(hWnd, 1002u);
        CreateDialog((void*)((nint)dashboard + 1576), hWnd, true);
        *(byte*)((nint)dashboard + 8976) = 1;
        Wnd window = FindWnd(hWnd);
        // A WM_SIZE carrying the current size (width in the low word, height in the high word)
        // lays out the new child dialog without waiting for a real resize.
        SendMessageW(hWnd, WM_SIZE, 0u, MAKELPARAM(window.Cx, window.Cy));
    }

    internal static unsafe void MainFrameOnViewBackupJobDashboard(CMainFrame* frame)
    {
        // Each command creates a new dashboard through the class record's create function.
        CDlgTopLeftBackupJobDeshboard* dashboard = (CDlgTopLeftBackupJobDeshboard*)DashboardClass()->CreateObject();
        // Placed at x 200, the width of the left tool-box pane, and sized 400 by 300 pixels.
        CreateWindowFor(dashboard, "CDlgTopLeftBackupJobDeshboard", "", ((CWnd*)frame)->m_hWnd, IDC_BACKUP_JOB_DASHBOARD, true, 200, 0, 400, 300);
        // Marked as called from outside only after its window exists.
        TopLeftBackupJobDashboardSetCalledFromOutside(dashboard, true);
    }

    // =========================================================================
    // DlgUpdateLicense and DlgUpdateOnlineLicense
    // =========================================================================

    internal static unsafe AFX_MSGMAP* UpdateLicenseGetThisMessageMap() => s_updateLicenseMap != null ? s_updateLicenseMap : s_updateLicenseMap = MessageMap(CDialogGetThisMessageMap(),
        ON_BN_CLICKED<CDlgUpdateLicense>((uint)IDOK, &UpdateLicenseForwardToBase));

    internal static unsafe CDlgUpdateLicense* ConstructUpdateLicense(CDlgUpdateLicense* dialog, CWnd* pParent)
    {
        // The class size is 9092, and its last three strings end exactly at that size.
        CDialogConstruct(dialog, IDD_UPDATE_LICENSE, pParent, ClassVtable(CDialogVtable(), ClassRecord(ref s_updateLicenseClass, "CDlgUpdateLicense", 9092, 0, &UpdateLicenseGetBaseClass),
            (VtDoDataExchange, (nint)(delegate*<CDlgUpdateLicense*, CDataExchange*, void>)&UpdateLicenseDoDataExchange),
            (VtGetMessageMap, (nint)(delegate*<CDlgUpdateLicense*, AFX_MSGMAP*>)&UpdateLicenseGetMessageMap)));
        return dialog;
    }

    internal static unsafe void MainFrameOnHelpUpdateLicense(CMainFrame* frame)
    {
        CDlgUpdateLicense* dialog = ConstructUpdateLicense((CDlgUpdateLicense*)@new((uint)sizeof(CDlgUpdateLicense)), (CWnd*)frame);
        DoModal(dialog);
        // The three strings at 9080, 9084 and 9088, the last ending at 9092, are released by hand
        // after the modal loop and before the memory is freed.
        for (int offset = 9080; offset <= 9088; offset += 4)
        {
            CString.Release((CString*)((nint)dialog + offset));
        }
        delete(dialog, (uint)sizeof(CDlgUpdateLicense));
    }

    internal static unsafe AFX_MSGMAP* UpdateOnlineLicenseGetThisMessageMap() => s_updateOnlineLicenseMap != null ? s_updateOnlineLicenseMap : s_updateOnlineLicenseMap = MessageMap(CDialogGetThisMessageMap(),
        ON_BN_CLICKED<CDlgUpdateOnlineLicense>((uint)IDOK, &UpdateOnlineLicenseOnActivate),
        ON_MESSAGE<CDlgUpdateOnlineLicense>(OnlineLicenceUpdatedMessage, &UpdateOnlineLicenseOnUpdated));

    internal static unsafe CDlgUpdateOnlineLicense* ConstructUpdateOnlineLicense(CDlgUpdateOnlineLicense* dialog, CWnd* pParent)
    {
        CDialogConstruct(dialog, IDD_UPDATE_ONLINE_LICENSE, pParent, ClassVtable(CDialogVtable(), ClassRecord(ref s_updateOnlineLicenseClass, "CDlgUpdateOnlineLicense", 13128, 0, &GetBCGPDialogClass),
            (VtDoDataExchange, (nint)(delegate*<CDlgUpdateOnlineLicense*, CDataExchange*, void>)&UpdateOnlineLicenseDoDataExchange),
            (VtGetMessageMap, (nint)(delegate*<CDlgUpdateOnlineLicense*, AFX_MSGMAP*>)&UpdateOnlineLicenseGetMessageMap)));
        return dialog;
    }

    internal static unsafe void MainFrameOnHelpUpdateOnlineLicense(CMainFrame* frame)
    {
        CDlgUpdateOnlineLicense* dialog = ConstructUpdateOnlineLicense((CDlgUpdateOnlineLicense*)@new((uint)sizeof(CDlgUpdateOnlineLicense)), (CWnd*)frame);
        DoModal(dialog);
        // The key, e-mail and name strings at 12592, 12596 and 12600 are released, then the answer
        // string at 5268.
        for (int offset = 12592; offset <= 12600; offset += 4)
        {
            CString.Release((CString*)((nint)dialog + offset));
        }
        CString.Release((CString*)((nint)dialog + 5268));
        delete(dialog, (uint)sizeof(CDlgUpdateOnlineLicense));
    }

    // The typed key, e-mail and name go to the update thread.
    internal static unsafe void UpdateOnlineLicenseOnActivate(CDlgUpdateOnlineLicense* dialog)
    {
        // UpdateData with 1 copies the typed values from the controls into the strings the thread
        // reads, so it must run before the thread starts. The state is then set to 0, so no
        // earlier result is left over.
        UpdateData(dialog, 1);
        *(int*)((nint)dialog + 5264) = 0;
        AfxBeginThread(&threedOnlineLicenceUpdate, dialog);
    }

    internal static unsafe int UpdateOnlineLicenseOnUpdated(CDlgUpdateOnlineLicense* dialog, uint wParam, int lParam)
    {
        // The server's answer is shown whatever the outcome. Only state 1 closes the dialog with
        // IDOK; any other state closes it with IDCANCEL.
        AfxMessageBox(CString.Get((CString*)((nint)dialog + 5268)));
        EndDialog(dialog, *(int*)((nint)dialog + 5264) == 1 ? IDOK : IDCANCEL);
        return 0;
    }

    // Each stage asks the licence server while the state is 2 (busy): 1 when it accepts, 3 when it refuses.
    private static unsafe void AskLicenceServer(CDlgUpdateOnlineLicense* dialog, string request)
    {
        *(int*)((nint)dialog + 5264) = 2;
        // Key, e-mail and name are read from their strings afresh on every call.
        string[] fields = { CString.Get((CString*)((nint)dialog + 12592)), CString.Get((CString*)((nint)dialog + 12596)), CString.Get((CString*)((nint)dialog + 12600)) };
        bool accepted = LicenceServer.Ask(request, fields, out string answer);
        // The answer is stored before the final state is written.
        CString.Set((CString*)((nint)dialog + 5268), answer);
        *(int*)((nint)dialog + 5264) = accepted ? 1 : 3;
    }

    /// <summary>
    /// The first stage always asks, whatever the state.
    /// </summary>
    internal static unsafe void UpdateOnlineLicenseFirstStage(CDlgUpdateOnlineLicense* dialog) => AskLicenceServer(dialog, "check the licence key");

    internal static unsafe void UpdateOnlineLicenseSecondStage(CDlgUpdateOnlineLicense* dialog)
    {
        // A later stage runs only if the one before left state 1. After a refusal (3), the
        // remaining stages do nothing and the refusal's answer is kept.
        if (*(int*)((nint)dialog + 5264) == 1)
        {
            AskLicenceServer(dialog, "activate this machine");
        }
    }

    internal static unsafe void UpdateOnlineLicenseThirdStage(CDlgUpdateOnlineLicense* dialog)
    {
        // Runs only after the second stage was accepted.
        if (*(int*)((nint)dialog + 5264) == 1)
        {
            AskLicenceServer(dialog, "send the licence");
        }
    }
}
