// Stand-in for MFC and Win32 user calls: a table of windows by handle (small ints from 1), each
// with its object, parent, control id, text, check state, enabled and shown state, and what was
// sent to it; dialogs with UpdateData running the object's own DoDataExchange; DDX/DDV with the
// messages a user sees; the combo, spin, progress and button messages; timers; profile values kept
// in a file (profile.ini in the working folder). Every change is logged for the message loop.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

internal unsafe partial class Module
{
    internal class Wnd
    {
        public int handle, parent, id, check, enabled = 1, shown = 1, cx, cy;
        public int timer, image, lower, upper = 100, pos, step = 10, cursel = -1, result = -1;
        public nint obj;
        public Type cls;
        public string text = "";
        public bool invalid, dialog;
        public List<string> items = new List<string>();
        public override string ToString() => $"{(cls != null ? cls.Name : "control " + id)} (window {handle})";
    }

    internal static List<Wnd> windows = new List<Wnd>();
    internal static List<string> log = new List<string>();
    /// <summary>The program's objects by class, as the message loop addresses them.</summary>
    internal static Dictionary<Type, nint> live = new Dictionary<Type, nint>();
    internal static TextReader input = Console.In;
    internal static Wnd modal, lastDialog;
    static int focus, cursor, quitCode;
    static void* moduleState;

    internal static void Log(string s)
    {
        log.Add(s);
    }

    internal static Wnd WndOf(void* obj)
    {
        int h = obj == null ? 0 : *(int*)((byte*)obj + 28);
        return h > 0 && h <= windows.Count ? windows[h - 1] : null;
    }

    static Wnd WndOf(int handle)
    {
        return handle > 0 && handle <= windows.Count ? windows[handle - 1] : null;
    }

    /// <summary>Creates the window of a program object of class cls, a child of parent, cx by cy.</summary>
    public static int WndCreate(CWnd* self, Type cls, CWnd* parent, int id, int cx, int cy)
    {
        var w = new Wnd { handle = windows.Count + 1, obj = (nint)self, cls = cls, id = id, cx = cx, cy = cy };
        w.parent = parent == null ? 0 : *(int*)((byte*)parent + 28);
        windows.Add(w);
        *(int*)((byte*)self + 28) = w.handle;
        if (cls != null) {
            live[cls] = (nint)self;
            Log($"created {w}");
        }
        return w.handle;
    }

    /// <summary>Creates a modeless dialog or page and runs its OnInitDialog.</summary>
    public static int DialogCreate(CDialog* self, Type cls, CWnd* parent)
    {
        WndCreate((CWnd*)self, cls, parent, 0, 0, 0);
        lastDialog = WndOf(self);
        lastDialog.dialog = true;
        return Virtual((nint)self, 1) is int r ? r : DefaultInit(self);
    }

    static int DefaultInit(CDialog* self)
    {
        DialogOnInitDialog(self);
        return 1;
    }

    /// <summary>Runs a dialog modally: its OnInitDialog, then the message loop until it ends.</summary>
    public static int DialogDoModal(CDialog* self, Type cls)
    {
        Wnd outer = modal;
        DialogCreate(self, cls, null);
        modal = WndOf(self);
        modal.result = -1;
        while (modal.result == -1 && Step()) {
        }
        int result = modal.result;
        modal.shown = 0;
        *(int*)((byte*)self + 28) = 0;
        live.Remove(cls);
        Log($"{cls.Name} closed with {result}");
        modal = outer;
        return result;
    }

    /// <summary>
    /// Calls the program's virtual function at slot for the object, through Module.vtbl, and gives
    /// its value (the method for a void one); null when the class does not override it.
    /// </summary>
    internal static object Virtual(nint obj, int slot, params object[] args)
    {
        Wnd w = WndOf((void*)obj);
        if (w == null || w.cls == null || !vtbl.TryGetValue(w.cls, out string[] names) || names.Length <= slot || names[slot] == null) {
            return null;
        }
        MethodInfo m = typeof(Module).GetMethod(names[slot]);
        var all = new object[] { (IntPtr)obj }.Concat(args).ToArray();
        try {
            return m.Invoke(null, all) ?? m;
        }
        catch (TargetInvocationException e) {
            throw e.InnerException;
        }
    }

    class DdxFailed : Exception { }

    static void DdxFail(string message)
    {
        sbyte* text = CStr(message);
        AfxMessageBox(text);
        delete(text);
        throw new DdxFailed();
    }

    /// <summary>Shows a message to the user; OK (1).</summary>
    public static int AfxMessageBox(sbyte* text)
    {
        Log("message: " + Str(text));
        return 1;
    }

    /// <summary>GetDlgItem: the control, made on first use.</summary>
    public static CWnd* WindowGetDlgItem(CWnd* dlg, int id)
    {
        int parent = *(int*)((byte*)dlg + 28);
        Wnd w = windows.FirstOrDefault(c => c.parent == parent && c.id == id && c.cls == null && parent != 0);
        if (w == null) {
            CWnd* c = (CWnd*)@new((uint)sizeof(CWnd));
            WndCreate(c, null, dlg, id, 0, 0);
            w = WndOf(c);
        }
        return (CWnd*)w.obj;
    }

    /// <summary>Sets a control's text, logging a change.</summary>
    internal static void SetText(Wnd w, string text)
    {
        if (w.text != text) {
            w.text = text;
            Log($"{w} of {WndOf(w.parent)} text \"{text}\"");
        }
    }

    static Wnd Control(CDataExchange* pDX, int id)
    {
        return WndOf(WindowGetDlgItem(*(CWnd**)((byte*)pDX + 4), id));
    }

    static bool Saving(CDataExchange* pDX)
    {
        return *(int*)pDX != 0;
    }

    public static void WindowCheckDlgButton(CWnd* dlg, int id, uint check)
    {
        Wnd w = WndOf(WindowGetDlgItem(dlg, id));
        w.check = (int)check;
        Log($"{w} of {WndOf(dlg)} checked {check}");
    }

    /// <summary>ShowWindow: nonzero when it was shown.</summary>
    public static int WindowShowWindow(CWnd* wnd, int cmd)
    {
        Wnd w = WndOf(wnd);
        int was = w.shown;
        w.shown = cmd != 0 ? 1 : 0;
        if (was != w.shown) {
            Log($"{w} {(cmd != 0 ? "shown" : "hidden")}");
        }
        return was;
    }

    /// <summary>EnableWindow: nonzero when it was disabled.</summary>
    public static int WindowEnableWindow(CWnd* wnd, int enable)
    {
        Wnd w = WndOf(wnd);
        int was = w.enabled;
        w.enabled = enable != 0 ? 1 : 0;
        if (was != w.enabled) {
            Log($"{w} {(enable != 0 ? "enabled" : "disabled")}");
        }
        return was == 0 ? 1 : 0;
    }

    /// <summary>SetFocus: the window that had the focus.</summary>
    public static int WindowSetFocus(CWnd* wnd)
    {
        int was = focus;
        focus = *(int*)((byte*)wnd + 28);
        Log($"focus {WndOf(focus)}");
        return was == 0 ? 0 : (int)WndOf(was).obj;
    }

    /// <summary>UpdateData: runs the object's DoDataExchange; 0 when a DDX or DDV check failed.</summary>
    public static int WindowUpdateData(CWnd* wnd, int save)
    {
        CDataExchange* dx = (CDataExchange*)@new((uint)sizeof(CDataExchange));
        *(int*)dx = save;
        *(CWnd**)((byte*)dx + 4) = wnd;
        try {
            Virtual((nint)wnd, 0, (IntPtr)dx);
            return 1;
        }
        catch (DdxFailed) {
            return 0;
        }
        finally {
            delete(dx);
        }
    }

    public static void DialogOnInitDialog(CDialog* dlg)
    {
        WindowUpdateData((CWnd*)dlg, 0);
    }

    public static void DialogOnOK(CDialog* dlg)
    {
        if (WindowUpdateData((CWnd*)dlg, 1) != 0) {
            DialogEndDialog(dlg, 1);
        }
    }

    public static void DialogEndDialog(CDialog* dlg, int result)
    {
        WndOf(dlg).result = result;
    }

    public static void DialogDestruct(CDialog* dlg)
    {
        Wnd w = WndOf(dlg);
        if (w != null) {
            w.shown = 0;
            *(int*)((byte*)dlg + 28) = 0;
        }
    }

    public static int PropertyPageOnSetActive(CPropertyPage* page)
    {
        return WindowUpdateData((CWnd*)page, 0);
    }

    public static int GdiObjectAttach(CGdiObject* obj, void* handle)
    {
        *(int*)((byte*)obj + 4) = (int)handle;
        return handle == null ? 0 : 1;
    }

    /// <summary>CWnd::Default: the default handling of the current message does nothing here.</summary>
    public static int WindowDefault(CWnd* wnd)
    {
        return 0;
    }

    public static int DocumentOnNewDocument(CDocument* doc)
    {
        *(int*)((byte*)doc + 68) = 0;
        return 1;
    }

    /// <summary>CWinApp::ExitInstance: the code the message loop ended with.</summary>
    public static int WinAppExitInstance(CWinApp* app)
    {
        return quitCode;
    }

    public static void* AfxGetModuleState()
    {
        if (moduleState == null) {
            moduleState = @new(16);
            *(int*)((byte*)moduleState + 12) = Environment.CurrentManagedThreadId;
        }
        return moduleState;
    }

    public static void DDX_Text(CDataExchange* pDX, int id, int* value)
    {
        Wnd w = Control(pDX, id);
        if (!Saving(pDX)) {
            SetText(w, (*value).ToString());
        }
        else if (int.TryParse(w.text.Trim(), out int v)) {
            *value = v;
        }
        else {
            DdxFail("Please enter an integer.");
        }
    }

    public static void DDX_Text(CDataExchange* pDX, int id, float* value)
    {
        Wnd w = Control(pDX, id);
        if (!Saving(pDX)) {
            SetText(w, (*value).ToString("G6", CultureInfo.InvariantCulture));
        }
        else if (float.TryParse(w.text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out float v)) {
            *value = v;
        }
        else {
            DdxFail("Please enter a number.");
        }
    }

    public static void DDX_Text(CDataExchange* pDX, int id, ATL.CStringT* value)
    {
        Wnd w = Control(pDX, id);
        if (!Saving(pDX)) {
            SetText(w, Str(*(void**)value));
        }
        else {
            sbyte* s = CStr(w.text);
            CStringSetString((ATL.CSimpleStringT*)value, s, w.text.Length);
            delete(s);
        }
    }

    public static void DDX_Check(CDataExchange* pDX, int id, int* value)
    {
        Wnd w = Control(pDX, id);
        if (!Saving(pDX)) {
            w.check = *value;
        }
        else {
            *value = w.check;
        }
    }

    /// <summary>Gives wnd the handle of the control.</summary>
    public static void DDX_Control(CDataExchange* pDX, int id, CWnd* wnd)
    {
        if (*(int*)((byte*)wnd + 28) == 0) {
            Wnd w = Control(pDX, id);
            *(int*)((byte*)wnd + 28) = w.handle;
        }
    }

    public static void DDV_MinMaxInt(CDataExchange* pDX, int value, int min, int max)
    {
        if (Saving(pDX) && (value < min || value > max)) {
            DdxFail($"Please enter an integer between {min} and {max}.");
        }
    }

    public static void DDV_MinMaxFloat(CDataExchange* pDX, float* value, float min, float max)
    {
        if (Saving(pDX) && (*value < min || *value > max)) {
            DdxFail($"Please enter a number between {min.ToString(CultureInfo.InvariantCulture)} and {max.ToString(CultureInfo.InvariantCulture)}.");
        }
    }

    public static int InvalidateRect(int hwnd, int rect, int erase)
    {
        Wnd w = WndOf(hwnd);
        if (w == null) {
            return 0;
        }
        w.invalid = true;
        return 1;
    }

    public static int InvalidateRect(HWND__* hwnd, void* rect, int erase)
    {
        return InvalidateRect((int)hwnd, (int)rect, erase);
    }

    public static int SendMessageA(HWND__* hwnd, uint msg, uint wParam, int lParam)
    {
        return SendMessageA((int)hwnd, msg, wParam, lParam);
    }

    public static int SendMessageA(int hwnd, uint msg, uint wParam, int lParam)
    {
        Wnd w = WndOf(hwnd);
        Log($"{w} message {msg} {wParam} {lParam}");
        int was;
        switch (msg) {
            case 323u: // CB_ADDSTRING
                w.items.Add(Str((void*)lParam));
                return w.items.Count - 1;
            case 327u: // CB_GETCURSEL
                return w.cursel;
            case 334u: // CB_SETCURSEL
                w.cursel = wParam < (uint)w.items.Count ? (int)wParam : -1;
                w.text = w.cursel >= 0 ? w.items[w.cursel] : "";
                return w.cursel;
            case 1125u: // UDM_SETRANGE: upper in the low word, lower in the high word
                w.upper = (short)lParam;
                w.lower = (short)(lParam >> 16);
                return 0;
            case 247u: // BM_SETIMAGE
                was = w.image;
                w.image = lParam;
                return was;
            case 1025u: // PBM_SETRANGE: lower in the low word, upper in the high word
                was = (w.upper << 16) | (w.lower & 0xFFFF);
                w.lower = (short)lParam;
                w.upper = (short)(lParam >> 16);
                return was;
            case 1028u: // PBM_SETSTEP
                was = w.step;
                w.step = (int)wParam;
                return was;
            case 1029u: // PBM_STEPIT: past the upper end it starts over from the lower
                was = w.pos;
                w.pos += w.step;
                if (w.pos > w.upper) {
                    w.pos = w.lower + (w.pos - w.upper);
                }
                return was;
        }
        return 0;
    }

    public static int CloseHandle(void* handle)
    {
        Log($"handle {(int)handle} closed");
        return handle == null ? 0 : 1;
    }

    public static HICON__* SetCursor(HICON__* cursorHandle)
    {
        int was = cursor;
        cursor = (int)cursorHandle;
        Log($"cursor {cursor}");
        return (HICON__*)was;
    }

    /// <summary>The stand-in display: 1024 by 768, captions 22 high.</summary>
    public static int GetSystemMetrics(int index)
    {
        switch (index) {
            case 0: return 1024;
            case 1: return 768;
            case 4: return 22;
        }
        return 0;
    }

    public static int SetTimer(HWND__* hwnd, int id, int elapse)
    {
        WndOf((int)hwnd).timer = id;
        return id;
    }

    static string ProfileKey(int section, sbyte* entry)
    {
        return Str((void*)section) + "\t" + Str(entry) + "\t";
    }

    static string ProfileGet(string key)
    {
        string line = File.Exists("profile.ini") ? File.ReadAllLines("profile.ini").LastOrDefault(l => l.StartsWith(key)) : null;
        return line?.Substring(key.Length);
    }

    static int ProfileSet(string key, string value)
    {
        File.AppendAllText("profile.ini", key + value + "\n");
        return 1;
    }

    public static ATL.CStringT* WinAppGetProfileString(CWinApp* app, ATL.CStringT* result, int section, sbyte* entry, sbyte* def)
    {
        *(int*)result = 0;
        string v = ProfileGet(ProfileKey(section, entry)) ?? Str(def);
        sbyte* s = CStr(v);
        CStringSetString((ATL.CSimpleStringT*)result, s, v.Length);
        delete(s);
        return result;
    }

    public static uint WinAppGetProfileInt(CWinApp* app, int section, sbyte* entry, int def)
    {
        return int.TryParse(ProfileGet(ProfileKey(section, entry)), out int v) ? (uint)v : (uint)def;
    }

    public static int WinAppWriteProfileString(CWinApp* app, int section, sbyte* entry, sbyte* value)
    {
        return ProfileSet(ProfileKey(section, entry), Str(value));
    }

    public static int WinAppWriteProfileInt(CWinApp* app, int section, sbyte* entry, int value)
    {
        return ProfileSet(ProfileKey(section, entry), value.ToString());
    }

    /// <summary>SetDlgItemInt: the value as the text of control id of the dialog.</summary>
    public static int SetDlgItemInt(HWND__* hDlg, int id, uint value, int signed)
    {
        Wnd w = WndOf(WindowGetDlgItem((CWnd*)WndOf((int)hDlg).obj, id));
        SetText(w, signed != 0 ? ((int)value).ToString() : value.ToString());
        return 1;
    }
}
