/*
 * Checks the view's display mapping, window setting, palette, layouts, image choice, rotation,
 * frames, slice keys, mouse annotations and sizing on a CT and a PT opened together. Open makes
 * both files in a fresh folder and runs the given lines. Level reads a grey level straight from
 * one pane's device context, while Screen paints the whole view into a new 512x512 context and
 * returns an RGB integer. Most checks compare such levels, or ints at view offsets, before and
 * after a handler is called directly, so the order of calls within each test matters.
 */
using System.IO;
using Xunit;
using static Module;

public unsafe class ViewTests
{
    static CPetCTViewerView* V => Program.View;

    static readonly string[] clicks = { "ViewSetMouseModeOne", "ViewOnButtonDown 40 40 0", "ViewOnButtonUp 200 40 0", "ViewSetMouseModeTwo",
        "ViewOnButtonDown 40 80 0", "ViewOnButtonUp 40 80 0", "ViewSetMouseModeThree", "ViewOnButtonDown 8 8 0" };

    // A CT, then a PT of 64x64x4 valued x*10 + y + z*100 (0..993); panes are 256 wide, 4 a pixel.
    static CPetCTViewerView* Open(int frames, params string[] lines)
    {
        Program.Folder();
        // The CT varies only with row, from -630 on row 0 up to 0 on row 63.
        Program.Start(lines, Dicom.Write("ct.dcm", "CT", 64, 64, 4, (x, y, z) => y * 10 - 630), Dicom.Write("pt.dcm", "PT", 64, 64, 4, (x, y, z) => x * 10 + y + z * 100, frames));
        Program.Run();
        return V;
    }

    static void Lines(params string[] lines)
    {
        input = new StringReader(string.Join("\n", lines));
        Program.Run();
    }

    /// <summary>
    /// Pane n's device context pointer is at view byte 15676 + 4n.
    /// </summary>
    static int Level(int pane, int x, int y) => GetPixel(*(CDC**)((byte*)V + 15676 + pane * 4), x, y);

    static int At(int offset) => Program.Int(V, offset);

    static void Set(int offset, int value) => *(int*)((byte*)V + offset) = value;

    static int Screen(int x, int y)
    {
        // A new context is made for each call and deleted after the read, so every call paints
        // from scratch.
        CDC* dc = DcCreate(512, 512);
        ViewOnDraw(V, dc);
        int c = GetPixel(dc, x, y);
        DcDelete(dc);
        return c;
    }

    [Fact]
    public void DisplayMapping()
    {
        var v = Open(1, "ViewOnPreset2");
        // At 4 screen pixels a pixel, pane x 80 is image column 20 and x 240 is column 60.
        Assert.Equal(103, Level(0, 80, 0));
        Assert.Equal(255, Level(0, 240, 0));
        // Column 60 drops from 255 to 0 with the int at 22556 set and a render. ViewOnApplyOn
        // gives the same result on its own, leaving column 20 at 103, and ViewOnApplyOff undoes
        // it.
        Set(22556, 1);
        ViewRender(v);
        Assert.Equal(0, Level(0, 240, 0));
        Set(22556, 0);
        ViewOnApplyOn(v);
        Assert.Equal(0, Level(0, 240, 0));
        Assert.Equal(103, Level(0, 80, 0));
        ViewOnApplyOff(v);
        Assert.Equal(255, Level(0, 240, 0));
        ViewSetWindowLevel(v, 0.5f, 0.5f, 0);
        Assert.Equal(0.5001f, Program.Float(v, 22536));
        // Projection column 32, slice 3: its max 683 lies 63 deep, shaded in render mode two only,
        // which the paint renders.
        *(float*)((byte*)v + 17024) = 4f;
        ViewOnRenderModeTwo(v);
        Assert.Equal(5 * 0x010101, Screen(384, 255));
        // With the int at 23032 set, pane 2 reads 176 at (128, 255), and render modes one, three
        // and four leave it there.
        Set(23032, 1);
        ViewRender(v);
        Assert.Equal(176, Level(2, 128, 255));
        ViewOnRenderModeOne(v);
        Assert.Equal(176, Level(2, 128, 255));
        ViewOnRenderModeThree(v);
        ViewOnRenderModeFour(v);
        ViewRender(v);
        Assert.Equal(176, Level(2, 128, 255));
    }

    [Fact]
    public void WindowSetting()
    {
        var v = Open(1, "ViewOnFusionLayoutFour", "ViewOnOtherButtonDown 300 10 1", "ViewOnPreset4");
        Assert.Equal(255, Level(1, 0, 128));
        ViewSetBandFilter(v, 1, 1);
        Assert.Equal(0, Level(1, 0, 128));
        Assert.Equal(51, Level(0, 80, 0));
        ViewOnSelectCommand(v);
        ViewOnPreset3(v);
        Assert.Equal(255, Level(2, 128, 255));
        ViewResetWindow(v, 2);
        Assert.Equal(176, Level(2, 128, 255));
        // Once the other button is released, preset 6 takes pane 0 to 0, and ViewOnReset returns
        // it to 51.
        Lines("ViewOnOtherButtonUp 10 10 0", "ViewOnPreset6");
        Assert.Equal(0, Level(0, 80, 0));
        ViewOnReset(v);
        Assert.Equal(51, Level(0, 80, 0));
    }

    [Fact]
    public void PaletteAndInvert()
    {
        var v = Open(1);
        Assert.Equal(0x333333, Screen(80, 0));
        *((byte*)v + 17084 + 51 * 3) = 255;
        // The palette holds 3 bytes per level, starting at view byte 17084. Setting the first byte
        // of level 51 (17084 + 153) to 255 makes that grey paint as 0xFF3333.
        Assert.Equal(0xFF3333, Screen(80, 0));
        ViewResetGrayPalette(v);
        Assert.Equal(0x333333, Screen(80, 0));
        // Inverting maps level 51 to 255 - 51 = 204, which is 0xCC.
        ViewToggleInvert(v);
        Assert.Equal(0xCCCCCC, Screen(80, 0));
    }

    [Fact]
    public void Layouts()
    {
        var v = Open(1, "ViewOnFusionLayoutFour");
        Wnd fusion = Program.Control(gGetActiveFrame(), 32771);
        Assert.Equal(1, fusion.enabled);
        Assert.Equal(130 * 0x010101, Screen(256, 128));
        Assert.Equal(0x333333, Screen(336, 256));
        Assert.Equal(176 * 0x010101, Screen(128, 511));
        // Turning fusion off disables frame control 32771. The single layout then paints 176 at
        // (384, 255) and leaves (336, 256) black.
        ViewSetFusion(v, 0);
        Assert.Equal(0, fusion.enabled);
        ViewOnSingleLayout(v);
        Assert.Equal(176 * 0x010101, Screen(384, 255));
        Assert.Equal(0, Screen(336, 256));
        ViewOnFusionLayout(v);
        Assert.Equal(130 * 0x010101, Screen(256, 128));
        ViewSetFusion(v, 1);
        // Turning fusion on sets to 4 the same int, 15696, that a bookmark restore sets to 1.
        Assert.Equal(4, At(15696));
    }

    [Fact]
    public void ImagesAndSwap()
    {
        var v = Open(2, "ViewOnSelectSecondImage");
        Assert.Equal(0, Level(0, 80, 0));
        Assert.Equal(0, Program.Control(gGetActiveFrame(), 32772).enabled);
        ViewOnSelectFirstImage(v);
        Assert.Equal(51, Level(0, 80, 0));
        Assert.Equal(2, ViewGetImageForView(v, 1));
        // Setting the view ints at 22792 to 1 and 22724 to 3 moves view 1's image from 2 to 5.
        Set(22792, 1);
        Set(22724, 3);
        Assert.Equal(5, ViewGetImageForView(v, 1));
        Assert.Equal(1, ViewSwapImageIndex(v, 4));
        // For 64 rows, row 1 gives 0 and row 70 gives 63, the last valid row.
        Assert.Equal(0, ViewGetShiftedRow(v, 1, 64));
        Assert.Equal(63, ViewGetShiftedRow(v, 70, 64));
        ViewRender(v);
        Assert.Equal(0, Level(0, 80, 0));
    }

    [Fact]
    public void Rotation()
    {
        var v = Open(2, "ViewOnFramePrevious", "ViewOnRotatePrevious");
        Assert.Equal(31, At(17008));
        ViewOnRotateNext(v);
        // flat is pane 2's level after one step forward. A quarter turn must raise it by more than
        // 50, and reset plus a render must give exactly flat again.
        int flat = Level(2, 64, 255);
        ViewOnRotateQuarter(v);
        Assert.True(Level(2, 64, 255) > flat + 50);
        ViewOnRotateReset(v);
        ViewRender(v);
        Assert.Equal(flat, Level(2, 64, 255));
        // Rotation is stopped for the first timer tick and started for the last two, and the int
        // at 17008 ends at 2.
        Lines("ViewOnStopRotation", "timer", "ViewOnStartRotation", "timer", "timer");
        Assert.Equal(2, At(17008));
    }

    [Fact]
    public void Frames()
    {
        var v = Open(2, "ViewOnFramePrevious");
        Assert.Equal(1, At(22460));
        Assert.Equal(103, Level(0, 80, 0));
        Set(23008, 2);
        ViewRenderProjection(v);
        Assert.Equal(0, Level(2, 128, 128));
        // A tick, cine on, another tick and sync on bring 22460 back to 0 and pane 0 to 51, and
        // set the int at 22732 to 1.
        Lines("timer", "ViewToggleCine", "timer", "ViewToggleSync");
        Assert.Equal(0, At(22460));
        Assert.Equal(51, Level(0, 80, 0));
        Assert.Equal(1, At(22732));
        // 40 is the Windows down-arrow key code, here with a repeat count of 3, placed between the
        // loads.
        Lines("DocOnLoadNext", "DocOnLoadNext", "ViewOnKeyDown 40 3 0", "DocOnLoadNext");
        Assert.Equal(1, At(22464));
    }

    [Fact]
    public void Slices()
    {
        var v = Open(1, "ViewOnNextIfEnabled");
        Assert.Equal(77, Level(0, 80, 0));
        Assert.Equal(1, At(22468));
        Assert.Equal(1, ViewGetImageValue(v, 0));
        Set(22572, 1);
        ViewOnPreviousIfEnabled(v);
        Assert.Equal(1, At(22464));
        Set(22572, 0);
        // Key codes are Windows virtual keys: 40 down, 38 up, 39 right and 17 Ctrl. Down with
        // repeat 2 reaches 3, and Up while Ctrl is held reaches 0.
        ViewOnKeyDown(v, 40, 2, 0);
        Assert.Equal(3, At(22464));
        ViewOnKeyDown(v, 17, 1, 0);
        ViewOnKeyDown(v, 38, 1, 0);
        Assert.Equal(0, At(22464));
        ViewOnKeyUp(v, 17, 1, 0);
        // With the ints at 22952 and 22956 set to 1 and 100000, two Right presses with no key-up
        // between move 22464 from 0 only to 1, despite a repeat count of 5. After ViewOnKeyUp, the
        // next press reaches 2.
        Set(22952, 1);
        Set(22956, 100000);
        ViewOnKeyDown(v, 39, 5, 0);
        ViewOnKeyDown(v, 39, 5, 0);
        Assert.Equal(1, At(22464));
        ViewOnKeyUp(v, 39, 1, 0);
        ViewOnKeyDown(v, 39, 5, 0);
        Assert.Equal(2, At(22464));
    }

    [Fact]
    public void Mouse()
    {
        var v = Open(1, clicks);
        byte* img = (byte*)Program.Doc + 112;
        // The measurement record starts with the pane points divided by 4, so (40, 40) and (200,
        // 40) become (10, 10) and (50, 10).
        int* m = *(int**)(img + 60);
        Assert.Equal(new[] { 10, 10, 50, 10, 0, 0 }, new[] { m[0], m[1], m[2], m[3], m[4], m[5] });
        // Along row 10 at slice 0, the PT values x*10 + y run from 110 at column 10 to 510 at
        // column 50. Their largest, mean and smallest are 510, 310 and 110.
        Assert.Equal(new[] { 510f, 310f, 110f }, new[] { ((float*)m)[6], ((float*)m)[7], ((float*)m)[8] });
        // The click at (40, 80) gives one marker at (10, 20); a list length of 16 bytes minus 16
        // leaves 0, so there is exactly one.
        Assert.Equal(new[] { 10, 20, 0 }, new[] { (*(int**)(img + 76))[0], (*(int**)(img + 76))[1], *(int*)(img + 80) - *(int*)(img + 76) - 16 });
        // The click at (8, 8) gives one 144-byte text at (2, 2).
        Assert.Equal(new[] { 2, 2, 144 }, new[] { (*(int**)(img + 120))[0], (*(int**)(img + 120))[1], *(int*)(img + 124) - *(int*)(img + 120) });
        // Pressing the other button with flag 2, then ViewOnSelectCommand, leaves the int at 22720
        // at 0.
        Lines("ViewOnOtherButtonDown 300 10 2", "ViewOnSelectCommand");
        Assert.Equal(0, At(22720));
        Set(22520, 1);
        // Hit-test codes are the Windows ones: 1 (HTCLIENT) returns 1, and 2 (HTCAPTION) returns
        // 0.
        Assert.Equal(1, ViewOnSetCursor(v, null, 1, 0));
        Assert.Equal(0, ViewOnSetCursor(v, null, 2, 0));
    }

    [Fact]
    public void OverlayAndSize()
    {
        var v = Open(1, clicks);
        Lines("ViewToggleOverlay", "ViewToggleCursorInfo");
        // With the overlay on, the marker at pane (40, 80) paints green; with the overlay off
        // again, the same point shows grey 30.
        Assert.Equal(0x00FF00, Screen(40, 80));
        // Cursor info: the value at the point last pressed, (2, 2).
        Assert.Contains("text \"22\" at 8,8", log);
        // The measurement from (40, 40) to (200, 40) paints yellow along its row, at 120 and at
        // 204. Below it, (204, 58) turns yellow once showMin is 1.
        Assert.Equal(0xFFFF00, Screen(120, 40));
        Assert.Equal(0xFFFF00, Screen(204, 40));
        Assert.NotEqual(0xFFFF00, Screen(204, 58));
        showMin = 1;
        Assert.Equal(0xFFFF00, Screen(204, 58));
        showMin = 0;
        Lines("ViewToggleOverlay");
        Assert.Equal(30 * 0x010101, Screen(40, 80));
        Set(22632, 1);
        // Resizing to 600 by 400 clears the int at 22632 and gives a horizontal margin of 100 and
        // a caption height of 97.
        ViewOnSize(v, 0, 600, 400);
        Assert.Equal(0, At(22632));
        Assert.Equal(100, ViewGetHorizontalMargin(v));
        Assert.Equal(97, ViewGetCaptionHeight(v));
        Assert.True(ViewGetDeviceContext(v, 0) != null);
        // Pane 0 has a device context after the resize but none once the fusion layout is chosen.
        ViewOnFusionLayout(v);
        Assert.True(ViewGetDeviceContext(v, 0) == null);
    }
}
