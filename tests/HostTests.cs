/*
 * Checks the program as a host and its thin platform wrappers: a full run as a separate Mono
 * process, exit handling, profile settings kept across restarts, BSTR release, time conversions
 * and a progress bar. Apart from the process run, each test starts the program in this process
 * with Program.Start or calls a Module function directly. Results are then read from memory, from
 * the log, or from printed output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;
using static Module;

public unsafe class HostTests
{
    [Fact]
    public void StartsOnAFileTakesALineAndExitsWithExitInstanceValue()
    {
        // Folder returns the new folder and also makes it current. The child process below starts
        // there, because UseShellExecute is false and no working directory is set, and screen.bmp
        // is looked for there too.
        string pt = Dicom.Write("a.dcm", "PT", 8, 8, 2, (x, y, z) => x * y, folder: Program.Folder());
        // Runs this test assembly itself as the program under a 32-bit Mono, with the PT path as
        // its only argument.
        var run = Process.Start(new ProcessStartInfo("/opt/mono32/bin/mono", $"\"{typeof(Module).Assembly.Location}\" \"{pt}\"") {
            RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false });
        run.StandardInput.WriteLine("ViewOnRotateNext");
        // Closing standard input ends the scripted lines. Output is read to the end before
        // WaitForExit so that a full output pipe cannot hold the child.
        run.StandardInput.Close();
        run.StandardOutput.ReadToEnd();
        run.WaitForExit();
        Assert.Equal(0, run.ExitCode);
        // 512 * 512 * 3 = 786432 bytes is the pixel data alone of a 512x512 picture at three bytes
        // a pixel, so the file must hold more than that.
        Assert.True(new FileInfo("screen.bmp").Length > 512 * 512 * 3);

        Program.Start(new string[0]);
        *(int*)((byte*)theApp + 164) = 7;
        // A nonzero int at byte 164 of the app is closed on exit and logged as "handle 7 closed";
        // with 0 there, nothing is logged.
        Assert.Equal(0, AppExitInstance(theApp));
        Assert.Contains("handle 7 closed", log);
        log.Clear();
        *(int*)((byte*)theApp + 164) = 0;
        AppExitInstance(theApp);
        Assert.Empty(log);
    }

    [Fact]
    public void SettingsComeBackAlsoAfterARestart()
    {
        Program.Folder();
        // Program.Start does not change the folder, so both starts share one and the second start
        // reads what the first wrote. size ends as 6 because the later write replaces 5, and keys
        // never written give back the defaults passed, 1 and "x".
        Program.Start(new[] { "AppWriteProfileString name dicom", "AppWriteProfileInt size 5", "AppWriteProfileInt size 6" });
        Program.Run();
        Program.Start(new[] { "AppGetProfileString name x", "AppGetProfileInt size 1", "AppGetProfileInt other 1", "AppGetProfileString other x" });
        Assert.Contains("=> dicom\n=> 6\n=> 1\n=> x\n", Program.RunPrinted());
    }

    [Fact]
    public void StringsAndDates()
    {
        IntPtr bstr = Marshal.StringToBSTR("text");
        // A CComBSTR is passed as the address of the single BSTR pointer it holds.
        ComBstrDestruct((ATL.CComBSTR*)&bstr);

        // The SYSTEMTIME fields are year, month, day of week, day, hour, minute, second and
        // milliseconds. Day of week, day and hour are expected in local time for the same instant,
        // while year, month, minute and second are expected as written; a time of -1 is refused
        // with false.
        long time = new DateTimeOffset(2026, 3, 4, 5, 6, 7, TimeSpan.Zero).ToUnixTimeSeconds();
        short* st = stackalloc short[8];
        Assert.True(TimeGetAsSystemTime((ATL.CTime*)&time, (_SYSTEMTIME*)st));
        DateTime local = DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime;
        Assert.Equal(new short[] { 2026, 3, (short)local.DayOfWeek, (short)local.Day, (short)local.Hour, 6, 7, 0 },
            new[] { st[0], st[1], st[2], st[3], st[4], st[5], st[6], st[7] });
        time = -1;
        Assert.False(TimeGetAsSystemTime((ATL.CTime*)&time, (_SYSTEMTIME*)st));

        double* a = stackalloc double[2], b = stackalloc double[2], span = stackalloc double[2];
        *a = 1.5;
        *b = -1.25;
        // OLE date -1.25 counts as one day back plus six hours forward, -0.75 in linear terms. The
        // span is therefore 1.5 + 0.75 = 2.25, not 2.75, and the int after the span's double is 0.
        OleDateTimeSubtract((ATL.COleDateTime*)a, (ATL.COleDateTimeSpan*)span, (ATL.COleDateTime*)b);
        Assert.Equal(2.25, *span);
        Assert.Equal(0, *(int*)(span + 1));
        *a = 3615898.0;
        *b = 0;
        // 3615898 days lies past the last valid OLE date, so that int becomes 1.
        OleDateTimeSubtract((ATL.COleDateTime*)a, (ATL.COleDateTimeSpan*)span, (ATL.COleDateTime*)b);
        Assert.Equal(1, *(int*)(span + 1));
    }

    [Fact]
    public void ProgressControl()
    {
        Program.Start(new string[0]);
        CProgressCtrl* bar = (CProgressCtrl*)WindowGetDlgItem(theView, 1200);
        // SetStep returns the previous step, already 10, and StepIt returns the old position: 0,
        // then 10. The third step goes from 20 to 30, past the maximum of 25, so the position
        // wraps to 5.
        ProgressSetRange(bar, 0, 25);
        Assert.Equal(10, ProgressSetStep(bar, 10));
        Assert.Equal(0, ProgressStepIt(bar));
        Assert.Equal(10, ProgressStepIt(bar));
        ProgressStepIt(bar);
        Assert.Equal(5, WndOf(bar).pos);
    }
}
