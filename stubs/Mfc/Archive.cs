// Stand-in for MFC's CArchive over a CFile, CPlex and the archive exceptions. The archive reads
// and writes a real file: what it writes, it reads back; reading past the end throws endOfFile.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

[StructLayout(LayoutKind.Explicit, Size = 64)]
public unsafe struct CArchive
{
    public const int store = 0, load = 1;
    [FieldOffset(24)] public int m_nMode;
    [FieldOffset(28)] public int m_pFile;

    public void Write(void* lpBuf, uint nMax)
    {
        fixed (CArchive* self = &this) Mfc.Write(self, lpBuf, nMax);
    }

    public uint Read(void* lpBuf, uint nMax)
    {
        fixed (CArchive* self = &this) return Mfc.Read(self, lpBuf, nMax);
    }
}

public class CArchiveException : Exception
{
    public const int endOfFile = 3;
    public readonly int m_cause;

    public CArchiveException(int cause, string fileName) : base($"archive exception {cause} {fileName}") => m_cause = cause;
}

public class CInvalidArgException : Exception
{
}

public static unsafe partial class Mfc
{
    public static void AfxThrowArchiveException(int cause, char* lpszArchiveName) => throw new CArchiveException(cause, lpszArchiveName == null ? "" : new string(lpszArchiveName));

    public static void AfxThrowArchiveException(int cause, int lpszArchiveName) => AfxThrowArchiveException(cause, (char*)lpszArchiveName);

    public static void AfxThrowInvalidArgException() => throw new CInvalidArgException();

    // CFile + CArchive(&file, mode): the file stream is held by a GCHandle (a gcroot) in the archive.
    public static void ArchiveOpen(CArchive* ar, string path, int nMode)
    {
        FileStream file = nMode == CArchive.load ? new FileStream(path, FileMode.Open, FileAccess.Read) : new FileStream(path, FileMode.Create, FileAccess.Write);
        ar->m_nMode = nMode;
        ar->m_pFile = (int)(IntPtr)GCHandle.Alloc(file);
    }

    static FileStream File(CArchive* ar) => (FileStream)GCHandle.FromIntPtr((IntPtr)ar->m_pFile).Target;

    public static void ArchiveClose(CArchive* ar)
    {
        GCHandle h = GCHandle.FromIntPtr((IntPtr)ar->m_pFile);
        ((FileStream)h.Target).Dispose();
        h.Free();
        ar->m_pFile = 0;
    }

    public static void Write(CArchive* ar, void* lpBuf, uint nMax)
    {
        byte[] buffer = new byte[nMax];
        Marshal.Copy((IntPtr)lpBuf, buffer, 0, (int)nMax);
        File(ar).Write(buffer, 0, (int)nMax);
    }

    public static uint Read(CArchive* ar, void* lpBuf, uint nMax)
    {
        byte[] buffer = new byte[nMax];
        int total = 0, n;
        while (total < nMax && (n = File(ar).Read(buffer, total, (int)nMax - total)) > 0)
        {
            total += n;
        }
        Marshal.Copy(buffer, 0, (IntPtr)lpBuf, total);
        return (uint)total;
    }

    static void ReadExactly(CArchive* ar, void* lpBuf, uint nMax)
    {
        if (Read(ar, lpBuf, nMax) != nMax)
        {
            AfxThrowArchiveException(CArchiveException.endOfFile, null);
        }
    }

    public static void StoreInt(CArchive* ar, int value) => Write(ar, &value, 4u);

    public static void StoreLong(CArchive* ar, long value) => Write(ar, &value, 8u);

    public static void LoadInt(CArchive* ar, int* value) => ReadExactly(ar, value, 4u);

    public static void LoadLong(CArchive* ar, long* value) => ReadExactly(ar, value, 8u);

    // CArchive::WriteCount / ReadCount
    public static void WriteCount(CArchive* ar, uint count) => StoreInt(ar, (int)count);

    public static uint ReadCount(CArchive* ar)
    {
        int count;
        LoadInt(ar, &count);
        return (uint)count;
    }

    // operator<< / operator>> for CStringW: the length in characters, then UTF-16.
    public static void StoreString(CArchive* ar, CString* s)
    {
        byte[] text = Encoding.Unicode.GetBytes(CString.Get(s));
        StoreInt(ar, text.Length / 2);
        fixed (byte* p = text)
        {
            if (text.Length > 0)
            {
                Write(ar, p, (uint)text.Length);
            }
        }
    }

    public static void LoadString(CArchive* ar, CString* s)
    {
        int length;
        LoadInt(ar, &length);
        char* text = stackalloc char[length + 1];
        ReadExactly(ar, text, (uint)length * 2u);
        CString.Set(s, new string(text, 0, length));
    }

    // CArchive::IsStoring, and operator<< or operator>> by that direction, as a Serialize writes them
    public static bool IsStoring(CArchive* ar) => (ar->m_nMode & 1) == 0;

    public static void Serialize(CArchive* ar, int* value)
    {
        if (IsStoring(ar)) StoreInt(ar, *value); else LoadInt(ar, value);
    }

    public static void Serialize(CArchive* ar, bool* value)
    {
        int flag = *value ? 1 : 0;
        Serialize(ar, &flag);
        *value = flag != 0;
    }

    public static void Serialize(CArchive* ar, CString* value)
    {
        if (IsStoring(ar)) StoreString(ar, value); else LoadString(ar, value);
    }

    // CStringList: texts kept in a CList's 4-byte elements; Serialize writes the count, then each text.
    public static void ListAddString(CList* list, string text) => CString.Set((CString*)(ListAddTail(list, 0) + 8), text);

    public static string[] ListGetStrings(CList* list)
    {
        string[] texts = new string[list->m_nCount];
        int i = 0;
        for (CList.CNode* node = list->m_pNodeHead; node != null; node = node->pNext)
        {
            texts[i++] = CString.Get((CString*)&node->data);
        }
        return texts;
    }

    public static void SerializeStringList(CArchive* ar, CList* list)
    {
        if (IsStoring(ar))
        {
            WriteCount(ar, (uint)list->m_nCount);
            for (CList.CNode* node = list->m_pNodeHead; node != null; node = node->pNext)
            {
                StoreString(ar, (CString*)&node->data);
            }
            return;
        }
        for (uint count = ReadCount(ar); count > 0; count--)
        {
            LoadString(ar, (CString*)(ListAddTail(list, 0) + 8));
        }
    }

    // A CFile and a CArchive on it for one object's Serialize; a load that cannot read the file answers false.
    public static bool SerializeFile<T>(string path, int nMode, T* obj, delegate*<T*, CArchive*, void> serialize) where T : unmanaged
    {
        CArchive* ar = (CArchive*)malloc((uint)sizeof(CArchive));
        try
        {
            ArchiveOpen(ar, path, nMode);
            serialize(obj, ar);
            return true;
        }
        catch (Exception e) when (nMode == CArchive.load && (e is CArchiveException || e is IOException))
        {
            return false;
        }
        finally
        {
            if (ar->m_pFile != 0)
            {
                ArchiveClose(ar);
            }
            free(ar);
        }
    }

    // CPlex::FreeDataChain: frees a list's chain of node blocks (each block: next block, then nodes).
    public static void FreeDataChain(int pBlocks)
    {
        while (pBlocks != 0)
        {
            int next = *(int*)pBlocks;
            free((void*)pBlocks);
            pBlocks = next;
        }
    }

    // CList::AddTail for a list of 4-byte elements: each node (next, prev, data) comes from a
    // CPlex block chained at +20, so that RemoveAll frees it with FreeDataChain.
    public static int ListAddTail(void* list, int data)
    {
        int* block = (int*)malloc(16u);
        block[0] = *(int*)((byte*)list + 20);
        *(int*)((byte*)list + 20) = (int)block;
        int* node = block + 1;
        node[1] = *(int*)((byte*)list + 8);
        node[2] = data;
        if (node[1] != 0)
        {
            *(int*)node[1] = (int)node;
        }
        else
        {
            *(int*)((byte*)list + 4) = (int)node;
        }
        *(int*)((byte*)list + 8) = (int)node;
        *(int*)((byte*)list + 12) += 1;
        return (int)node;
    }
}
