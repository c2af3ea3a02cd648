// Stand-in for the C++/CLI runtime's module start and exit (<CrtImplementationDetails>, mstartup):
// the managed atexit list, the exceptions a failed module start throws, the module uninitializer
// that runs the registered handlers when the process exits, and the CRT globals the parts read.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

// Win32 GUID (public, so that the parts do not see the framework's internal _GUID)
[StructLayout(LayoutKind.Sequential, Size = 16)]
public struct _GUID
{
    public uint Data1;
}

namespace CrtImplementationDetails
{
    // LanguageSupport holds one gcroot<String^>: the message of the step being run.
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct LanguageSupport
    {
        public int ErrorMessage;
    }

    public class ModuleLoadException : Exception
    {
        public ModuleLoadException(string message) : base(message)
        {
        }

        public ModuleLoadException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class ModuleLoadExceptionHandlerException : ModuleLoadException
    {
        public readonly Exception NestedException;

        public ModuleLoadExceptionHandlerException(string message, Exception innerException, Exception nestedException) : base(message, innerException) => NestedException = nestedException;
    }

    // Runs the modules' unload handlers, last registered first, once, when the process exits.
    public sealed class ModuleUninitializer
    {
        public static readonly ModuleUninitializer _ModuleUninitializer = new ModuleUninitializer();
        readonly Stack<EventHandler> m_handlers = new Stack<EventHandler>();

        ModuleUninitializer() => AppDomain.CurrentDomain.ProcessExit += (sender, e) => Uninitialize();

        public void AddHandler(EventHandler handler)
        {
            lock (m_handlers)
            {
                m_handlers.Push(handler);
            }
        }

        public void Uninitialize() => Mfc.CallLastFirst(m_handlers, handler => handler(null, EventArgs.Empty));
    }
}

public struct __clr_placement_new_t
{
}

public static unsafe partial class Mfc
{
    public static uint __scrt_native_dllmain_reason = uint.MaxValue;
    public static int __scrt_current_native_startup_state;
    static readonly Stack<IntPtr> s_atexit = new Stack<IntPtr>();

    // _atexit_m: a function to call when the appdomain's module exits.
    public static int _atexit_m(delegate*<void> function)
    {
        lock (s_atexit)
        {
            s_atexit.Push((IntPtr)function);
        }
        return 0;
    }

    // Calls the atexit functions, last registered first.
    public static void _app_exit_callback() => CallLastFirst(s_atexit, function => ((delegate*<void>)function)());

    // Takes each registered item off the stack, last first, and calls it outside the lock (it may register more).
    internal static void CallLastFirst<T>(Stack<T> registered, Action<T> call)
    {
        while (true)
        {
            T item;
            lock (registered)
            {
                if (registered.Count == 0)
                {
                    return;
                }
                item = registered.Pop();
            }
            call(item);
        }
    }

    // The native CRT's process exit: no native atexit functions or streams exist here.
    public static void _exit_callback()
    {
    }

    /// <summary>
    /// Empty in this stub. The CRT's _cexit runs the atexit functions and flushes the streams
    /// without ending the process.
    /// </summary>
    public static void _cexit()
    {
    }
}

namespace CrtImplementationDetails
{
    public enum Progress
    {
        NotStarted,
        Started,
        Finished
    }
}
