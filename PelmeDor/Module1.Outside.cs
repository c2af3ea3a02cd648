// The forms of MFC, BCGControlBar, ATL and C++/CLI runtime members (stubs/Mfc) that this part needs beyond the
// stand-in's, including the by-reference forms Module1.JobPages.cs calls them in, and the runtime's module state.
using System;
using System.Runtime.InteropServices;

internal static unsafe partial class Module1
{
    // a control or dialog that Module1.JobPages.cs hands over by reference
    private static T* Address<T>(in T value) where T : unmanaged
    {
        // Because value arrives by reference, p is the address of the caller's own variable and
        // not of a copy. A call that writes through it therefore changes the caller's field.
        fixed (T* p = &value)
        {
            return p;
        }
    }

    /// <summary>
    /// T must begin with the CWnd layout, since its start is read as a CWnd and its m_hWnd is taken
    /// as the window handle.
    /// </summary>
    private static int HandleOf<T>(in T window) where T : unmanaged => ((CWnd*)Address(in window))->m_hWnd;

    // names the part's own `delete` would otherwise hide
    internal static void delete(void* p) => Mfc.delete(p);
    internal static void delete(void* p, uint size) => Mfc.delete(p, size);
    /// <summary>
    /// d comes by reference, so the address freed is that of the caller's record itself.
    /// </summary>
    internal static void delete(in ST_FILTER_DATE_RANGE d, uint size) => Mfc.delete(Address(in d), size);

    // DDX in both forms
    internal static void DDX_Control(CDataExchange* pDX, int nIDC, CWnd* control) => Mfc.DDX_Control(pDX, nIDC, control);
    /// <summary>
    /// Both the exchange and the control go by address, so DDX attaches the window to the caller's
    /// control field.
    /// </summary>
    internal static void DDX_Control<T>(in CDataExchange pDX, int nIDC, in T control) where T : unmanaged => Mfc.DDX_Control(Address(in pDX), nIDC, Address(in control));
    internal static void DDX_Text(CDataExchange* pDX, int nIDC, CString* value) => Mfc.DDX_Text(pDX, nIDC, value);
    internal static void DDX_Text(CDataExchange* pDX, int nIDC, int* value) => Mfc.DDX_Text(pDX, nIDC, value);
    /// <summary>
    /// The ref forms hand over the caller's field. When the exchange saves, the control's value
    /// lands in that field; when it loads, that field fills the control.
    /// </summary>
    internal static void DDX_Text(in CDataExchange pDX, int nIDC, ref int value) => Mfc.DDX_Text(Address(in pDX), nIDC, Address(in value));
    internal static void DDX_Text(in CDataExchange pDX, int nIDC, ref CString value) => Mfc.DDX_Text(Address(in pDX), nIDC, Address(in value));
    internal static void DDX_Check(in CDataExchange pDX, int nIDC, ref int value) => Mfc.DDX_Check(Address(in pDX), nIDC, Address(in value));
    internal static void DDX_Radio(in CDataExchange pDX, int nIDC, ref int value) => Mfc.DDX_Radio(Address(in pDX), nIDC, Address(in value));
    internal static void DDX_DateTimeCtrl(in CDataExchange pDX, int nIDC, ref ATL.COleDateTime value) => Mfc.DDX_DateTimeCtrl(Address(in pDX), nIDC, Address(in value));
    internal static void DDX_DateTimeCtrl(CDataExchange* pDX, int nIDC, ATL.COleDateTime* value) => Mfc.DDX_DateTimeCtrl(pDX, nIDC, value);

    // CArchive operator<< and operator>> for a double, CArchive::Write and Read in both forms, CString, CDWordArray
    internal static void StoreDouble(CArchive* ar, double value) => StoreLong(ar, *(long*)&value);
    /// <summary>
    /// Like StoreDouble, this moves the double's 8 bytes as a long, bit for bit, with no
    /// conversion: 1.0 travels as 0x3FF0000000000000, not as 1.
    /// </summary>
    internal static void LoadDouble(CArchive* ar, double* value) => LoadLong(ar, (long*)value);
    internal static void Write(CArchive* ar, void* lpBuf, uint nMax) => Mfc.Write(ar, lpBuf, nMax);
    internal static void Write(CArchive ar, IntPtr lpBuf, uint nMax) => Mfc.Write(&ar, (void*)lpBuf, nMax);
    internal static uint Read(CArchive* ar, void* lpBuf, uint nMax) => Mfc.Read(ar, lpBuf, nMax);
    internal static uint Read(CArchive ar, IntPtr lpBuf, uint nMax) => Mfc.Read(&ar, (void*)lpBuf, nMax);
    internal static char* GetString(CString* s) => s->GetString();
    /// <summary>
    /// This counts the UTF-16 chars of the managed text, not bytes.
    /// </summary>
    internal static int GetLength(CString* s) => CString.Get(s).Length;
    internal static void SetAtGrow(CDWordArray* array, int nIndex, uint newElement) => array->SetAtGrow(nIndex, newElement);

    // CWnd and CDialog in both forms (a name defined here hides the stand-in's other overloads of it)
    internal static int EnableWindow(int hWnd, int bEnable) => Mfc.EnableWindow(hWnd, bEnable);
    internal static int EnableWindow(CWnd* wnd, int bEnable) => Mfc.EnableWindow(wnd, bEnable);
    /// <summary>
    /// The window enabled is the one whose handle HandleOf reads, so T must begin with the CWnd
    /// layout here as well.
    /// </summary>
    internal static int EnableWindow<T>(in T wnd, int bEnable) where T : unmanaged => Mfc.EnableWindow(HandleOf(in wnd), bEnable);
    internal static CWnd* GetDlgItem(CWnd* wnd, int nID) => Mfc.GetDlgItem(wnd, nID);
    /// <summary>
    /// The result is a copy of the item's CWnd record, so changing the copy leaves the window
    /// object as it was.
    /// </summary>
    internal static CWnd GetDlgItem<T>(in T wnd, int nID) where T : unmanaged => *Mfc.GetDlgItem((CWnd*)Address(in wnd), nID);
    internal static int UpdateData(void* wnd, int bSaveAndValidate) => Mfc.UpdateData(wnd, bSaveAndValidate);
    internal static int UpdateData<T>(in T wnd, int bSaveAndValidate) where T : unmanaged => Mfc.UpdateData(Address(in wnd), bSaveAndValidate);
    internal static int ShowWindow(CWnd* wnd, int nCmdShow) => Mfc.ShowWindow(wnd->m_hWnd, nCmdShow);
    internal static int ShowWindow<T>(in T wnd, int nCmdShow) where T : unmanaged => Mfc.ShowWindow(HandleOf(in wnd), nCmdShow);
    internal static int Default(void* wnd) => Mfc.Default(wnd);
    internal static int Default<T>(in T wnd) where T : unmanaged => Mfc.Default(Address(in wnd));
    internal static void CDialogOnOK(void* dialog) => Mfc.CDialogOnOK(dialog);
    internal static void CDialogOnOK<T>(in T dialog) where T : unmanaged => Mfc.CDialogOnOK(Address(in dialog));
    internal static void CDialogOnCancel<T>(in T dialog) where T : unmanaged => Mfc.CDialogOnCancel(Address(in dialog));
    internal static int CreateDialog(in CDialog dialog, ushort nIDTemplate, in CWnd parent) => Mfc.CreateDialog(Address(in dialog), parent.m_hWnd, true);
    internal static void CBCGPTabWndOnSize(CBCGPTabWnd* tab, uint nType, int cx, int cy)
    {
    }

    // the BCG grid
    internal static int GetRowCount(CBCGPGridCtrl* grid, int bCountHidden) => grid->GetRowCount(bCountHidden);
    internal static int GetRowCount<T>(in T grid, int bCountHidden) where T : unmanaged => GetRowCount((CBCGPGridCtrl*)Address(in grid), bCountHidden);
    internal static int CompareItems(CBCGPGridCtrl* grid, CBCGPGridItem* pItem1, CBCGPGridItem* pItem2) => 0;
    internal static int CompareGroup(CBCGPGridCtrl* grid, CBCGPGridRow* pRow1, CBCGPGridRow* pRow2, int iColumn) => CompareRows(grid, pRow1, pRow2, iColumn);
    /// <summary>
    /// Multi-column compare orders rows by column 0 alone.
    /// </summary>
    internal static int DoMultiColumnCompare(CBCGPGridCtrl* grid, CBCGPGridRow* pRow1, CBCGPGridRow* pRow2) => CompareRows(grid, pRow1, pRow2, 0);
    internal static void OnSelChanged(CBCGPGridCtrl* grid, CBCGPGridRange* range, int bSelect)
    {
    }
    /// <summary>
    /// The check state is only the row's m_nCheck field, and nothing is redrawn here.
    /// </summary>
    internal static void SetCheck(CBCGPGridRow* row, int nCheck) => row->m_nCheck = nCheck;
    internal static int GetCheck(CBCGPGridRow* row) => row->m_nCheck;
    internal static void cbn(CBCGPGridCtrl* grid, int bRedraw)
    {
    }

    // runtime classes used as a record and as a pointer
    internal static RuntimeClassRef DialogRuntimeClass() => new RuntimeClassRef { pClass = CDialogGetThisClass() };
    internal static RuntimeClassRef SimpleDialogRuntimeClass() => new RuntimeClassRef { pClass = SimpleDialogClass() };

    internal struct RuntimeClassRef
    {
        public CRuntimeClass* pClass;

        /// <summary>
        /// As a pointer, the shared class record itself is handed over.
        /// </summary>
        public static implicit operator CRuntimeClass*(RuntimeClassRef r) => r.pClass;

        /// <summary>
        /// As a record, pClass is dereferenced and a copy made, so pClass must not be null for this
        /// form.
        /// </summary>
        public static implicit operator CRuntimeClass(RuntimeClassRef r) => *r.pClass;
    }

    // C++/CLI runtime: gcroot<String^>, the default domain, the module's state
    internal static void GcrootAssign(gcroot* root, string value)
    {
        // root->handle must hold an allocated GCHandle, since GCHandle.FromIntPtr throws
        // InvalidOperationException for zero. Setting Target swaps the string that handle keeps
        // alive without allocating a new handle.
        GCHandle handle = GCHandle.FromIntPtr((IntPtr)root->handle);
        handle.Target = value;
    }
    internal static bool HasPerProcess() => true;
    internal static bool HasNative() => false;
    internal static void DefaultDomainInitialize() => DefaultDomainCallback(null);
    internal static int DomainInitialized, DomainUninitialized;
    internal static bool DefaultInitializedPerProcess, DefaultInitializedNative, DefaultDomainEntered, IsDefaultDomain;
    internal static CrtImplementationDetails.Progress InitializedVtables, InitializedNative, InitializedPerProcess, InitializedPerAppDomain;
}
