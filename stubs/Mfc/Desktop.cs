// Stand-in for the screen, mouse and keyboard: the typed-command desktop. Each line of input is one
// action of the person using the program; what the program shows is printed. The message loop
// dispatches posted messages first and reads the next line when none is waiting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;

public static unsafe class Desktop
{
    public static TextReader Input = Console.In;
    public static TextWriter Output = Console.Out;

    static readonly object s_lock = new object();
    static readonly Queue<tagMSG> s_posted = new Queue<tagMSG>();
    static readonly Queue<string> s_lines = new Queue<string>();
    static Thread s_reader, s_uiThread;
    static bool s_endOfInput, s_quit;
    static DateTime s_waitEnd;

    public static void Print(string line)
    {
        lock (s_lock)
        {
            Output.WriteLine(line);
            Output.Flush();
        }
    }

    public static void Post(tagMSG msg)
    {
        lock (s_lock)
        {
            s_posted.Enqueue(msg);
            Monitor.PulseAll(s_lock);
        }
    }

    // WM_TIMER is posted only while none for the same timer waits, as Windows does.
    public static void PostTimer(int hWnd, uint nIDEvent)
    {
        lock (s_lock)
        {
            if (!s_posted.Any(m => m.hwnd == hWnd && m.message == Mfc.WM_TIMER && m.wParam == nIDEvent))
            {
                // This queues the timer in arrival order among other posts, whereas Windows hands
                // WM_TIMER out only when no posted message or input is waiting.
                Post(new tagMSG { hwnd = hWnd, message = Mfc.WM_TIMER, wParam = nIDEvent });
            }
        }
    }

    /// <summary>
    /// nExitCode is ignored here, where Windows returns it as WM_QUIT's wParam; only the quit flag
    /// is set, which ends Loop.
    /// </summary>
    public static void PostQuitMessage(int nExitCode)
    {
        lock (s_lock)
        {
            s_quit = true;
            Monitor.PulseAll(s_lock);
        }
    }

    // PeekMessage(PM_REMOVE) for the program's queue; another thread has no windows, so its queue is empty.
    public static bool PeekMessage(out tagMSG msg)
    {
        lock (s_lock)
        {
            // A posted message whose code is 0 reads as none here, whereas Windows PeekMessage
            // also returns WM_NULL; no window filter or message range is taken.
            msg = s_posted.Count > 0 && (s_uiThread == null || s_uiThread == Thread.CurrentThread) ? s_posted.Dequeue() : default;
            return msg.message != 0;
        }
    }

    public static void DispatchMessage(tagMSG msg)
    {
        if (msg.message >= Mfc.WM_USER)
        {
            Print($"hwnd {msg.hwnd} <- message {msg.message} wParam {msg.wParam} lParam {msg.lParam}");
        }
        else if (msg.message == Mfc.WM_TIMER)
        {
            Print($"hwnd {msg.hwnd} <- WM_TIMER {msg.wParam}");
        }
        // The lParam of a WM_TIMER is never called as a timer procedure, as Windows
        // DispatchMessage does; every message goes to SendMessageW and any result is dropped.
        Mfc.SendMessageW(msg.hwnd, msg.message, msg.wParam, msg.lParam);
    }

    // Dispatches the messages waiting now.
    public static void PumpMessages()
    {
        while (PeekMessage(out tagMSG msg))
        {
            DispatchMessage(msg);
        }
    }

    // The message loop (CWinThread::Run, or a modal dialog's): runs until done() or the end of input.
    public static void RunLoop(Func<bool> done)
    {
        StartReader();
        s_uiThread = Thread.CurrentThread;
        Loop(done);
    }

    static void Loop(Func<bool> done)
    {
        while (!done())
        {
            tagMSG msg = default;
            string line = null;
            lock (s_lock)
            {
                // a typed `wait` holds the next line back until its time is over, in whichever loop runs then
                TimeSpan left;
                while (!s_quit && s_posted.Count == 0 && ((left = s_waitEnd - DateTime.UtcNow) > TimeSpan.Zero || (s_lines.Count == 0 && !s_endOfInput)))
                {
                    Monitor.Wait(s_lock, left > TimeSpan.Zero ? left : Timeout.InfiniteTimeSpan);
                }
                if (s_quit || (s_posted.Count == 0 && s_lines.Count == 0))
                {
                    s_quit = true;
                    return;
                }
                if (s_posted.Count > 0)
                {
                    msg = s_posted.Dequeue();
                }
                else
                {
                    line = s_lines.Dequeue();
                }
            }
            if (line != null)
            {
                Execute(line);
            }
            else
            {
                DispatchMessage(msg);
            }
        }
    }

    static void StartReader()
    {
        if (s_reader != null)
        {
            return;
        }
        TextReader input = Input;
        s_reader = new Thread(() =>
        {
            string line;
            while ((line = input.ReadLine()) != null)
            {
                lock (s_lock)
                {
                    s_lines.Enqueue(line);
                    Monitor.PulseAll(s_lock);
                }
            }
            lock (s_lock)
            {
                s_endOfInput = true;
                Monitor.PulseAll(s_lock);
            }
        }) { IsBackground = true };
        s_reader.Start();
    }

    // For tests: a new desktop with no windows, messages or input.
    public static void Reset(TextReader input, TextWriter output)
    {
        lock (s_lock)
        {
            Input = input;
            Output = output;
            s_posted.Clear();
            s_lines.Clear();
            s_reader = s_uiThread = null;
            s_endOfInput = s_quit = false;
            s_waitEnd = default;
        }
        Mfc.ResetWindows();
    }

    static Wnd Control(string id)
    {
        Wnd active = Mfc.ActiveWindow;
        Wnd c = active == null ? null : Find(active.Handle, int.Parse(id));
        if (c == null)
        {
            Print($"no control {id} in the active window");
        }
        else if (!c.Enabled || !c.Visible)
        {
            Print($"control {id} is disabled or hidden");
            return null;
        }
        return c;
    }

    static Wnd Find(int hParent, int id)
    {
        foreach (Wnd c in Mfc.Children(hParent).Where(w => w.Visible))
        {
            Wnd found = c.Id == id ? c : Find(c.Handle, id);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    static void Notify(Wnd c, uint code) => Mfc.SendMessageW(c.Parent, Mfc.WM_COMMAND, (code << 16) | (uint)(c.Id & 0xFFFF), c.Handle);

    // One typed line: one action of the person at the screen.
    public static void Execute(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        Print("> " + line.Trim());
        try
        {
            Act(words);
        }
        catch (FormatException)
        {
            Print("an ID or MS is a number");
        }
    }

    static void Act(string[] words)
    {
        Wnd c;
        switch (words[0])
        {
            case "windows":
                foreach (Wnd top in Mfc.TopLevelWindows())
                {
                    PrintTree(top, "");
                }
                break;
            case "click" when words.Length == 2 && Mfc.ActiveWindow != null && (words[1] == "1" || words[1] == "2") && Find(Mfc.ActiveWindow.Handle, int.Parse(words[1])) == null:
                // Enter and Esc: IDOK and IDCANCEL, also where the dialog has no such button
                Mfc.SendMessageW(Mfc.ActiveWindow.Handle, Mfc.WM_COMMAND, uint.Parse(words[1]), 0);
                break;
            case "click" when words.Length == 2:
                if ((c = Control(words[1])) != null)
                {
                    Notify(c, Mfc.BN_CLICKED);
                }
                break;
            case "type" when words.Length >= 2:
                if ((c = Control(words[1])) != null)
                {
                    // The whole text is set at once with one EN_CHANGE, where typing into a
                    // Windows edit control sends one for each change.
                    c.Text = words.Length == 3 ? words[2] : "";
                    Notify(c, Mfc.EN_CHANGE);
                }
                break;
            case "menu" when words.Length == 2:
                if (Mfc.ActiveWindow != null)
                {
                    Mfc.SendMessageW(Mfc.ActiveWindow.Handle, Mfc.WM_COMMAND, uint.Parse(words[1]) & 0xFFFF, 0);
                }
                break;
            case "check" when words.Length == 3:
                if ((c = Control(words[1])) != null)
                {
                    c.Check = int.Parse(words[2]);
                    // Every sibling radio of the same kind is cleared, not just those in the
                    // WS_GROUP run as a Windows auto radio button does.
                    foreach (Wnd other in Mfc.Children(c.Parent).Where(w => c.Check == 1 && w != c && w.Kind == c.Kind && c.Kind.StartsWith("radio")))
                    {
                        other.Check = 0;
                    }
                    Notify(c, Mfc.BN_CLICKED);
                }
                break;
            case "select" when words.Length == 3:
                if ((c = Control(words[1])) != null)
                {
                    c.Selection = int.Parse(words[2]) < c.Items.Count ? int.Parse(words[2]) : -1;
                    Notify(c, Mfc.CBN_SELCHANGE);
                }
                break;
            case "date" when words.Length == 3:
                if ((c = Control(words[1])) != null)
                {
                    // No notification reaches the parent, whereas a Windows date picker sends
                    // DTN_DATETIMECHANGE through WM_NOTIFY when its date changes.
                    c.Text = DateTime.ParseExact(words[2], "yyyy-MM-dd", null).ToString("yyyy-MM-dd");
                }
                break;
            case "copydata" when words.Length >= 3:
                CopyData(string.Join(" ", words.Skip(1)).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
                break;
            case "close":
                // the window's Close box: WM_SYSCOMMAND SC_CLOSE
                if (Mfc.ActiveWindow != null)
                {
                    Mfc.SendMessageW(Mfc.ActiveWindow.Handle, Mfc.WM_SYSCOMMAND, Mfc.SC_CLOSE, 0);
                }
                break;
            case "wait" when words.Length == 2:
                s_waitEnd = DateTime.UtcNow.AddMilliseconds(int.Parse(words[1]));
                break;
            default:
                Print("commands: windows, click ID, check ID 0|1, select ID N, type ID TEXT, date ID YYYY-MM-DD, menu ID, close, wait MS, copydata DWDATA SIZE [OFFSET:TYPE=VALUE]...");
                break;
        }
    }

    // Another program's WM_COPYDATA to the main window: a zeroed block of SIZE bytes with the given
    // fields (u32, i32 or NUL-terminated UTF-16 wstr) at their offsets.
    static void CopyData(string[] args)
    {
        uint size = uint.Parse(args[1]);
        byte* data = (byte*)Mfc.malloc(size);
        foreach (string field in args.Skip(2))
        {
            string[] parts = field.Split(new[] { ':', '=' }, 3);
            int offset = int.Parse(parts[0]);
            if (parts.Length != 3 || offset < 0 || offset + (parts[1] == "wstr" ? 2 * parts[2].Length + 2 : 4) > size)
            {
                Print($"the field {field} does not fit: OFFSET:TYPE=VALUE within SIZE, TYPE u32, i32 or wstr");
                return;
            }
            if (parts[1] == "wstr")
            {
                for (int i = 0; i < parts[2].Length; i++)
                {
                    ((char*)(data + offset))[i] = parts[2][i];
                }
            }
            else
            {
                *(int*)(data + offset) = parts[1] == "u32" ? (int)uint.Parse(parts[2]) : int.Parse(parts[2]);
            }
        }
        tagCOPYDATASTRUCT* cds = (tagCOPYDATASTRUCT*)Mfc.malloc((uint)sizeof(tagCOPYDATASTRUCT));
        cds->dwData = (int)uint.Parse(args[0]);
        cds->cbData = size;
        cds->lpData = (int)data;
        CWinApp* app = (CWinApp*)Mfc.AfxGetApp();
        // wParam is 0 here, where Windows passes the sending window's handle.
        int result = Mfc.SendMessageW(((CWnd*)app->m_pMainWnd)->m_hWnd, Mfc.WM_COPYDATA, 0, (int)cds);
        Print($"copydata {args[0]} answered {result}");
    }

    static void PrintTree(Wnd w, string indent)
    {
        string state = (w.Enabled ? "enabled" : "disabled") + (w.Visible ? "" : " hidden");
        string items = w.Items.Count == 0 ? "" : " items [" + string.Join("; ", w.Items.Select(i => i.Replace('\t', '|'))) + "]";
        Print($"{indent}hwnd {w.Handle} id {w.Id} {w.Kind} \"{w.Text}\" {state} check {w.Check} sel {w.Selection} rect ({w.X},{w.Y},{w.Cx},{w.Cy}){items}");
        foreach (Wnd c in Mfc.Children(w.Handle))
        {
            PrintTree(c, indent + "  ");
        }
    }
}
