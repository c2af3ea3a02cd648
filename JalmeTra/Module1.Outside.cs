// The names this part uses for members of MFC, BCGControlBar, ATL and the C++/CLI runtime (stubs/Mfc),
// and the runtime's module state.
using System.Runtime.InteropServices;

internal partial class Module1
{
    // a name the part's own `delete` would otherwise hide
    internal static unsafe void delete(void* p, uint size) => Mfc.delete(p, size);

    // CArchive operators for a double
    internal static unsafe void StoreDouble(CArchive* ar, double value) => StoreLong(ar, *(long*)&value);
    /// <summary>
    /// Reads the eight bytes into the double unchanged, mirroring StoreDouble.
    /// </summary>
    internal static unsafe void LoadDouble(CArchive* ar, double* value) => LoadLong(ar, (long*)value);

    // C++/CLI runtime: gcroot<String^>, the default domain, the module's state
    internal static unsafe void GcrootAssign(gcroot* root, string value)
    {
        GCHandle handle = GCHandle.FromIntPtr((System.IntPtr)root->handle);
        handle.Target = value;
    }
    /// <summary>
    /// After Free, the stored handle must not be used again.
    /// </summary>
    internal static unsafe void GcrootDestructor(gcroot* root) => GCHandle.FromIntPtr((System.IntPtr)root->handle).Free();
    internal static unsafe gcroot* GcrootConstruct(gcroot* root)
    {
        // The handle starts with a null target. GcrootAssign sets it later, and GcrootDestructor
        // frees it once.
        root->handle = (int)(System.IntPtr)GCHandle.Alloc(null);
        return root;
    }
    internal static bool HasPerProcess() => true;
    internal static bool HasNative() => false;
    internal static unsafe void DefaultDomainInitialize() => DefaultDomainDoNothing(null);
    internal static unsafe void UninitializeDefaultDomain()
    {
        if (NeedsUninitialization())
        {
            _UninitializeDefaultDomain(null);
        }
    }
    internal static int DomainInitialized, DomainUninitialized, InitializedVtables, InitializedNative, InitializedPerProcess, InitializedPerAppDomain, AllDomainsCount;
    internal static bool IsDefaultDomain, DefaultDomainEntered, DefaultInitializedPerProcess, InitializedNativeFromCCTOR, DefaultInitializedNative;
}
