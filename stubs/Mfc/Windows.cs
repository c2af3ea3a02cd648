// Stand-in for the Win32 window manager and MFC's CWnd/CDialog/DDX as far as the parts call them.
// Windows are a table of small integer HWNDs: each has its id, parent, owner object, text, check
// state, selection, items, enabled and visible flags and a rectangle. A dialog's controls are made
// when the code first names their id. Messages are queued (PostMessageW) or dispatched at once
// (SendMessageW) through the owner object's message map.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;

[StructLayout(LayoutKind.Explicit, Size = 84)]
public unsafe struct CWnd
{
    [FieldOffset(32)] public int m_hWnd;

    public int EnableWindow(int bEnable) => Mfc.EnableWindow(m_hWnd, bEnable);

    public int ShowWindow(int nCmdShow) => Mfc.ShowWindow(m_hWnd, nCmdShow);
}

// Win32 handles: a pointer to one of these holds the small integer handle.
public struct HWND__ { }
public struct HICON__ { }
public struct HBRUSH__ { }
public struct HMENU__ { }
public struct __POSITION { }

[StructLayout(LayoutKind.Explicit, Size = 8)]
public struct CMenu
{
    [FieldOffset(4)] public int m_hMenu;
}

[StructLayout(LayoutKind.Explicit, Size = 12)]
public struct tagCOPYDATASTRUCT
{
    [FieldOffset(0)] public int dwData;
    [FieldOffset(4)] public uint cbData;
    [FieldOffset(8)] public int lpData;
}

[StructLayout(LayoutKind.Explicit, Size = 28)]
public struct tagWINDOWPOS
{
    [FieldOffset(0)] public int hwnd;
    [FieldOffset(24)] public int flags;
}

// The controls the parts keep as members: the window handle at +32, as in CWnd.
[StructLayout(LayoutKind.Explicit, Size = 2680)]
public unsafe struct CBCGPComboBox
{
    [FieldOffset(32)] public int m_hWnd;

    public HWND__* GetSafeHwnd() => (HWND__*)m_hWnd;
}

[StructLayout(LayoutKind.Explicit, Size = 472)]
public unsafe struct CBCGPEdit
{
    [FieldOffset(32)] public int m_hWnd;

    public HWND__* GetSafeHwnd() => (HWND__*)m_hWnd;
}

[StructLayout(LayoutKind.Explicit, Size = 84)]
public unsafe struct CListCtrl
{
    [FieldOffset(32)] public int m_hWnd;

    public HWND__* GetSafeHwnd() => (HWND__*)m_hWnd;

    public int EnableWindow(int bEnable) => Mfc.EnableWindow(m_hWnd, bEnable);
}

// BCG grid: its rows are the window's items.
[StructLayout(LayoutKind.Explicit, Size = 7320)]
public unsafe struct CBCGPGridCtrl
{
    [FieldOffset(32)] public int m_hWnd;

    /// <summary>
    /// bIncludeHidden is ignored, so every item counts.
    /// </summary>
    public int GetRowCount(int bIncludeHidden) => Mfc.ListGetItemCount(m_hWnd);

    public int EnableWindow(int bEnable) => Mfc.EnableWindow(m_hWnd, bEnable);
}

[StructLayout(LayoutKind.Explicit, Size = 4160)]
public struct CDialog
{
    [FieldOffset(32)] public int m_hWnd;
    [FieldOffset(64)] public uint m_nIDTemplate;
    [FieldOffset(68)] public int m_pParentWnd;
}

[StructLayout(LayoutKind.Explicit, Size = 4160)]
public unsafe struct CBCGPDialog
{
    [FieldOffset(32)] public int m_hWnd;

    public static CRuntimeClass* GetThisClass() => Mfc.CDialogGetThisClass();
}

[StructLayout(LayoutKind.Sequential)]
public unsafe struct CDataExchange
{
    public int m_bSaveAndValidate;
    public int m_pDlgWnd;
}

[StructLayout(LayoutKind.Sequential)]
public struct tagCREATESTRUCTW
{
    public int lpCreateParams, hInstance, hMenu, hwndParent, cy, cx, y, x, style, lpszName, lpszClass, dwExStyle;
}

[StructLayout(LayoutKind.Sequential)]
public struct CPoint
{
    public int x, y;
}

[StructLayout(LayoutKind.Sequential)]
public struct tagMSG
{
    public int hwnd;
    public uint message;
    public uint wParam;
    public int lParam;
}

public unsafe sealed class Wnd
{
    public int Handle, Id, Parent, Owner;
    public void* Object;
    public string Kind, Text = "";
    public bool Enabled = true, Visible = true, Child, Modal, Ended, CloseDisabled;
    public int Check, Selection = -1, Result, X, Y, Cx, Cy;
    public List<string> Items = new List<string>();
}

public static unsafe partial class Mfc
{
    static readonly List<Wnd> s_windows = new List<Wnd> { null };
    static readonly List<int> s_topLevel = new List<int>();
    static readonly object s_windowLock = new object();

    public static Wnd FindWnd(int hWnd)
    {
        lock (s_windowLock)
        {
            return hWnd > 0 && hWnd < s_windows.Count ? s_windows[hWnd] : null;
        }
    }

    public static IEnumerable<Wnd> Children(int hWnd)
    {
        lock (s_windowLock)
        {
            return s_windows.Where(w => w != null && w.Parent == hWnd).ToList();
        }
    }

    public static List<Wnd> TopLevelWindows()
    {
        lock (s_windowLock)
        {
            return s_topLevel.Select(h => s_windows[h]).ToList();
        }
    }

    public static void ResetWindows()
    {
        lock (s_timers)
        {
            foreach (Timer t in s_timers.Values)
            {
                t.Dispose();
            }
            s_timers.Clear();
        }
        lock (s_windowLock)
        {
            s_windows.RemoveRange(1, s_windows.Count - 1);
            s_topLevel.Clear();
        }
    }

    // The window a typed command acts on: the last top-level window opened that is still there.
    public static Wnd ActiveWindow
    {
        get
        {
            lock (s_windowLock)
            {
                return s_topLevel.Count == 0 ? null : s_windows[s_topLevel[s_topLevel.Count - 1]];
            }
        }
    }

    // Creates the window of an object (its m_hWnd at +32), then sends it WM_CREATE.
    public static int CreateWindowFor(void* obj, string kind, string text, int parent, int id, bool child, int x = 0, int y = 0, int cx = 0, int cy = 0)
    {
        Wnd w = new Wnd { Object = obj, Kind = kind, Text = text ?? "", Parent = child ? parent : 0, Owner = child ? 0 : parent, Id = id, Child = child, X = x, Y = y, Cx = cx, Cy = cy };
        lock (s_windowLock)
        {
            w.Handle = s_windows.Count;
            s_windows.Add(w);
            if (!child)
            {
                s_topLevel.Add(w.Handle);
            }
        }
        if (obj != null)
        {
            ((CWnd*)obj)->m_hWnd = w.Handle;
            tagCREATESTRUCTW* cs = (tagCREATESTRUCTW*)malloc((uint)sizeof(tagCREATESTRUCTW));
            cs->hwndParent = parent; cs->x = x; cs->y = y; cs->cx = cx; cs->cy = cy;
            if (SendMessageW(w.Handle, WM_CREATE, 0, (int)cs) == -1)
            {
                DestroyWindow(w.Handle);
                return 0;
            }
        }
        return w.Handle;
    }

    public static string KindOf(void* obj, string fallback)
    {
        CRuntimeClass* c = obj == null ? null : GetRuntimeClass(obj);
        return c == null ? fallback : c->ClassName;
    }

    public static int DestroyWindow(int hWnd)
    {
        Wnd w = FindWnd(hWnd);
        if (w == null)
        {
            return 0;
        }
        // Here children are destroyed, and get WM_DESTROY, before their parent, and windows this
        // one owns are left alone. Win32 sends WM_DESTROY to the parent first and also destroys
        // the windows it owns.
        foreach (Wnd c in Children(hWnd))
        {
            DestroyWindow(c.Handle);
        }
        SendMessageW(hWnd, WM_DESTROY, 0, 0);
        lock (s_windowLock)
        {
            s_windows[hWnd] = null;
            s_topLevel.Remove(hWnd);
        }
        if (w.Object != null && ((CWnd*)w.Object)->m_hWnd == hWnd)
        {
            ((CWnd*)w.Object)->m_hWnd = 0;
        }
        EndUiThreadOf(hWnd);
        return 1;
    }

    // A control of a dialog: made when the code first names its id.
    public static Wnd GetControl(int hDlg, int id, void* obj = null, string kind = "control")
    {
        Wnd c = Children(hDlg).FirstOrDefault(w => w.Id == id);
        if (c == null)
        {
            int h = CreateWindowFor(null, KindOf(obj, kind), "", hDlg, id, true);
            c = FindWnd(h);
        }
        if (obj != null && c.Object != obj)
        {
            c.Object = obj;
            ((CWnd*)obj)->m_hWnd = c.Handle;
        }
        return c;
    }

    /// <summary>
    /// A missing id gives a new control here, where Win32's GetDlgItem returns NULL.
    /// </summary>
    public static int GetDlgItem(int hDlg, int id) => GetControl(hDlg, id).Handle;

    public static int SendMessageW(int hWnd, uint msg, uint wParam, int lParam)
    {
        Wnd w = FindWnd(hWnd);
        if (w == null)
        {
            return 0;
        }
        int result = 0;
        if (ControlMessage(w, msg, wParam, lParam, ref result) || (w.Object != null && DispatchToMap(w.Object, msg, wParam, lParam, out result)))
        {
            return result;
        }
        if (msg == WM_SYSCOMMAND)
        {
            DefSysCommand(hWnd, wParam);
        }
        if (msg == WM_COMMAND && lParam == 0 && w.Object != null)
        {
            // command routing: an unhandled menu command goes on to the owner, then the application
            Wnd next = FindWnd(w.Child ? w.Parent : w.Owner);
            if (next != null)
            {
                return SendMessageW(next.Handle, msg, wParam, lParam);
            }
            DispatchToMap(AfxGetApp(), msg, wParam, lParam, out result);
        }
        return result;
    }

    public static int PostMessageW(int hWnd, uint msg, uint wParam, int lParam)
    {
        // A zero hWnd fails here, where Win32 posts the message to the calling thread's own queue.
        if (FindWnd(hWnd) == null)
        {
            return 0;
        }
        Desktop.Post(new tagMSG { hwnd = hWnd, message = msg, wParam = wParam, lParam = lParam });
        return 1;
    }

    public static int PostMessageW(uint hWnd, uint msg, uint wParam, int lParam) => PostMessageW((int)hWnd, msg, wParam, lParam);

    public static int SendMessageW(HWND__* hWnd, uint msg, uint wParam, int lParam) => SendMessageW((int)hWnd, msg, wParam, lParam);

    public static int SendMessageW(IntPtr hWnd, uint msg, uint wParam, int lParam) => SendMessageW((int)hWnd, msg, wParam, lParam);

    public static int PostMessageW(HWND__* hWnd, uint msg, uint wParam, int lParam) => PostMessageW((int)hWnd, msg, wParam, lParam);

    public const uint BM_GETCHECK = 0xF0, BM_SETCHECK = 0xF1, CB_ADDSTRING = 0x143, CB_GETCURSEL = 0x147, CB_SETCURSEL = 0x14E,
        LVM_GETITEMCOUNT = 0x1004, LVM_DELETEITEM = 0x1008, LVM_GETNEXTITEM = 0x100C, PSM_SETWIZBUTTONS = 0x470;

    // What the common controls (buttons, combo boxes, list views, the property sheet) answer themselves.
    static bool ControlMessage(Wnd w, uint msg, uint wParam, int lParam, ref int result)
    {
        // Any window answers these here, whatever its kind, before its object's message map sees
        // them. In Win32 only a control of the matching class handles each one.
        switch (msg)
        {
            case BM_GETCHECK: result = w.Check; return true;
            case BM_SETCHECK: w.Check = (int)wParam; return true;
            case CB_ADDSTRING: w.Items.Add(new string((char*)lParam)); result = w.Items.Count - 1; return true;
            case CB_GETCURSEL: result = w.Selection; return true;
            case CB_SETCURSEL: w.Selection = wParam < (uint)w.Items.Count ? (int)wParam : -1; result = w.Selection; return true;
            case LVM_GETITEMCOUNT: result = w.Items.Count; return true;
            case LVM_DELETEITEM:
                result = wParam < (uint)w.Items.Count ? 1 : 0;
                if (result == 1)
                {
                    w.Items.RemoveAt((int)wParam);
                    // Every selection is cleared here, where a list view keeps the other items'
                    // selection.
                    w.Selection = -1;
                }
                return true;
            case LVM_GETNEXTITEM:
                // the next item after wParam (-1: from the start); with LVNI_SELECTED (2) the selected one
                int next = (int)wParam + 1;
                // Of the flags only LVNI_SELECTED is looked at, and at most one item can be
                // selected.
                result = (lParam & 2) == 0 ? (next < w.Items.Count ? next : -1) : (w.Selection >= next ? w.Selection : -1);
                return true;
            case PSM_SETWIZBUTTONS:
                // PSWIZB_BACK 1, PSWIZB_NEXT 2, PSWIZB_FINISH 4
                foreach (Wnd c in Children(w.Handle).Where(c => c.Id >= ID_WIZBACK && c.Id <= ID_WIZFINISH))
                {
                    c.Enabled = (lParam & (1 << (c.Id - ID_WIZBACK))) != 0;
                }
                return true;
        }
        return false;
    }

    // DefWindowProc for WM_SYSCOMMAND: SC_CLOSE closes the window unless its system menu disables Close.
    public static void DefSysCommand(int hWnd, uint nID)
    {
        Wnd w = FindWnd(hWnd);
        if ((nID & 0xFFF0) == SC_CLOSE && w != null && !w.CloseDisabled)
        {
            SendMessageW(hWnd, WM_CLOSE, 0, 0);
        }
    }

    // CWnd::Default: DefWindowProc of the current message; for the messages the parts pass on it does nothing here.
    public static int Default(void* wnd) => 0;

    public static HWND__* GetParent(HWND__* hWnd)
    {
        Wnd w = FindWnd((int)hWnd);
        return w == null ? null : (HWND__*)(w.Child ? w.Parent : w.Owner);
    }

    // CWnd::FromHandle: the window's object; a window the code made no object for gets a plain CWnd.
    public static CWnd* FromHandle(int hWnd)
    {
        Wnd w = FindWnd(hWnd);
        if (w == null)
        {
            return null;
        }
        if (w.Object == null)
        {
            // The plain CWnd stays the window's object for good. MFC's FromHandle makes a
            // temporary one that is freed at idle time.
            w.Object = malloc((uint)sizeof(CWnd));
            ((CWnd*)w.Object)->m_hWnd = hWnd;
        }
        return (CWnd*)w.Object;
    }

    public static CWnd* GetDlgItem(CWnd* wnd, int nID) => FromHandle(GetControl(wnd->m_hWnd, nID).Handle);

    // The system menu's handle is its window's handle.
    public static HMENU__* GetSystemMenu(HWND__* hWnd, int bRevert) => (HMENU__*)hWnd;

    public static CMenu* FromHandle(HMENU__* hMenu)
    {
        CMenu* menu = (CMenu*)malloc((uint)sizeof(CMenu));
        menu->m_hMenu = (int)hMenu;
        return menu;
    }

    // MF_GRAYED 1, MF_DISABLED 2: only the system menu's Close is kept.
    public static int EnableMenuItem(HMENU__* hMenu, uint uIDEnableItem, uint uEnable)
    {
        Wnd w = FindWnd((int)hMenu);
        // Any item other than SC_CLOSE gives -1 here, as for an item that does not exist, and
        // MF_BYPOSITION is not honoured.
        if (w == null || uIDEnableItem != SC_CLOSE)
        {
            return -1;
        }
        int previous = w.CloseDisabled ? 2 : 0;
        w.CloseDisabled = (uEnable & 3u) != 0;
        return previous;
    }

    // ShowWindow: showing asks the window first (WM_WINDOWPOSCHANGING with SWP_SHOWWINDOW), which may keep it hidden.
    public static int ShowWindow(int hWnd, int nCmdShow)
    {
        Wnd w = FindWnd(hWnd);
        if (w == null)
        {
            return 0;
        }
        bool was = w.Visible;
        // Hiding sends no message here. Win32 sends WM_SHOWWINDOW and the window-position messages
        // for hiding as well as showing.
        if (nCmdShow == 0)
        {
            w.Visible = false;
            return was ? 1 : 0;
        }
        tagWINDOWPOS* pos = (tagWINDOWPOS*)malloc((uint)sizeof(tagWINDOWPOS));
        pos->hwnd = hWnd;
        pos->flags = 0x40;
        SendMessageW(hWnd, WM_WINDOWPOSCHANGING, 0, (int)pos);
        w.Visible = (pos->flags & 0x40) != 0;
        free(pos);
        return was ? 1 : 0;
    }

    public static int EnableWindow(int hWnd, int bEnable)
    {
        Wnd w = FindWnd(hWnd);
        bool was = w != null && !w.Enabled;
        if (w != null)
        {
            // No WM_ENABLE is sent here, unlike Win32 when the state changes.
            w.Enabled = bEnable != 0;
        }
        return was ? 1 : 0;
    }

    public static int PeekMessageW(tagMSG* lpMsg, int hWnd, uint wMsgFilterMin, uint wMsgFilterMax, uint wRemoveMsg)
    {
        // hWnd, the filter range and wRemoveMsg are not passed on, so nothing here filters by
        // window or message.
        bool got = Desktop.PeekMessage(out tagMSG msg);
        *lpMsg = msg;
        return got ? 1 : 0;
    }

    public static int DispatchMessageW(tagMSG* lpMsg)
    {
        Desktop.DispatchMessage(*lpMsg);
        return 0;
    }

    public static int MAKELPARAM(int lo, int hi) => (lo & 0xFFFF) | (hi << 16);

    public static int EnableWindow(CWnd* wnd, int bEnable) => EnableWindow(wnd->m_hWnd, bEnable);

    // CWnd::MoveWindow: sets the rectangle and sends WM_SIZE with the new client size.
    public static void MoveWindow(CWnd* wnd, int x, int y, int nWidth, int nHeight, int bRepaint)
    {
        Wnd w = FindWnd(wnd->m_hWnd);
        if (w != null)
        {
            // Only WM_SIZE is sent, with the outer size as the client size. Win32 also sends
            // WM_MOVE and the window-position messages, and subtracts the borders.
            w.X = x; w.Y = y; w.Cx = nWidth; w.Cy = nHeight;
            SendMessageW(w.Handle, WM_SIZE, 0, MAKELPARAM(nWidth, nHeight));
        }
    }

    // Timers post WM_TIMER to their window, one waiting at a time, until KillTimer.
    static readonly Dictionary<(int, uint), Timer> s_timers = new Dictionary<(int, uint), Timer>();

    public static uint SetTimer(int hWnd, uint nIDEvent, uint uElapse, int lpTimerFunc)
    {
        lock (s_timers)
        {
            KillTimer(hWnd, nIDEvent);
            // lpTimerFunc is ignored, so WM_TIMER is posted even where Win32 would call that
            // function. A zero hWnd also keeps nIDEvent here instead of getting a new id.
            s_timers[(hWnd, nIDEvent)] = new Timer(_ => Desktop.PostTimer(hWnd, nIDEvent), null, uElapse, uElapse);
        }
        return nIDEvent;
    }

    public static int KillTimer(int hWnd, uint nIDEvent)
    {
        lock (s_timers)
        {
            if (!s_timers.TryGetValue((hWnd, nIDEvent), out Timer t))
            {
                return 0;
            }
            t.Dispose();
            s_timers.Remove((hWnd, nIDEvent));
            return 1;
        }
    }

    public static bool HasTimer(int hWnd, uint nIDEvent)
    {
        lock (s_timers)
        {
            return s_timers.ContainsKey((hWnd, nIDEvent));
        }
    }

    // ---- dialogs ----

    public static void CDialogConstruct(void* dlg, uint nIDTemplate, CWnd* pParentWnd, nint* vtable)
    {
        SetVtable(dlg, vtable);
        ((CDialog*)dlg)->m_nIDTemplate = nIDTemplate;
        ((CDialog*)dlg)->m_pParentWnd = (int)pParentWnd;
    }

    public static int UpdateData(void* dlg, int bSaveAndValidate)
    {
        CDataExchange dx = new CDataExchange { m_bSaveAndValidate = bSaveAndValidate, m_pDlgWnd = (int)dlg };
        nint fn = Virtual(dlg, VtDoDataExchange);
        if (fn != 0)
        {
            ((delegate*<void*, CDataExchange*, void>)fn)(dlg, &dx);
        }
        // Always 1 here. MFC's UpdateData returns FALSE when a DDX or DDV routine fails
        // validation.
        return 1;
    }

    static int CreateDialogWindow(void* dlg, int hParent, bool child)
    {
        CDialog* d = (CDialog*)dlg;
        if (hParent == 0 && d->m_pParentWnd != 0)
        {
            hParent = ((CWnd*)d->m_pParentWnd)->m_hWnd;
        }
        int h = CreateWindowFor(dlg, KindOf(dlg, "dialog"), "", hParent, (int)d->m_nIDTemplate, child);
        nint init = Virtual(dlg, VtOnInitDialog);
        if (init != 0)
        {
            ((delegate*<void*, int>)init)(dlg);
        }
        // Always shown here. CDialog::Create in MFC shows a dialog only when its template has
        // WS_VISIBLE.
        ShowWindow(h, 5);
        return h;
    }

    // CDialog::Create: a modeless dialog; a child one when the parent hosts it as a pane.
    public static int CreateDialog(void* dlg, int hParent, bool child = false) => CreateDialogWindow(dlg, hParent, child) != 0 ? 1 : 0;

    // CDialog::DoModal: runs a nested message loop until EndDialog.
    public static int DoModal(void* dlg)
    {
        int h = CreateDialogWindow(dlg, 0, false);
        Wnd w = FindWnd(h);
        w.Modal = true;
        Desktop.RunLoop(() => w.Ended);
        DestroyWindow(h);
        return w.Result;
    }

    public static void EndDialog(void* dlg, int nResult)
    {
        Wnd w = FindWnd(((CWnd*)dlg)->m_hWnd);
        if (w == null)
        {
            return;
        }
        w.Result = nResult;
        w.Ended = true;
        if (!w.Modal)
        {
            DestroyWindow(w.Handle);
        }
    }

    // the CDialog virtuals a class inherits when it does not override them
    public static int CDialogOnInitDialog(void* dlg) => UpdateData(dlg, 0);

    public static void CDialogOnOK(void* dlg)
    {
        UpdateData(dlg, 1);
        EndDialog(dlg, IDOK);
    }

    public static void CDialogOnCancel(void* dlg) => EndDialog(dlg, IDCANCEL);

    static void CDialogOnOKCommand(CWnd* dlg) => ((delegate*<void*, void>)Virtual(dlg, VtOnOK))(dlg);

    static void CDialogOnCancelCommand(CWnd* dlg) => ((delegate*<void*, void>)Virtual(dlg, VtOnCancel))(dlg);

    static CRuntimeClass* s_dialogClass;
    static nint* s_dialogVtable;
    static AFX_MSGMAP* s_dialogMap;

    public static CRuntimeClass* CDialogGetThisClass() => s_dialogClass != null ? s_dialogClass : s_dialogClass = RuntimeClass("CBCGPDialog", 4160, 0, 0);

    static CRuntimeClass* CDialogGetRuntimeClass(void* dlg) => CDialogGetThisClass();

    static AFX_MSGMAP* CDialogGetMessageMap(void* dlg) => CDialogGetThisMessageMap();

    public static AFX_MSGMAP* CDialogGetThisMessageMap() => s_dialogMap != null ? s_dialogMap : s_dialogMap = MessageMap(null,
        ON_COMMAND<CWnd>(IDOK, &CDialogOnOKCommand), ON_COMMAND<CWnd>(IDCANCEL, &CDialogOnCancelCommand), ON_WM_CLOSE<CWnd>(&CDialogOnCancelCommand));

    // The dialog vtable every dialog class starts from.
    public static nint* CDialogVtable() => s_dialogVtable != null ? s_dialogVtable : s_dialogVtable = Vtable(null,
        (VtGetRuntimeClass, (nint)(delegate*<void*, CRuntimeClass*>)&CDialogGetRuntimeClass),
        (VtGetMessageMap, (nint)(delegate*<void*, AFX_MSGMAP*>)&CDialogGetMessageMap),
        (VtOnInitDialog, (nint)(delegate*<void*, int>)&CDialogOnInitDialog),
        (VtOnOK, (nint)(delegate*<void*, void>)&CDialogOnOK),
        (VtOnCancel, (nint)(delegate*<void*, void>)&CDialogOnCancel));

    // ---- DDX ----

    static int DialogWindow(CDataExchange* pDX) => ((CWnd*)pDX->m_pDlgWnd)->m_hWnd;

    public static void DDX_Control<T>(CDataExchange* pDX, int nIDC, T* rControl) where T : unmanaged
    {
        if (((CWnd*)rControl)->m_hWnd == 0)
        {
            GetControl(DialogWindow(pDX), nIDC, rControl);
        }
    }

    public static void DDX_Check(CDataExchange* pDX, int nIDC, int* value)
    {
        Wnd c = GetControl(DialogWindow(pDX), nIDC, null, "button");
        if (pDX->m_bSaveAndValidate != 0)
        {
            *value = c.Check;
        }
        else
        {
            c.Check = *value;
        }
    }

    // A radio group: the buttons nIDC, nIDC + 1, ...; the value is the index of the checked one.
    public static void DDX_Radio(CDataExchange* pDX, int nIDC, int* value)
    {
        int hDlg = DialogWindow(pDX);
        // Here the group is the ids nIDC to nIDC + 7. MFC walks the dialog's controls from nIDC up
        // to the next one with WS_GROUP.
        List<Wnd> group = Children(hDlg).Where(w => w.Id >= nIDC && w.Id < nIDC + 8).OrderBy(w => w.Id).ToList();
        if (group.Count == 0)
        {
            group.Add(GetControl(hDlg, nIDC, null, "button"));
        }
        if (pDX->m_bSaveAndValidate != 0)
        {
            Wnd on = group.FirstOrDefault(w => w.Check == 1);
            *value = on == null ? -1 : on.Id - nIDC;
            return;
        }
        GetControl(hDlg, nIDC + Math.Max(*value, 0), null, "button");
        foreach (Wnd w in Children(hDlg).Where(w => w.Id >= nIDC && w.Id < nIDC + 8))
        {
            w.Check = w.Id - nIDC == *value ? 1 : 0;
            w.Kind = "radio " + nIDC;
        }
    }

    public static void DDX_Text(CDataExchange* pDX, int nIDC, int* value)
    {
        Wnd c = GetControl(DialogWindow(pDX), nIDC, null, "edit");
        if (pDX->m_bSaveAndValidate != 0)
        {
            // Text that is not a number gives 0 silently here. MFC's DDX_Text shows a message and
            // fails validation.
            int.TryParse(c.Text, out *value);
        }
        else
        {
            c.Text = (*value).ToString();
        }
    }

    // A date-time picker shows its date as YYYY-MM-DD.
    public static void DDX_DateTimeCtrl(CDataExchange* pDX, int nIDC, ATL.COleDateTime* value)
    {
        Wnd c = GetControl(DialogWindow(pDX), nIDC, null, "CDateTimeCtrl");
        if (pDX->m_bSaveAndValidate != 0)
        {
            value->m_status = DateTime.TryParseExact(c.Text, "yyyy-MM-dd", null, System.Globalization.DateTimeStyles.None, out DateTime date) ? 0 : 1;
            value->m_dt = value->m_status == 0 ? date.ToOADate() : 0;
        }
        else
        {
            c.Text = value->m_status == 0 ? DateTime.FromOADate(value->m_dt).ToString("yyyy-MM-dd") : "";
        }
    }

    public static void DDX_Text(CDataExchange* pDX, int nIDC, CString* value)
    {
        Wnd c = GetControl(DialogWindow(pDX), nIDC, null, "edit");
        if (pDX->m_bSaveAndValidate != 0)
        {
            CString.Set(value, c.Text);
        }
        else
        {
            c.Text = CString.Get(value);
        }
    }

    // ---- list control (CListCtrl): rows are kept as the window's items, cells split by tabs ----

    public static int ListInsertRow(int hList, params string[] cells)
    {
        Wnd w = FindWnd(hList);
        w.Items.Add(string.Join("\t", cells));
        return w.Items.Count - 1;
    }

    public static int ListGetItemCount(int hList) => FindWnd(hList)?.Items.Count ?? 0;

    public static string[] ListGetRow(int hList, int nItem) => FindWnd(hList).Items[nItem].Split('\t');

    /// <summary>
    /// Prints the text and returns nothing, where MFC shows a modal box and returns the button
    /// chosen.
    /// </summary>
    public static void AfxMessageBox(string text) => Desktop.Print("message box: " + text);
}

public struct CBCGPGridItem
{
}

// A grid row: its grid window, its index among the window's items, its check box.
public struct CBCGPGridRow
{
    public int m_hGrid, m_nIndex, m_nCheck;
}

public struct CBCGPGridRange
{
}

[StructLayout(LayoutKind.Explicit, Size = 16)]
public struct tagVARIANT
{
    [FieldOffset(0)] public ushort vt;
}

[StructLayout(LayoutKind.Explicit, Size = 16)]
public struct COleVariant
{
}

[StructLayout(LayoutKind.Explicit, Size = 16)]
public struct _variant_t
{
}

public struct CException
{
}

public struct CDumpContext
{
}

[StructLayout(LayoutKind.Explicit, Size = 16064)]
public struct CBCGPTabWnd
{
    [FieldOffset(32)] public int m_hWnd;
}

// CDWordArray: m_pData +4, m_nSize +8, m_nMaxSize +12
[StructLayout(LayoutKind.Explicit, Size = 20)]
public unsafe struct CDWordArray
{
    [FieldOffset(4)] public int m_pData;
    [FieldOffset(8)] public int m_nSize;
    [FieldOffset(12)] public int m_nMaxSize;

    public void SetAtGrow(int nIndex, uint newElement)
    {
        // Nothing here writes the elements between the old size and nIndex. MFC's SetAtGrow grows
        // through SetSize, which zeroes them.
        if (nIndex >= m_nMaxSize)
        {
            int max = Math.Max(nIndex + 1, m_nMaxSize * 2);
            uint* data = (uint*)Mfc.malloc((uint)max * 4u);
            for (int i = 0; i < m_nSize; i++)
            {
                data[i] = ((uint*)m_pData)[i];
            }
            Mfc.free((void*)m_pData);
            m_pData = (int)data;
            m_nMaxSize = max;
        }
        ((uint*)m_pData)[nIndex] = newElement;
        m_nSize = Math.Max(m_nSize, nIndex + 1);
    }
}

public static unsafe partial class Mfc
{
    static readonly Dictionary<(int, int), IntPtr> s_rows = new Dictionary<(int, int), IntPtr>();

    // CBCGPGridCtrl::GetRow: one row object for each row of the grid window.
    public static CBCGPGridRow* GetRow(CBCGPGridCtrl* grid, int nIndex)
    {
        if (nIndex < 0 || nIndex >= ListGetItemCount(grid->m_hWnd))
        {
            return null;
        }
        lock (s_rows)
        {
            if (!s_rows.TryGetValue((grid->m_hWnd, nIndex), out IntPtr row))
            {
                CBCGPGridRow* r = (CBCGPGridRow*)malloc((uint)sizeof(CBCGPGridRow));
                r->m_hGrid = grid->m_hWnd;
                r->m_nIndex = nIndex;
                s_rows[(grid->m_hWnd, nIndex)] = row = (IntPtr)r;
            }
            return (CBCGPGridRow*)row;
        }
    }

    // CBCGPGridCtrl::CompareRows: the rows' texts in order.
    public static int CompareRows(CBCGPGridCtrl* grid, CBCGPGridRow* pRow1, CBCGPGridRow* pRow2, int iColumn) =>
        Math.Sign(string.CompareOrdinal(FindWnd(pRow1->m_hGrid).Items[pRow1->m_nIndex], FindWnd(pRow2->m_hGrid).Items[pRow2->m_nIndex]));
}
