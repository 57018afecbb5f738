// Stand-in for the host's entry point and message loop. Main calls the program's AppInitInstance,
// then reads standard input, one message a line, as a user would act on the window:
//   NAME [int ...]   calls Module.NAME on the live object of its first parameter's type, the
//                    rest of the line filling the other parameters (a CPoint* takes two ints,
//                    a CString result none: its text is printed after the call)
//   type ID TEXT     types TEXT into control ID of the open dialog or page
//   ok, cancel       presses those buttons of the open dialog
//   timer            delivers one timer tick
// After each line it prints what the line changed, repaints the invalidated windows through the
// program's paint and writes the main window to screen.bmp. At the end of input it returns
// AppExitInstance's value.
using System;
using System.Linq;
using System.Reflection;
using System.Globalization;

internal unsafe partial class Module
{
    internal static CPetCTViewerApp* theApp;

    public static int Main(string[] args)
    {
        Start(args);
        while (Step()) {
        }
        return AppExitInstance(theApp);
    }

    /// <summary>Makes the command line and the app, and runs AppInitInstance.</summary>
    internal static int Start(string[] args)
    {
        __argc = args.Length + 1;
        __argv = (sbyte**)@new((uint)(4 * __argc));
        __argv[0] = CStr("Program");
        for (int n = 0; n < args.Length; n++) {
            __argv[n + 1] = CStr(args[n]);
        }
        theApp = (CPetCTViewerApp*)@new((uint)sizeof(CPetCTViewerApp));
        int ok = AppInitInstance(theApp);
        Flush($"AppInitInstance => {ok}");
        return ok;
    }

    /// <summary>Reads and carries out one line; false at the end of input.</summary>
    internal static bool Step()
    {
        string line = input.ReadLine();
        if (line == null) {
            if (modal != null) {
                modal.result = 2;
            }
            return false;
        }
        string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) {
            return true;
        }
        string said = "";
        Wnd dlg = modal ?? lastDialog;
        try {
            if (words[0] == "type") {
                Wnd c = WndOf(WindowGetDlgItem((CWnd*)dlg.obj, int.Parse(words[1])));
                SetText(c, string.Join(" ", words.Skip(2)));
                int sel = c.items.IndexOf(c.text);
                c.cursel = sel >= 0 ? sel : c.cursel;
            }
            else if (words[0] == "ok") {
                if (Virtual(modal.obj, 2) == null) {
                    DialogOnOK((CDialog*)modal.obj);
                }
            }
            else if (words[0] == "cancel") {
                DialogEndDialog((CDialog*)modal.obj, 2);
            }
            else if (words[0] == "timer") {
                foreach (Wnd w in windows.Where(w => w.timer != 0).ToList()) {
                    Virtual(w.obj, 4, (uint)w.timer);
                }
            }
            else {
                said = Call(words);
            }
        }
        catch (Exception e) when (!(e is DdxFailed)) {
            said = "error: " + (e.InnerException ?? e).ToString();
        }
        Flush(said);
        return true;
    }

    static string Call(string[] words)
    {
        MethodInfo m = typeof(Module).GetMethod(words[0], BindingFlags.Public | BindingFlags.Static);
        ParameterInfo[] ps = m.GetParameters();
        var args = new object[ps.Length];
        ATL.CStringT* text = null;
        int word = 1;
        for (int n = 0; n < ps.Length; n++) {
            Type t = ps[n].ParameterType;
            if (t == typeof(CPoint*)) {
                int* p = (int*)@new((uint)sizeof(CPoint));
                p[0] = int.Parse(words[word++]);
                p[1] = int.Parse(words[word++]);
                args[n] = (IntPtr)p;
            }
            else if (t == typeof(sbyte*)) {
                args[n] = (IntPtr)CStr(words[word++]);
            }
            else if (t == typeof(ATL.CStringT*)) {
                // A CString of its own for a result, whose text is printed after the call.
                text = (ATL.CStringT*)@new((uint)sizeof(ATL.CStringT));
                args[n] = (IntPtr)text;
            }
            else if (t.IsPointer) {
                Type e = t.GetElementType();
                // Commands go to the view, its document (CView's m_pDocument at +80) or the app.
                nint obj = e == typeof(CWnd) ? (nint)theView : live.TryGetValue(e, out nint o) ? o : 0;
                if (e == typeof(CPetCTViewerDoc) || e == typeof(CDocument)) {
                    obj = *(nint*)((byte*)theView + 80);
                }
                if (e == typeof(CPetCTViewerApp) || e == typeof(CWinApp)) {
                    obj = (nint)theApp;
                }
                args[n] = (IntPtr)(void*)obj;
            }
            else {
                args[n] = Convert.ChangeType(words[word++], t, CultureInfo.InvariantCulture);
            }
        }
        Wnd target = ps.Length > 0 ? WndOf((void*)(IntPtr)args[0]) : null;
        if (target != null && target.dialog && modal == null) {
            lastDialog = target;
        }
        object r = m.Invoke(null, args);
        if (text != null) {
            return $"=> {Str(*(void**)text)}";
        }
        return r == null ? "" : r is Pointer ? $"=> {(int)Pointer.Unbox(r)}" : $"=> {r}";
    }

    /// <summary>Prints what changed, repaints and writes screen.bmp.</summary>
    internal static void Flush(string said)
    {
        Wnd main = windows.FirstOrDefault(w => w.parent == 0 && w.cls != null);
        CDC* screen = main == null ? null : DcCreate(main.cx, main.cy);
        bool painted = false;
        foreach (Wnd w in windows.Where(w => w.invalid && screen != null)) {
            w.invalid = false;
            painted |= Virtual(w.obj, 3, (IntPtr)screen) != null;
        }
        foreach (string s in log) {
            Console.WriteLine("  " + s);
        }
        log.Clear();
        if (said != "") {
            Console.WriteLine(said);
        }
        if (painted) {
            WriteBmp(SurfaceOf(screen), "screen.bmp");
            Console.WriteLine("  painted screen.bmp");
        }
        DcDelete(screen);
    }
}
