// Stand-in for the 32-bit Windows heap behind the C++ runtime's operator new/delete and malloc/free.
// Every native object lives in one arena mapped below 2 GiB, so that a pointer kept in a 4-byte
// slot as `int` turns back into the same pointer on a 64-bit Mono. Blocks are zero-filled.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public static unsafe partial class Mfc
{
    const long ArenaSize = 512L << 20;
    static byte* s_arenaBase, s_arenaTop, s_arenaEnd;
    static readonly object s_heapLock = new object();
    static readonly Dictionary<uint, Stack<IntPtr>> s_freeBlocks = new Dictionary<uint, Stack<IntPtr>>();

    [DllImport("libc", SetLastError = true)]
    static extern IntPtr mmap(IntPtr addr, UIntPtr length, int prot, int flags, int fd, IntPtr offset);

    static void MapArena()
    {
        const int ProtReadWrite = 3, MapPrivateAnonymousNoReserve = 0x02 | 0x20 | 0x4000, MapFixedNoReplace = 0x100000;
        for (long address = 0x10000000; address + ArenaSize < 0x80000000L; address += 0x10000000)
        {
            IntPtr p = mmap((IntPtr)address, (UIntPtr)(ulong)ArenaSize, ProtReadWrite, MapPrivateAnonymousNoReserve | MapFixedNoReplace, -1, IntPtr.Zero);
            if ((long)p == address)
            {
                s_arenaBase = s_arenaTop = (byte*)p;
                s_arenaEnd = s_arenaBase + ArenaSize;
                return;
            }
        }
        throw new OutOfMemoryException("no address range below 2 GiB is free for the 32-bit arena");
    }

    // Each block carries its size in the 8 bytes before it, so that free() and the unsized delete find it.
    public static void* malloc(uint size)
    {
        lock (s_heapLock)
        {
            if (s_arenaBase == null)
            {
                MapArena();
            }
            uint rounded = (size + 15u) & ~15u;
            byte* block;
            if (s_freeBlocks.TryGetValue(rounded, out Stack<IntPtr> stack) && stack.Count > 0)
            {
                block = (byte*)stack.Pop();
                for (uint i = 0; i < rounded; i += 8)
                {
                    *(long*)(block + i) = 0;
                }
            }
            else
            {
                if (s_arenaTop + rounded + 16 > s_arenaEnd)
                {
                    throw new OutOfMemoryException("the 32-bit arena is full");
                }
                block = s_arenaTop + 16;
                s_arenaTop += rounded + 16;
            }
            *(uint*)(block - 8) = rounded;
            return block;
        }
    }

    public static void free(void* p)
    {
        if (p == null)
        {
            return;
        }
        lock (s_heapLock)
        {
            uint rounded = *(uint*)((byte*)p - 8);
            if (!s_freeBlocks.TryGetValue(rounded, out Stack<IntPtr> stack))
            {
                s_freeBlocks[rounded] = stack = new Stack<IntPtr>();
            }
            stack.Push((IntPtr)p);
        }
    }

    public static void* @new(uint size) => malloc(size);

    public static void delete(void* p) => free(p);

    public static void delete(void* p, uint size) => free(p);

    // Text in the arena: CString slots and window texts hold a pointer to NUL-terminated UTF-16.
    public static char* AllocText(string text)
    {
        char* p = (char*)malloc((uint)(text.Length + 1) * 2u);
        for (int i = 0; i < text.Length; i++)
        {
            p[i] = text[i];
        }
        return p;
    }
}
