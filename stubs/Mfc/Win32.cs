// Stand-in for the Win32 and OLE calls the parts make outside windows: files, named mutexes (a
// lock file each, so that a second process, or a second holder in this one, sees it taken),
// handles, VARIANTs and the MFC exceptions that report them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;

public class CMemoryException : Exception
{
}

public class COleException : Exception
{
    public readonly int m_sc;

    public COleException(int sc) : base($"OLE error 0x{sc:X8}") => m_sc = sc;
}

public static unsafe partial class Mfc
{
    public const int ERROR_ALREADY_EXISTS = 183;
    static int s_lastError;
    static readonly Dictionary<int, FileStream> s_mutexes = new Dictionary<int, FileStream>();
    static int s_lastMutex;

    public static int GetLastError() => s_lastError;

    public static int CopyFileW(string lpExistingFileName, string lpNewFileName, int bFailIfExists)
    {
        try
        {
            System.IO.File.Copy(lpExistingFileName, lpNewFileName, bFailIfExists == 0);
            return 1;
        }
        catch (IOException)
        {
            return 0;
        }
    }

    // CreateMutexW: the mutex is made, or opened with ERROR_ALREADY_EXISTS when someone holds it.
    public static int CreateMutexW(void* lpMutexAttributes, int bInitialOwner, string lpName)
    {
        string path = Path.Combine(Path.GetTempPath(), "mutex-" + lpName);
        lock (s_mutexes)
        {
            int handle = ++s_lastMutex;
            try
            {
                FileStream held = new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                try
                {
                    held.Lock(0, 1); // a lock that another process sees; the share mode covers this one
                }
                catch (IOException)
                {
                    held.Dispose();
                    throw;
                }
                s_mutexes[handle] = held;
                s_lastError = 0;
            }
            catch (IOException)
            {
                s_mutexes[handle] = null;
                s_lastError = ERROR_ALREADY_EXISTS;
            }
            return handle;
        }
    }

    public static int CloseHandle(void* hObject)
    {
        lock (s_mutexes)
        {
            if (!s_mutexes.TryGetValue((int)hObject, out FileStream held))
            {
                return 0;
            }
            held?.Dispose();
            s_mutexes.Remove((int)hObject);
            return 1;
        }
    }

    public static int VariantClear(tagVARIANT* pvarg)
    {
        pvarg->vt = 0;
        return 0;
    }

    public static void AfxThrowMemoryException() => throw new CMemoryException();

    public static void AfxThrowOleException(int sc) => throw new COleException(sc);

    // CArchive::WriteStringLength: here the length is one 4-byte count, as LoadString reads it.
    public static void AfxWriteStringLength(CArchive* ar, uint nLength, int bUnicode) => StoreInt(ar, (int)nLength);
}
