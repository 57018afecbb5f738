// Test helpers: start the program as its entry point does, with the lines a user would type.
using System;
using System.IO;
using System.Linq;
using Xunit;
using static Module;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static unsafe class Program
{
    /// <summary>
    /// Starts the program in a fresh folder with the files named (made there by the caller) and the
    /// lines it will read; gives the folder.
    /// </summary>
    public static string Start(string[] lines, params string[] files)
    {
        windows.Clear();
        live.Clear();
        surfaces.Clear();
        log.Clear();
        modal = lastDialog = null;
        onTop = showMin = showMean = framesLocked = 0;
        input = new StringReader(string.Join("\n", lines));
        Assert.Equal(1, Module.Start(files));
        return Environment.CurrentDirectory;
    }

    /// <summary>Makes and enters a fresh working folder.</summary>
    public static string Folder()
    {
        string dir = Path.Combine(Path.GetTempPath(), "pet-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        Environment.CurrentDirectory = dir;
        return dir;
    }

    /// <summary>Carries out the lines given at the start, as the message loop does.</summary>
    public static void Run()
    {
        while (Step()) {
        }
    }

    /// <summary>Runs the lines given at the start and gives what the program printed.</summary>
    public static string RunPrinted()
    {
        TextWriter console = Console.Out;
        var said = new StringWriter();
        Console.SetOut(said);
        Run();
        Console.SetOut(console);
        return said.ToString();
    }

    public static CPetCTViewerView* View => (CPetCTViewerView*)theView;
    public static CPetCTViewerDoc* Doc => *(CPetCTViewerDoc**)((byte*)theView + 80);

    public static T* Page<T>() where T : unmanaged => (T*)live[typeof(T)];

    public static int Int(void* p, int offset) => *(int*)((byte*)p + offset);
    public static float Float(void* p, int offset) => *(float*)((byte*)p + offset);

    /// <summary>The control of a window of the program, by id.</summary>
    public static Wnd Control(void* wnd, int id) => WndOf(WindowGetDlgItem((CWnd*)wnd, id));
}
