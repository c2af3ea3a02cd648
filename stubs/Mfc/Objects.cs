// Stand-in for MFC's object model: CObject with its vtable, CRuntimeClass (DECLARE_DYNCREATE),
// message maps (BEGIN_MESSAGE_MAP ... ON_COMMAND ... END_MESSAGE_MAP) and ATL's CString.
// A vtable is a native block of function pointers at the slot indices defined here; an object
// keeps a 4-byte pointer to it at +0. Virtual functions are called only through it.
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Explicit, Size = 4)]
public struct CObject
{
    [FieldOffset(0)] public int vptr;
}

public unsafe struct CRuntimeClass
{
    /// <summary>
    /// The name is UTF-16 here, where MFC's m_lpszClassName is a narrow string, and MFC's schema
    /// number and class-list link are absent.
    /// </summary>
    public char* m_lpszClassName;
    public int m_nObjectSize;
    public nint m_pfnCreateObject;
    public nint m_pfnGetBaseClass;

    public string ClassName => new string(m_lpszClassName);

    /// <summary>
    /// A class with no creator calls a null pointer here, whereas MFC's CreateObject returns NULL
    /// for it.
    /// </summary>
    public CObject* CreateObject() => ((delegate*<CObject*>)m_pfnCreateObject)();

    public static CRuntimeClass* Base(CRuntimeClass* c) => c->m_pfnGetBaseClass == 0 ? null : ((delegate*<CRuntimeClass*>)c->m_pfnGetBaseClass)();

    public static bool IsDerivedFrom(CRuntimeClass* c, CRuntimeClass* baseClass)
    {
        for (; c != null; c = Base(c))
        {
            if (c == baseClass)
            {
                return true;
            }
        }
        return false;
    }
}

[StructLayout(LayoutKind.Sequential)]
public struct AFX_MSGMAP_ENTRY
{
    public uint nMessage, nCode, nID, nLastID;
    public int nSig;
    public nint pfn;
}

public unsafe struct AFX_MSGMAP
{
    /// <summary>
    /// MFC keeps a function that returns the base map and ends the entries with a zeroed sentinel;
    /// here the base is linked directly and nCount bounds the entries.
    /// </summary>
    public AFX_MSGMAP* pBaseMap;
    public AFX_MSGMAP_ENTRY* lpEntries;
    public int nCount;
}

// ATL CStringW: a 4-byte slot holding a pointer to arena UTF-16 text; 0 is the empty string.
[StructLayout(LayoutKind.Explicit, Size = 4)]
public unsafe struct CString
{
    [FieldOffset(0)] public int m_pszData;

    public static string Get(CString* s) => s->m_pszData == 0 ? "" : new string((char*)s->m_pszData);

    // The parts copy CString slots as plain values, so one text may have several holders: the
    // stand-in never frees a text, and a copy stays valid whatever its source does next.
    public static void Set(CString* s, string value) => s->m_pszData = string.IsNullOrEmpty(value) ? 0 : (int)Mfc.AllocText(value);

    public static void Release(CString* s) => s->m_pszData = 0;

    static char s_empty;

    public char* GetString()
    {
        fixed (char* empty = &s_empty)
        {
            return m_pszData == 0 ? empty : (char*)m_pszData;
        }
    }

    public int Compare(char* psz) => string.CompareOrdinal(m_pszData == 0 ? "" : new string((char*)m_pszData), new string(psz));
}

// A pointer member of a 32-bit object: a 4-byte slot that converts to and from the pointer.
[StructLayout(LayoutKind.Sequential)]
public unsafe struct Ptr32<T> where T : unmanaged
{
    public int value;

    public static implicit operator T*(Ptr32<T> p) => (T*)p.value;

    public static implicit operator Ptr32<T>(void* p) => new Ptr32<T> { value = (int)p };
}

// MFC CList (of 4-byte elements): head, tail, count, free list and CPlex block chain at +4..+20.
[StructLayout(LayoutKind.Sequential)]
public struct CList
{
    public int vptr;
    public Ptr32<CNode> m_pNodeHead, m_pNodeTail;
    public int m_nCount;
    public Ptr32<CNode> m_pNodeFree;
    public Ptr32<CPlex> m_pBlocks;
    public int m_nBlockSize;

    [StructLayout(LayoutKind.Sequential)]
    public struct CNode
    {
        public Ptr32<CNode> pNext, pPrev;
        public int data;
    }
}

public unsafe struct CPlex
{
    public int pNext;

    public static void FreeDataChain(CPlex* p) => Mfc.FreeDataChain((int)p);
}

public static unsafe partial class Mfc
{
    // vtable slots
    public const int VtGetRuntimeClass = 0, VtDestructor = 1, VtSerialize = 2, VtGetMessageMap = 3, VtDoDataExchange = 4,
        VtOnInitDialog = 5, VtOnOK = 6, VtOnCancel = 7, VtPreCreateWindow = 8, VtOnDraw = 9, VtInitInstance = 10,
        VtExitInstance = 11, VtOnSetActive = 12, VtOnKillActive = 13, VtOnNewDocument = 14, VtOnInitialUpdate = 15,
        VtWinHelp = 16, VtGetTabsHeight = 17, VtOnWizardFinish = 18, VtClassRecord = 23, VtSlots = 24;

    // AfxSig: the handler shapes a message-map entry can call
    public const int AfxSig_vv = 1, AfxSig_lwl = 2, AfxSig_vwii = 3, AfxSig_vw = 4, AfxSig_is = 5, AfxSig_vwl = 6, AfxSig_iWC = 7, AfxSig_hv = 8, AfxSig_vPOS = 9, AfxSig_hDWw = 10;

    public const uint WM_CREATE = 0x1, WM_DESTROY = 0x2, WM_SIZE = 0x5, WM_CLOSE = 0x10, WM_QUERYDRAGICON = 0x37, WM_WINDOWPOSCHANGING = 0x46,
        WM_COPYDATA = 0x4A, WM_COMMAND = 0x111, WM_SYSCOMMAND = 0x112, WM_TIMER = 0x113, WM_CTLCOLOR = 0x19, WM_USER = 0x400;
    public const uint BN_CLICKED = 0, CBN_SELCHANGE = 1, EN_CHANGE = 0x300, SC_CLOSE = 0xF060;
    public const int IDOK = 1, IDCANCEL = 2;

    // A vtable built from its base's, with the given (slot, function) overrides.
    public static nint* Vtable(nint* baseVtable, params (int slot, nint fn)[] overrides)
    {
        nint* v = (nint*)malloc(VtSlots * 8u);
        for (int i = 0; baseVtable != null && i < VtSlots; i++)
        {
            v[i] = baseVtable[i];
        }
        foreach ((int slot, nint fn) in overrides)
        {
            v[slot] = fn;
        }
        return v;
    }

    // The vtable of a DYNAMIC class: GetRuntimeClass answers the class record kept in the vtable.
    public static nint* ClassVtable(nint* baseVtable, CRuntimeClass* thisClass, params (int slot, nint fn)[] overrides)
    {
        nint* v = Vtable(baseVtable, overrides);
        v[VtGetRuntimeClass] = (nint)(delegate*<void*, CRuntimeClass*>)&RuntimeClassOfVtable;
        v[VtClassRecord] = (nint)thisClass;
        return v;
    }

    static CRuntimeClass* RuntimeClassOfVtable(void* obj) => (CRuntimeClass*)Virtual(obj, VtClassRecord);

    public static void SetVtable(void* obj, nint* vtable) => *(int*)obj = (int)vtable;

    public static nint Virtual(void* obj, int slot)
    {
        nint* v = (nint*)*(int*)obj;
        return v == null ? 0 : v[slot];
    }

    public static CRuntimeClass* RuntimeClass(string name, uint size, nint pfnCreateObject, nint pfnGetBaseClass)
    {
        CRuntimeClass* c = (CRuntimeClass*)malloc((uint)sizeof(CRuntimeClass));
        c->m_lpszClassName = AllocText(name);
        c->m_nObjectSize = (int)size;
        c->m_pfnCreateObject = pfnCreateObject;
        c->m_pfnGetBaseClass = pfnGetBaseClass;
        return c;
    }

    public static CRuntimeClass* GetRuntimeClass(void* obj)
    {
        nint fn = *(int*)obj == 0 ? 0 : Virtual(obj, VtGetRuntimeClass);
        return fn == 0 ? null : ((delegate*<void*, CRuntimeClass*>)fn)(obj);
    }

    public static AFX_MSGMAP* MessageMap(AFX_MSGMAP* baseMap, params AFX_MSGMAP_ENTRY[] entries)
    {
        AFX_MSGMAP* map = (AFX_MSGMAP*)malloc((uint)sizeof(AFX_MSGMAP));
        map->pBaseMap = baseMap;
        map->nCount = entries.Length;
        map->lpEntries = (AFX_MSGMAP_ENTRY*)malloc((uint)(entries.Length * sizeof(AFX_MSGMAP_ENTRY)) + 1u);
        for (int i = 0; i < entries.Length; i++)
        {
            map->lpEntries[i] = entries[i];
        }
        return map;
    }

    static AFX_MSGMAP_ENTRY Entry(uint message, uint code, uint id, int sig, nint fn) =>
        new AFX_MSGMAP_ENTRY { nMessage = message, nCode = code, nID = id, nLastID = id, nSig = sig, pfn = fn };

    public static AFX_MSGMAP_ENTRY ON_COMMAND<T>(uint id, delegate*<T*, void> fn) where T : unmanaged => Entry(WM_COMMAND, 0, id, AfxSig_vv, (nint)fn);

    public static AFX_MSGMAP_ENTRY ON_BN_CLICKED<T>(uint id, delegate*<T*, void> fn) where T : unmanaged => Entry(WM_COMMAND, BN_CLICKED, id, AfxSig_vv, (nint)fn);

    public static AFX_MSGMAP_ENTRY ON_CONTROL<T>(uint code, uint id, delegate*<T*, void> fn) where T : unmanaged => Entry(WM_COMMAND, code, id, AfxSig_vv, (nint)fn);

    public static AFX_MSGMAP_ENTRY ON_MESSAGE<T>(uint message, delegate*<T*, uint, int, int> fn) where T : unmanaged => Entry(message, 0, 0, AfxSig_lwl, (nint)fn);

    public static AFX_MSGMAP_ENTRY ON_WM_SIZE<T>(delegate*<T*, uint, int, int, void> fn) where T : unmanaged => Entry(WM_SIZE, 0, 0, AfxSig_vwii, (nint)fn);

    public static AFX_MSGMAP_ENTRY ON_WM_TIMER<T>(delegate*<T*, uint, void> fn) where T : unmanaged => Entry(WM_TIMER, 0, 0, AfxSig_vw, (nint)fn);

    public static AFX_MSGMAP_ENTRY ON_WM_CREATE<T>(delegate*<T*, tagCREATESTRUCTW*, int> fn) where T : unmanaged => Entry(WM_CREATE, 0, 0, AfxSig_is, (nint)fn);

    public static AFX_MSGMAP_ENTRY ON_WM_CLOSE<T>(delegate*<T*, void> fn) where T : unmanaged => Entry(WM_CLOSE, 0, 0, AfxSig_vv, (nint)fn);

    public static AFX_MSGMAP_ENTRY ON_WM_SYSCOMMAND<T>(delegate*<T*, uint, int, void> fn) where T : unmanaged => Entry(WM_SYSCOMMAND, 0, 0, AfxSig_vwl, (nint)fn);

    public static AFX_MSGMAP_ENTRY ON_WM_COPYDATA<T>(delegate*<T*, CWnd*, tagCOPYDATASTRUCT*, int> fn) where T : unmanaged => Entry(WM_COPYDATA, 0, 0, AfxSig_iWC, (nint)fn);

    public static AFX_MSGMAP_ENTRY ON_WM_QUERYDRAGICON<T>(delegate*<T*, HICON__*> fn) where T : unmanaged => Entry(WM_QUERYDRAGICON, 0, 0, AfxSig_hv, (nint)fn);

    public static AFX_MSGMAP_ENTRY ON_WM_WINDOWPOSCHANGING<T>(delegate*<T*, tagWINDOWPOS*, void> fn) where T : unmanaged => Entry(WM_WINDOWPOSCHANGING, 0, 0, AfxSig_vPOS, (nint)fn);

    public static AFX_MSGMAP_ENTRY ON_WM_CTLCOLOR<T>(delegate*<T*, CDC*, CWnd*, uint, HBRUSH__*> fn) where T : unmanaged => Entry(WM_CTLCOLOR, 0, 0, AfxSig_hDWw, (nint)fn);

    // Finds the handler for a message in the object's map chain and calls it; false when none.
    internal static bool DispatchToMap(void* obj, uint message, uint wParam, int lParam, out int result)
    {
        result = 0;
        nint getMap = *(int*)obj == 0 ? 0 : Virtual(obj, VtGetMessageMap);
        if (getMap == 0)
        {
            return false;
        }
        uint code = message == WM_COMMAND ? wParam >> 16 : 0u, id = message == WM_COMMAND ? wParam & 0xFFFFu : 0u;
        // Commands are looked up only in this object's own map chain, where MFC's OnCmdMsg also
        // routes them on to other command targets such as a frame's view and document.
        for (AFX_MSGMAP* map = ((delegate*<void*, AFX_MSGMAP*>)getMap)(obj); map != null; map = map->pBaseMap)
        {
            for (int i = 0; i < map->nCount; i++)
            {
                AFX_MSGMAP_ENTRY* e = &map->lpEntries[i];
                if (e->nMessage != message || e->nCode != code || id < e->nID || id > e->nLastID)
                {
                    continue;
                }
                switch (e->nSig)
                {
                    case AfxSig_vv: ((delegate*<void*, void>)e->pfn)(obj); break;
                    case AfxSig_lwl: result = ((delegate*<void*, uint, int, int>)e->pfn)(obj, wParam, lParam); break;
                    case AfxSig_vwii: ((delegate*<void*, uint, int, int, void>)e->pfn)(obj, wParam, (short)(lParam & 0xFFFF), (short)(lParam >> 16)); break;
                    case AfxSig_vw: ((delegate*<void*, uint, void>)e->pfn)(obj, wParam); break;
                    case AfxSig_is: result = ((delegate*<void*, tagCREATESTRUCTW*, int>)e->pfn)(obj, (tagCREATESTRUCTW*)lParam); break;
                    case AfxSig_vwl: ((delegate*<void*, uint, int, void>)e->pfn)(obj, wParam, lParam); break;
                    case AfxSig_iWC: result = ((delegate*<void*, CWnd*, tagCOPYDATASTRUCT*, int>)e->pfn)(obj, FromHandle((int)wParam), (tagCOPYDATASTRUCT*)lParam); break;
                    case AfxSig_hv: result = (int)((delegate*<void*, HICON__*>)e->pfn)(obj); break;
                    case AfxSig_vPOS: ((delegate*<void*, tagWINDOWPOS*, void>)e->pfn)(obj, (tagWINDOWPOS*)lParam); break;
                    // The handler gets a null CDC, where MFC wraps the device context from wParam;
                    // here wParam is read as the control's handle and lParam as the color type.
                    case AfxSig_hDWw: result = (int)((delegate*<void*, CDC*, CWnd*, uint, HBRUSH__*>)e->pfn)(obj, null, FromHandle((int)wParam), (uint)lParam); break;
                }
                return true;
            }
        }
        return false;
    }
}

namespace ATL
{
    // COleDateTime: days since 1899-12-30 (OLE automation date) and a status (0 valid).
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    public struct COleDateTime
    {
        [FieldOffset(0)] public double m_dt;
        [FieldOffset(8)] public int m_status;
    }
}
