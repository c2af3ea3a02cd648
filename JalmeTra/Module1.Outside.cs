// The names this part uses for members of MFC, BCGControlBar, ATL and the C++/CLI runtime (stubs/Mfc),
// and the runtime's module state.
using System.Runtime.InteropServices;

internal partial class Module1
{
    // names the part's own `delete` and `DDX_Text` would otherwise hide
    internal static unsafe void delete(void* p, uint size) => Mfc.delete(p, size);
    internal static unsafe void DDX_Text(CDataExchange* pDX, int nIDC, ATL.r* value) => Mfc.DDX_Text(pDX, nIDC, (CString*)value);
    internal static unsafe void DDX_Text(CDataExchange* pDX, int nIDC, CString* value) => Mfc.DDX_Text(pDX, nIDC, value);
    internal static unsafe void DDX_Text(CDataExchange* pDX, int nIDC, int* value) => Mfc.DDX_Text(pDX, nIDC, value);

    // CArchive operators, CString, CPlex
    internal static unsafe void aoi(CArchive* ar, int value) => StoreInt(ar, value);
    internal static unsafe void aoi(CArchive* ar, long value) => StoreLong(ar, value);
    internal static unsafe void aoi(CArchive* ar, double value) => StoreLong(ar, *(long*)&value);
    internal static unsafe void aok(CArchive* ar, int* value) => LoadInt(ar, value);
    internal static unsafe void aok(CArchive* ar, long* value) => LoadLong(ar, value);
    internal static unsafe void aok(CArchive* ar, double* value) => LoadLong(ar, (long*)value);
    internal static unsafe void aoz(CArchive* ar, ATL.r* s) => StoreString(ar, (CString*)s);
    internal static unsafe void api(CArchive* ar, ATL.r* s) => LoadString(ar, (CString*)s);
    internal static unsafe void bmq(ATL.r* destination, ATL.r* source) => *destination = *source;
    internal static unsafe void boi(int pBlocks) => FreeDataChain(pBlocks);
    internal static unsafe void bol(CArchive* ar, void* lpBuf, uint nMax) => Write(ar, lpBuf, nMax);
    internal static unsafe uint bom(CArchive* ar, void* lpBuf, uint nMax) => Read(ar, lpBuf, nMax);

    // CWnd, CDC, CMenu, GDI and BCG drawing
    internal static unsafe int bpy(CWnd* wnd, int bEnable) => EnableWindow(wnd, bEnable);
    internal static unsafe CWnd* bpz(CWnd* wnd, int nID) => GetDlgItem(wnd, nID);
    internal static unsafe int bqt(CWnd* wnd, int bSaveAndValidate) => UpdateData(wnd, bSaveAndValidate);
    internal static unsafe int bqv(CWnd* wnd, int nCmdShow) => ShowWindow(wnd->m_hWnd, nCmdShow);
    internal static unsafe CWnd* bsj(HWND__* hWnd) => FromHandle((int)hWnd);
    internal static unsafe CMenu* btg(HMENU__* hMenu) => FromHandle(hMenu);
    internal static unsafe int bum(CWnd* wnd) => GetDlgCtrlID(wnd);
    internal static unsafe void bsn(CDC* pDC, int nBkMode) => SetBkMode(pDC, nBkMode);
    internal static unsafe int bub(CGdiObject* obj, void* hObject) => Attach(obj, hObject);
    internal static unsafe void buc(CBCGPDialog* dialog, uint color, int bRepaint) => SetBackgroundColor(dialog, color, bRepaint);
    internal static unsafe void buq(CBCGPButton* button, uint crFace, int bRedraw, int bIsPressed) => SetFaceColor(button, crFace, bRedraw, bIsPressed);
    internal static unsafe void bso(CBCGPButton* button, uint clrText) => SetTextColor(button, clrText);
    internal static unsafe void bup(CBCGPButton* button, uint clrTextHot) => SetTextHotColor(button, clrTextHot);
    internal static unsafe HBRUSH__* bua(CBCGPDialog* dialog, CDC* pDC, CWnd* pWnd, uint nCtlColor) => OnCtlColor(dialog, pDC, pWnd, nCtlColor);
    internal static unsafe HBRUSH__* buu(CBCGPPropertyPage* page, CDC* pDC, CWnd* pWnd, uint nCtlColor) => OnCtlColor(page, pDC, pWnd, nCtlColor);
    internal static unsafe HBRUSH__* bvd(CBCGPPropertySheet* sheet, CDC* pDC, CWnd* pWnd, uint nCtlColor) => OnCtlColor(sheet, pDC, pWnd, nCtlColor);

    // property sheet and pages
    internal static unsafe int bti(CPropertyPage* page) => CPropertyPageOnKillActive(page);
    internal static unsafe int btj(CBCGPPropertyPage* page) => CPropertyPageOnSetActive(page);
    internal static unsafe void btm(CPropertySheet* sheet) => CPropertySheetOnClose(sheet);
    internal static unsafe void btn(CBCGPPropertySheet* sheet, uint nID, int lParam) => DefSysCommand(sheet->m_hWnd, nID);

    // runtime classes
    internal static unsafe CRuntimeClass* bsp() => CBCGPButtonGetThisClass();
    internal static unsafe CRuntimeClass* bug() => CDialogGetThisClass();
    internal static unsafe CRuntimeClass* bvg() => CBCGPPropertyPageGetThisClass();
    internal static unsafe CRuntimeClass* btl() => CBCGPPropertyPageGetThisClass();

    // C++/CLI runtime: gcroot<String^>, the default domain, the module's state
    internal static unsafe void blo(fw* root, string value)
    {
        GCHandle handle = GCHandle.FromIntPtr((System.IntPtr)root->handle);
        handle.Target = value;
    }
    internal static unsafe void blp(fw* root) => GCHandle.FromIntPtr((System.IntPtr)root->handle).Free();
    internal static unsafe fw* blq(fw* root)
    {
        root->handle = (int)(System.IntPtr)GCHandle.Alloc(null);
        return root;
    }
    internal static bool bkm() => true;
    internal static bool bkn() => false;
    internal static unsafe void bkq() => bkl(null);
    internal static unsafe void blh()
    {
        if (bkp())
        {
            blg(null);
        }
    }
    internal static int amf, alz, amj, amg, alx, ama, ame;
    internal static bool ami, amb, amd, amh, amk;
}
