// The names this part uses for members of MFC, BCGControlBar, ATL and the C++/CLI runtime (stubs/Mfc),
// including the by-reference forms Module1.JobPages.cs calls them in, and the runtime's module state.
using System;
using System.Runtime.InteropServices;

internal static unsafe partial class Module1
{
    // a control or dialog that Module1.JobPages.cs hands over by reference
    private static T* Address<T>(in T value) where T : unmanaged
    {
        fixed (T* p = &value)
        {
            return p;
        }
    }

    private static int HandleOf<T>(in T window) where T : unmanaged => ((CWnd*)Address(in window))->m_hWnd;

    // names the part's own `delete` would otherwise hide
    internal static void delete(void* p) => Mfc.delete(p);
    internal static void delete(void* p, uint size) => Mfc.delete(p, size);
    internal static void delete(in ST_FILTER_DATE_RANGE d, uint size) => Mfc.delete(Address(in d), size);

    // DDX in both forms
    internal static void DDX_Control(CDataExchange* pDX, int nIDC, CWnd* control) => Mfc.DDX_Control(pDX, nIDC, control);
    internal static void DDX_Control<T>(in CDataExchange pDX, int nIDC, in T control) where T : unmanaged => Mfc.DDX_Control(Address(in pDX), nIDC, Address(in control));
    internal static void DDX_Text(CDataExchange* pDX, int nIDC, ATL.u* value) => Mfc.DDX_Text(pDX, nIDC, (CString*)value);
    internal static void DDX_Text(CDataExchange* pDX, int nIDC, int* value) => Mfc.DDX_Text(pDX, nIDC, value);
    internal static void DDX_Text(in CDataExchange pDX, int nIDC, ref int value) => Mfc.DDX_Text(Address(in pDX), nIDC, Address(in value));
    internal static void DDX_Text(in CDataExchange pDX, int nIDC, ref ATL.u value) => Mfc.DDX_Text(Address(in pDX), nIDC, (CString*)Address(in value));
    internal static void DDX_Check(in CDataExchange pDX, int nIDC, ref int value) => Mfc.DDX_Check(Address(in pDX), nIDC, Address(in value));
    internal static void DDX_Radio(in CDataExchange pDX, int nIDC, ref int value) => Mfc.DDX_Radio(Address(in pDX), nIDC, Address(in value));
    internal static void DDX_DateTimeCtrl(in CDataExchange pDX, int nIDC, ref ATL.COleDateTime value) => Mfc.DDX_DateTimeCtrl(Address(in pDX), nIDC, Address(in value));
    internal static void DDX_DateTimeCtrl(CDataExchange* pDX, int nIDC, ATL.COleDateTime* value) => Mfc.DDX_DateTimeCtrl(pDX, nIDC, value);

    // CArchive operators and members, CString, CPlex, CDWordArray
    internal static void arq(CArchive* ar, int value) => StoreInt(ar, value);
    internal static void arq(CArchive* ar, long value) => StoreLong(ar, value);
    internal static void arq(CArchive* ar, double value) => StoreLong(ar, *(long*)&value);
    internal static void arz(CArchive* ar, int* value) => LoadInt(ar, value);
    internal static void arz(CArchive* ar, long* value) => LoadLong(ar, value);
    internal static void arz(CArchive* ar, double* value) => LoadLong(ar, (long*)value);
    internal static void ary(CArchive* ar, ATL.u* s) => LoadString(ar, (CString*)s);
    internal static void bzu(CArchive* ar, void* lpBuf, uint nMax) => Write(ar, lpBuf, nMax);
    internal static void bzu(CArchive ar, IntPtr lpBuf, uint nMax) => Write(&ar, (void*)lpBuf, nMax);
    internal static uint bzw(CArchive* ar, void* lpBuf, uint nMax) => Read(ar, lpBuf, nMax);
    internal static uint bzw(CArchive ar, IntPtr lpBuf, uint nMax) => Read(&ar, (void*)lpBuf, nMax);
    internal static void byo(ATL.u* destination, ATL.u* source) => *destination = *source;
    internal static char* byv(ATL.v* s) => s->value.GetString();
    internal static int byz(ATL.v* s) => CString.Get((CString*)s).Length;
    internal static void bzj(uint handle) => CloseHandle((void*)handle);
    internal static void cay(int pBlocks) => FreeDataChain(pBlocks);
    internal static void cat(CDWordArray* array, int nIndex, uint newElement) => array->SetAtGrow(nIndex, newElement);

    // CWnd, CDialog, CDC, GDI, BCG
    internal static int cbi(CWnd* wnd, int bEnable) => EnableWindow(wnd, bEnable);
    internal static int cbi<T>(in T wnd, int bEnable) where T : unmanaged => EnableWindow(HandleOf(in wnd), bEnable);
    internal static CWnd* cbj(CWnd* wnd, int nID) => GetDlgItem(wnd, nID);
    internal static CWnd cbj<T>(in T wnd, int nID) where T : unmanaged => *GetDlgItem((CWnd*)Address(in wnd), nID);
    internal static int cca(CWnd* wnd, int bSaveAndValidate) => UpdateData(wnd, bSaveAndValidate);
    internal static int cca<T>(in T wnd, int bSaveAndValidate) where T : unmanaged => UpdateData(Address(in wnd), bSaveAndValidate);
    internal static int ccb(CWnd* wnd, int nCmdShow) => ShowWindow(wnd->m_hWnd, nCmdShow);
    internal static int ccb<T>(in T wnd, int nCmdShow) where T : unmanaged => ShowWindow(HandleOf(in wnd), nCmdShow);
    internal static int cdv(CWnd* wnd) => Default(wnd);
    internal static int cdv<T>(in T wnd) where T : unmanaged => Default(Address(in wnd));
    internal static void cdx(CDialog* dialog) => CDialogOnOK(dialog);
    internal static void cdx<T>(in T dialog) where T : unmanaged => CDialogOnOK(Address(in dialog));
    internal static void cds<T>(in T dialog) where T : unmanaged => CDialogOnCancel(Address(in dialog));
    internal static void ceb<T>(in T dialog) where T : unmanaged => CDialogOnCancel(Address(in dialog));
    internal static int bgh(in CDialog dialog, ushort nIDTemplate, in CWnd parent) => CreateDialog(Address(in dialog), parent.m_hWnd, true);
    internal static void cey(CDC* pDC, int nBkMode) => SetBkMode(pDC, nBkMode);
    internal static int cfw(CGdiObject* obj, void* hObject) => Attach(obj, hObject);
    internal static int cgg(CWnd* wnd) => GetDlgCtrlID(wnd);
    internal static HBRUSH__* cfv(CBCGPDialog* dialog, CDC* pDC, CWnd* pWnd, uint nCtlColor) => OnCtlColor(dialog, pDC, pWnd, nCtlColor);
    internal static void cfx(CBCGPDialog* dialog, uint color, int bRepaint) => SetBackgroundColor(dialog, color, bRepaint);
    internal static void cbz(CBCGPTabWnd* tab, uint nType, int cx, int cy)
    {
    }

    // the BCG grid
    internal static int car(CBCGPGridCtrl* grid, int bCountHidden) => grid->GetRowCount(bCountHidden);
    internal static int car<T>(in T grid, int bCountHidden) where T : unmanaged => car((CBCGPGridCtrl*)Address(in grid), bCountHidden);
    internal static CBCGPGridRow* caq(CBCGPGridCtrl* grid, int nIndex) => GetRow(grid, nIndex);
    internal static int cbf(CBCGPGridCtrl* grid, CBCGPGridRow* pRow1, CBCGPGridRow* pRow2, int iColumn) => CompareRows(grid, pRow1, pRow2, iColumn);
    internal static int cbf(CBCGPGridCtrl* grid, CBCGPGridItem* pItem1, CBCGPGridItem* pItem2) => 0;
    internal static int cbe(CBCGPGridCtrl* grid, CBCGPGridRow* pRow1, CBCGPGridRow* pRow2, int iColumn) => CompareRows(grid, pRow1, pRow2, iColumn);
    internal static int cbd(CBCGPGridCtrl* grid, CBCGPGridRow* pRow1, CBCGPGridRow* pRow2) => CompareRows(grid, pRow1, pRow2, 0);
    internal static void cbh(CBCGPGridCtrl* grid, CBCGPGridRange* range, int bSelect)
    {
    }
    internal static void cbl(CBCGPGridRow* row, int nCheck) => row->m_nCheck = nCheck;
    internal static int cbm(CBCGPGridRow* row) => row->m_nCheck;
    internal static void cbn(CBCGPGridCtrl* grid, int bRedraw)
    {
    }

    // runtime classes: CDravilixSimpleDialog's is bva, used as a record and as a pointer
    internal static CRuntimeClass* cgb() => CDialogGetThisClass();
    internal static CRuntimeClass* cce() => CBCGPTabWndGetThisClass();
    internal static RuntimeClassRef cea() => new RuntimeClassRef { pClass = CDialogGetThisClass() };
    internal static RuntimeClassRef bva() => new RuntimeClassRef { pClass = SimpleDialogClass() };

    internal struct RuntimeClassRef
    {
        public CRuntimeClass* pClass;

        public static implicit operator CRuntimeClass*(RuntimeClassRef r) => r.pClass;

        public static implicit operator CRuntimeClass(RuntimeClassRef r) => *r.pClass;
    }

    // C++/CLI runtime: gcroot<String^>, the default domain, the module's state
    internal static void bxg(fy* root, string value)
    {
        GCHandle handle = GCHandle.FromIntPtr((IntPtr)root->handle);
        handle.Target = value;
    }
    internal static bool bwe() => true;
    internal static bool bwf() => false;
    internal static void bwi() => DefaultDomainCallback(null);
    internal static int apq, apk;
    internal static bool apo, apv, apm, apt;
    internal static b.Progress apu, apr, api, apl;
}
