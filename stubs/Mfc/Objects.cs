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
    public char* m_lpszClassName;
    public int m_nObjectSize;
    public nint m_pfnCreateObject;
    public nint m_pfnGetBaseClass;

    public string ClassName => new string(m_lpszClassName);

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

    public static void Set(CString* s, string value)
    {
        Release(s);
        s->m_pszData = string.IsNullOrEmpty(value) ? 0 : (int)Mfc.AllocText(value);
    }

    public static void Release(CString* s)
    {
        Mfc.free((void*)s->m_pszData);
        s->m_pszData = 0;
    }
}

public static unsafe partial class Mfc
{
    // vtable slots
    public const int VtGetRuntimeClass = 0, VtDestructor = 1, VtSerialize = 2, VtGetMessageMap = 3, VtDoDataExchange = 4,
        VtOnInitDialog = 5, VtOnOK = 6, VtOnCancel = 7, VtPreCreateWindow = 8, VtOnDraw = 9, VtInitInstance = 10,
        VtExitInstance = 11, VtOnSetActive = 12, VtOnKillActive = 13, VtOnNewDocument = 14, VtOnInitialUpdate = 15,
        VtWinHelp = 16, VtGetTabsHeight = 17, VtClassRecord = 23, VtSlots = 24;

    // AfxSig: the handler shapes a message-map entry can call
    public const int AfxSig_vv = 1, AfxSig_lwl = 2, AfxSig_vwii = 3, AfxSig_vw = 4, AfxSig_is = 5;

    public const uint WM_CREATE = 0x1, WM_DESTROY = 0x2, WM_SIZE = 0x5, WM_CLOSE = 0x10, WM_COMMAND = 0x111, WM_TIMER = 0x113, WM_USER = 0x400;
    public const uint BN_CLICKED = 0, EN_CHANGE = 0x300;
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

    public static AFX_MSGMAP_ENTRY ON_MESSAGE<T>(uint message, delegate*<T*, uint, int, int> fn) where T : unmanaged => Entry(message, 0, 0, AfxSig_lwl, (nint)fn);

    public static AFX_MSGMAP_ENTRY ON_WM_SIZE<T>(delegate*<T*, uint, int, int, void> fn) where T : unmanaged => Entry(WM_SIZE, 0, 0, AfxSig_vwii, (nint)fn);

    public static AFX_MSGMAP_ENTRY ON_WM_TIMER<T>(delegate*<T*, uint, void> fn) where T : unmanaged => Entry(WM_TIMER, 0, 0, AfxSig_vw, (nint)fn);

    public static AFX_MSGMAP_ENTRY ON_WM_CREATE<T>(delegate*<T*, tagCREATESTRUCTW*, int> fn) where T : unmanaged => Entry(WM_CREATE, 0, 0, AfxSig_is, (nint)fn);

    public static AFX_MSGMAP_ENTRY ON_WM_CLOSE<T>(delegate*<T*, void> fn) where T : unmanaged => Entry(WM_CLOSE, 0, 0, AfxSig_vv, (nint)fn);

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
                }
                return true;
            }
        }
        return false;
    }
}
