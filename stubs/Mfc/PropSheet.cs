// Stand-in for MFC's and BCGControlBar's property sheet in wizard mode (CPropertySheet,
// CBCGPPropertySheet, CPropertyPage, CBCGPPropertyPage): the sheet window with its Back, Next,
// Finish, Cancel and Help buttons, the pages made when first shown, and page changes through the
// pages' OnKillActive and OnSetActive.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, Size = 1304)]
public struct CPropertyPage
{
    [FieldOffset(32)] public int m_hWnd;
}

[StructLayout(LayoutKind.Explicit, Size = 1304)]
public unsafe struct CBCGPPropertyPage
{
    [FieldOffset(32)] public int m_hWnd;

    public static CRuntimeClass* GetThisClass() => Mfc.CBCGPPropertyPageGetThisClass();
}

[StructLayout(LayoutKind.Explicit, Size = 34408)]
public struct CPropertySheet
{
    [FieldOffset(32)] public int m_hWnd;
}

[StructLayout(LayoutKind.Explicit, Size = 34408)]
public struct CBCGPPropertySheet
{
    [FieldOffset(32)] public int m_hWnd;
}

public struct CBCGPPropSheetBtn
{
}

public static unsafe partial class Mfc
{
    public const int ID_WIZBACK = 12323, ID_WIZNEXT = 12324, ID_WIZFINISH = 12325, IDHELP = 9;

    sealed class Sheet
    {
        public string Caption;
        public readonly List<int> Pages = new List<int>();
        public int Active = -1;
    }

    static readonly Dictionary<int, Sheet> s_sheets = new Dictionary<int, Sheet>();
    static CRuntimeClass* s_pageClass, s_sheetClass;
    static nint* s_pageVtable, s_sheetVtable;
    static AFX_MSGMAP* s_pageMap, s_sheetMap;

    public static CRuntimeClass* CBCGPPropertyPageGetThisClass() => BaseClass(ref s_pageClass, "CBCGPPropertyPage", 1304);

    public static CRuntimeClass* CBCGPPropertySheetGetThisClass() => BaseClass(ref s_sheetClass, "CBCGPPropertySheet", 34408);

    // ---- pages ----

    public static int CPropertyPageOnSetActive(void* page) => 1;

    /// <summary>
    /// Never refuses here, since UpdateData in this stub always returns 1. MFC's OnKillActive
    /// returns 0 when UpdateData(TRUE) fails validation, which keeps the page.
    /// </summary>
    public static int CPropertyPageOnKillActive(void* page) => UpdateData(page, 1);

    public static AFX_MSGMAP* CBCGPPropertyPageGetThisMessageMap() => s_pageMap != null ? s_pageMap : s_pageMap = MessageMap(CWndGetThisMessageMap());

    static AFX_MSGMAP* PageMessageMap(void* page) => CBCGPPropertyPageGetThisMessageMap();

    public static nint* CBCGPPropertyPageVtable() => s_pageVtable != null ? s_pageVtable : s_pageVtable = ClassVtable(CDialogVtable(), CBCGPPropertyPageGetThisClass(),
        (VtGetMessageMap, (nint)(delegate*<void*, AFX_MSGMAP*>)&PageMessageMap),
        (VtOnSetActive, (nint)(delegate*<void*, int>)&CPropertyPageOnSetActive),
        (VtOnKillActive, (nint)(delegate*<void*, int>)&CPropertyPageOnKillActive));

    public static void CPropertyPageConstruct(void* page, uint nIDTemplate, nint* vtable) => CDialogConstruct(page, nIDTemplate, null, vtable);

    // ---- the sheet ----

    public static void CPropertySheetConstruct(void* sheet, string caption, nint* vtable)
    {
        SetVtable(sheet, vtable);
        s_sheets[(int)sheet] = new Sheet { Caption = caption };
    }

    public static void AddPage(void* sheet, void* page) => s_sheets[(int)sheet].Pages.Add((int)page);

    public static int CPropertySheetOnInitDialog(void* sheet) => 1;

    public static AFX_MSGMAP* CBCGPPropertySheetGetThisMessageMap() => s_sheetMap != null ? s_sheetMap : s_sheetMap = MessageMap(CWndGetThisMessageMap(),
        ON_COMMAND<CPropertySheet>(ID_WIZBACK, &OnWizardBack),
        ON_COMMAND<CPropertySheet>(ID_WIZNEXT, &OnWizardNext),
        ON_COMMAND<CPropertySheet>(ID_WIZFINISH, &OnWizardFinish),
        ON_COMMAND<CPropertySheet>((uint)IDOK, &OnDefaultButton),
        ON_COMMAND<CPropertySheet>((uint)IDCANCEL, &CPropertySheetOnClose),
        ON_WM_CLOSE<CPropertySheet>(&CPropertySheetOnClose));

    static AFX_MSGMAP* SheetMessageMap(void* sheet) => CBCGPPropertySheetGetThisMessageMap();

    public static nint* CBCGPPropertySheetVtable() => s_sheetVtable != null ? s_sheetVtable : s_sheetVtable = ClassVtable(null, CBCGPPropertySheetGetThisClass(),
        (VtGetMessageMap, (nint)(delegate*<void*, AFX_MSGMAP*>)&SheetMessageMap),
        (VtOnInitDialog, (nint)(delegate*<void*, int>)&CPropertySheetOnInitDialog));

    // DoModal of a wizard: the sheet, its buttons (Finish disabled), the first page; ends with ID_WIZFINISH or IDCANCEL.
    public static int PropertySheetDoModal(void* sheet)
    {
        Sheet s = s_sheets[(int)sheet];
        int h = CreateWindowFor(sheet, KindOf(sheet, "CPropertySheet"), s.Caption, 0, 0, false);
        foreach ((int id, string text) in new[] { (ID_WIZBACK, "< Back"), (ID_WIZNEXT, "Next >"), (ID_WIZFINISH, "Finish"), (IDCANCEL, "Cancel"), (IDHELP, "Help") })
        {
            GetControl(h, id, null, "button").Text = text;
        }
        SendMessageW(h, PSM_SETWIZBUTTONS, 0, 3);
        ((delegate*<void*, int>)Virtual(sheet, VtOnInitDialog))(sheet);
        SetActivePage(sheet, 0);
        Wnd w = FindWnd(h);
        w.Modal = true;
        Desktop.RunLoop(() => w.Ended);
        DestroyWindow(h);
        s_sheets.Remove((int)sheet);
        return w.Result;
    }

    public static void* GetActivePage(void* sheet)
    {
        Sheet s = s_sheets[(int)sheet];
        return s.Active < 0 ? null : (void*)s.Pages[s.Active];
    }

    // The page shown now is left (OnKillActive may refuse), the new one is made if new and set active.
    public static bool SetActivePage(void* sheet, int index)
    {
        Sheet s = s_sheets[(int)sheet];
        if (index < 0 || index >= s.Pages.Count)
        {
            return false;
        }
        void* old = GetActivePage(sheet);
        if (old != null && ((delegate*<void*, int>)Virtual(old, VtOnKillActive))(old) == 0)
        {
            return false;
        }
        if (old != null)
        {
            ShowWindow(((CWnd*)old)->m_hWnd, 0);
        }
        void* page = (void*)s.Pages[index];
        s.Active = index;
        if (((CWnd*)page)->m_hWnd == 0)
        {
            CreateDialog(page, ((CWnd*)sheet)->m_hWnd, true);
        }
        ShowWindow(((CWnd*)page)->m_hWnd, 5);
        ((delegate*<void*, int>)Virtual(page, VtOnSetActive))(page);
        return true;
    }

    /// <summary>
    /// Moves to the page before by index without calling the page's OnWizardBack. In MFC that
    /// virtual can return -1 to stay or a dialog id to jump to.
    /// </summary>
    static void OnWizardBack(CPropertySheet* sheet) => SetActivePage(sheet, s_sheets[(int)sheet].Active - 1);

    /// <summary>
    /// Calls no OnWizardNext either, which in MFC can keep the page or pick another.
    /// </summary>
    static void OnWizardNext(CPropertySheet* sheet) => SetActivePage(sheet, s_sheets[(int)sheet].Active + 1);

    // Finish: the page is left, then its OnWizardFinish (where a page has one) may still refuse.
    static void OnWizardFinish(CPropertySheet* sheet)
    {
        void* page = GetActivePage(sheet);
        nint finish = page == null ? 0 : Virtual(page, VtOnWizardFinish);
        if (page == null || (((delegate*<void*, int>)Virtual(page, VtOnKillActive))(page) != 0 && (finish == 0 || ((delegate*<void*, int>)finish)(page) != 0)))
        {
            EndSheet(sheet, ID_WIZFINISH);
        }
    }

    // Enter presses the wizard's default button: Next, or Finish on the last page.
    static void OnDefaultButton(CPropertySheet* sheet)
    {
        Wnd next = Children(sheet->m_hWnd).FirstOrDefault(c => c.Id == ID_WIZNEXT);
        Wnd finish = Children(sheet->m_hWnd).FirstOrDefault(c => c.Id == ID_WIZFINISH);
        if (next != null && next.Enabled)
        {
            OnWizardNext(sheet);
        }
        else if (finish != null && finish.Enabled)
        {
            OnWizardFinish(sheet);
        }
    }

    /// <summary>
    /// Ends with IDCANCEL without calling any page's OnQueryCancel, which in MFC can keep the sheet
    /// open.
    /// </summary>
    public static void CPropertySheetOnClose(CPropertySheet* sheet) => EndSheet(sheet, IDCANCEL);

    static void EndSheet(CPropertySheet* sheet, int result)
    {
        Wnd w = FindWnd(sheet->m_hWnd);
        w.Result = result;
        w.Ended = true;
    }
}
