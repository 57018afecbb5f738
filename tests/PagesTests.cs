/*
 * Drives the property pages beside the view and several modal dialogs, covering measurements,
 * bookmarks, markers, floating text and volume settings. Each test starts on one 64x64x4 PT whose
 * every pixel is 100. The scripted lines run first; page handlers are then called directly and
 * checked through their controls, found by id, and through the annotation lists of set 0, read as
 * begin and end pointers. Program.Start resets the onTop, showMin, showMean and framesLocked
 * globals, so each test's toggles start from 0.
 */
using System.Linq;
using Xunit;
using static Module;

public unsafe class PagesTests
{
    static byte* Img => (byte*)Program.Doc + 112;
    /// <summary>
    /// A list in set 0 has begin and end pointers at vec + 4 and vec + 8. Their difference divided
    /// by the element size gives the count, so 80 bytes of 40-byte measurements is 2.
    /// </summary>
    static int Count(int vec, int size) => (Program.Int(Img, vec + 8) - Program.Int(Img, vec + 4)) / size;
    static Wnd C(void* dlg, int id) => Program.Control(dlg, id);
    static int[] Get(void* d, System.Func<Wnd, int> f, params int[] ids) => ids.Select(id => f(C(d, id))).ToArray();
    static void* F => gGetActiveFrame();
    /// <summary>
    /// Takes the newest window of class T, so after several dialogs of one kind the one opened last
    /// is used.
    /// </summary>
    static Wnd Last<T>() => windows.Last(w => w.cls == typeof(T));
    static void* O<T>() => (void*)Last<T>().obj;
    /// <summary>
    /// Gives the text of the control with that id among the children of the newest window of class
    /// T.
    /// </summary>
    static string Shown<T>(int id) => windows.First(w => w.parent == Last<T>().handle && w.id == id).text;

    static CPetCTViewerView* Start(string[] lines)
    {
        Program.Folder();
        // Every pixel is 100, so any statistic over a measured region reads 100.
        Program.Start(lines, Dicom.Write("pt.dcm", "PT", 64, 64, 4, (x, y, z) => 100));
        return Program.View;
    }

    [Fact]
    public void MeasurePageShowsAndRemovesMeasurements()
    {
        // In mouse mode one, each of the two press-and-release pairs adds one measurement.
        Start(new[] { "ViewSetMouseModeOne", "ViewOnButtonDown 20 20 0", "ViewOnButtonUp 40 30 0",
            "ViewOnButtonDown 10 10 0", "ViewOnButtonUp 30 30 0" });
        var p = Program.Page<CMeasure>();
        Program.Run();
        Assert.Equal(2, Count(56, 40));
        Assert.Equal(new[] { 100, 100, 100 }, Get(p, w => int.Parse(w.text), 1114, 1115, 1116));
        MeasureOnRemoveLast(p);
        Assert.Equal(1, Count(56, 40));
        Assert.Equal("0", C(p, 1114).text);
        MeasureOnRemoveAll(p);
        Assert.Equal(0, Count(56, 40));
        // Each flag starts at 0, so one toggle each sets it. Check boxes 1107, 1132 and 1106 show
        // all three once OnSetActive runs.
        MeasureToggleMin(p);
        MeasureToggleMean(p);
        MeasureToggleOnTop(p);
        MeasureOnSetActive(p);
        Assert.Equal(new[] { 1, 1, 1 }, Get(p, w => w.check, 1107, 1132, 1106));
    }

    [Fact]
    public void BookmarksStepAndPutTheirValuesBack()
    {
        // Two bookmarks are taken: window 0.2 and 0.6 before rotating, then 1.2 and 1 after
        // ViewOnRotateNext.
        var v = Start(new[] { "ViewSetWindowLevel 0.2 0.6 0", "BookmarkOnAdd", "ViewOnRotateNext", "ViewSetWindowLevel 1.2 1 0", "BookmarkOnAdd" });
        var p = Program.Page<CMyBookmark>();
        Program.Run();
        Assert.Equal("2", C(p, 1108).text);
        Assert.Equal(1, C(F, 32774).enabled);
        // BookmarkShowWindows clamps centre 1.1 and half-width -0.1.
        Assert.Equal(new[] { 1f, 0.5f, 0.0001f, 0.5f }, new[] { 132, 136, 144, 148 }.Select(o => Program.Float(p, o)));
        ViewOnFusionLayoutFour(v);
        // Previous brings back the second bookmark: the int at 17008 that the rotation advanced
        // reads 1, with 1.2 at 22532. It also sets 15696 back to 1 after the four-pane layout.
        // Next then brings back the first: 0, with 0.6 at 22536.
        BookmarkOnPrevious(p);
        Assert.Equal(new[] { 1, 1, 0 }, new[] { Program.Int(v, 17008), Program.Int(v, 15696), C(F, 32771).enabled });
        Assert.Equal(1.2f, Program.Float(v, 22532));
        BookmarkOnNext(p);
        Assert.Equal(0, Program.Int(v, 17008));
        Assert.Equal(0.6f, Program.Float(v, 22536));
        ViewScrollBack(v);
        Assert.Equal(1, Program.Int(v, 17008));
        BookmarkOnRemove(p);
        Assert.Equal("1", C(p, 1108).text);
        BookmarkOnAdd(p);
        // After RemoveAll, frame control 32774, enabled while bookmarks existed, is disabled.
        BookmarkOnRemoveAll(p);
        ViewScrollForward(v);
        Assert.Equal(0, C(F, 32774).enabled);
        BookmarkToggleMin(p);
        Assert.Equal(1, showMin);
    }

    [Fact]
    public void MarkerPageColoursCountAndMarkers()
    {
        // Colour 1 is chosen before the first marker and colour 3 before the second.
        Start(new[] { "ViewSetMouseModeTwo", "MarkerOnColour1", "ViewOnButtonDown 20 20 0", "MarkerOnColour3", "ViewOnButtonDown 30 30 0" });
        var p = Program.Page<CChinaMarker>();
        // The page is already built before Run: its four colour buttons carry images, control 1079
        // ranges from 1 to 50, and 1101 is shown.
        Assert.DoesNotContain(0, Get(p, w => w.image, 1030, 1031, 1032, 1033));
        Assert.Equal((1, 50), (C(p, 1079).lower, C(p, 1079).upper));
        Assert.Equal(1, C(p, 1101).shown);
        Program.Run();
        Assert.Equal(2, Count(72, 16));
        // Markers are 16-byte records from the pointer at set byte 76, so byte 12 of the second
        // record is at 28. They read 1 and 3, the colours chosen.
        Assert.Equal(new[] { 1, 3 }, new[] { 12, 28 }.Select(o => *(int*)(*(byte**)(Img + 76) + o)));
        // After colour 3 only 1104 is shown; colour 7 shows none of the four, and colour 0 shows
        // 1101.
        Assert.Equal(new[] { 0, 0, 0, 1 }, Get(p, w => w.shown, 1101, 1102, 1103, 1104));
        MarkerSelectColour(p, 7);
        Assert.Equal(7, Program.Int(p, 164));
        Assert.Equal(new int[4], Get(p, w => w.shown, 1101, 1102, 1103, 1104));
        MarkerOnColour0(p);
        Assert.Equal(1, C(p, 1101).shown);
        // UpdateData with 1 checks control 1016: 51 is refused and returns 0, while 50 is accepted
        // and stored at page byte 168.
        C(p, 1016).text = "51";
        Assert.Equal(0, WindowUpdateData((CWnd*)p, 1));
        C(p, 1016).text = "50";
        Assert.Equal(1, WindowUpdateData((CWnd*)p, 1));
        Assert.Equal(50, Program.Int(p, 168));
        MarkerOnRemoveLast(p);
        Assert.Equal(1, Count(72, 16));
        MarkerOnRemoveAll(p);
        Assert.Equal(0, Count(72, 16));
        MarkerToggleMin(p);
        MarkerToggleOnTop(p);
        MarkerOnSetActive(p);
        // Mean was not toggled here, and 1132 reads 0.
        Assert.Equal(new[] { 1, 0, 1 }, Get(p, w => w.check, 1107, 1132, 1106));
        MarkerToggleMean(p);
        Assert.Equal(1, showMean);
    }

    [Fact]
    public void FloatTextPagePlacesTheTypedText()
    {
        // Text typed into 1125 between the two OnSetActive calls ends up in the first placed text.
        // Text records are 144 bytes, with the string at byte 16.
        Start(new[] { "FloatTextOnSetActive", "type 1125 Hello", "FloatTextOnSetActive", "ViewSetMouseModeThree", "ViewOnButtonDown 20 20 0", "ViewOnButtonDown 30 30 0" });
        var p = Program.Page<CFloatText>();
        Program.Run();
        Assert.Equal(2, Count(116, 144));
        Assert.Equal("Hello", Str(*(byte**)(Img + 120) + 16));
        FloatTextOnRemoveLast(p);
        Assert.Equal(1, Count(116, 144));
        FloatTextOnRemoveAll(p);
        // RemoveLast on an empty list leaves the count at 0.
        FloatTextOnRemoveLast(p);
        Assert.Equal(0, Count(116, 144));
        FloatTextToggleOnTop(p);
        FloatTextToggleMin(p);
        FloatTextOnSetActive(p);
        Assert.Equal(new[] { 1, 1 }, Get(p, w => w.check, 1107, 1106));
    }

    [Fact]
    public void VolumePageHandsItsSettingsToTheView()
    {
        var v = Start(new string[0]);
        var p = Program.Page<CVolume>();
        Assert.Equal(new[] { 1, 0, 10, 10 }, Get(p, w => w.lower, 1105, 1079).Concat(Get(p, w => w.upper, 1105, 1079)));
        Assert.Equal(1, C(p, 1173).check);
        Assert.Equal(new[] { 0, 0 }, Get(p, w => w.enabled, 1179, 1017));
        // Kind 1 enables both 1179 and 1017. With framesLocked set, kind 2 enables only 1017, and
        // kind 0 later disables 1017.
        VolumeOnClickKind1(p);
        Assert.Equal(new[] { 1, 1 }, Get(p, w => w.enabled, 1179, 1017));
        framesLocked = 1;
        VolumeOnClickKind2(p);
        Assert.Equal(new[] { 0, 1 }, Get(p, w => w.enabled, 1179, 1017));
        // Image and depth edits go straight to the view: 2 to the int at 23008, and 1.5 to the
        // float at 17024.
        C(p, 1180).text = "2";
        VolumeOnImageChange(p);
        Assert.Equal(2, Program.Int(v, 23008));
        C(p, 1175).text = "1.5";
        VolumeOnDepthChange(p);
        Assert.Equal(1.5f, Program.Float(v, 17024));
        *(float*)((byte*)v + 17024) = 0.5f;
        // Refresh copies the view's depth back into the text box, here 0.5.
        VolumeOnRefresh(p);
        Assert.Equal("0.5", C(p, 1175).text);
        *(int*)((byte*)p + 132) = 1;
        C(p, 1175).text = "3";
        // While the page int at 132 is nonzero, OnEdit leaves the float at 152 at 0.5 despite the
        // typed 3; once it is 0, OnEdit takes the 3.
        VolumeOnEdit(p);
        Assert.Equal(0.5f, Program.Float(p, 152));
        *(int*)((byte*)p + 132) = 0;
        VolumeOnEdit(p);
        Assert.Equal(3f, Program.Float(p, 152));
        VolumeOnClickKind0(p);
        Assert.Equal(0, C(p, 1017).enabled);
        // With kind 0 selected and framesLocked still 1, the typed 9 does not reach the view,
        // which keeps 2.
        C(p, 1180).text = "9";
        VolumeOnImageChange(p);
        Assert.Equal(2, Program.Int(v, 23008));
        // framesLocked is a shared global and is put back to 0 here.
        framesLocked = 0;
    }

    [Fact]
    public void DialogsOpenTakeValuesAndClose()
    {
        // The lines answer the dialogs in call order: "ok" closes one, and "type id text" fills a
        // control.
        var v = Start(new[] { "SaveGraphicsOnOption0", "SaveGraphicsOnOption2", "ok",
            "type 1125 1.5", "type 1193 2.5", "ok", "OverrangePetOnYes", "ok",
            "MultipleDbOnSelChange", "type 1050 A", "type 1052 B", "type 1136 2", "MultipleDbOnSelChange", "type 1050 D",
            "type 1136 1", "MultipleDbOnSelChange", "type 1052 E", "ok",
            "type 1042 -5", "ok", "type 1042 70", "ok", "ok" });
        // ViewOnSaveGraphics returns 1 (IDOK), and the dialog keeps option 2, the one picked last,
        // at byte 132.
        Assert.Equal(1, ViewOnSaveGraphics(v));
        Assert.Equal(2, Program.Int(O<CSaveGraphics>(), 132));
        Assert.Equal(1, ViewOnOverrangePet(v));
        Assert.Equal(2.5f, Program.Float(O<COverrangePet>(), 116));
        // OverrangePetOnYes ends the second overrange dialog with 6 (IDYES). The following "ok"
        // therefore closes the teaching dialog, which shows the defaults Dicom.Write gave the
        // file.
        Assert.Equal(6, ViewOnOverrangePet(v));
        Assert.Equal(1, ViewOnTeachingDb(v));
        Assert.Equal(new[] { "DOE^JOHN", "ID1", "20260101" }, new[] { 0x481, 0x482, 0x483 }.Select(Shown<CTeachingDB>));
        Assert.Equal(1, ViewOnMultipleDb(v));
        Assert.Equal("A", Shown<CMultipleDB>(1050));
        // Entries start at dialog byte 212 and lie 8 bytes apart, each with a string pointer
        // first. The three selection changes and edits leave A, E, D and an empty fourth.
        var e = (byte*)O<CMultipleDB>() + 212;
        Assert.Equal(new[] { "A", "E", "D", "" }, new[] { 0, 8, 16, 24 }.Select(o => Str(*(void**)(e + o))));
        // The patient dialog gets two oks. It is still open after the first ok, which follows -5,
        // because the 70 typed next is what it keeps; the second ok closes it, and the last is
        // left for the About box.
        Assert.Equal(1, ViewOnPatientData(v));
        Assert.Equal(70f, Program.Float(O<CPatientDataDlg>(), 112));
        Assert.Equal(1, AppOnAbout(theApp));
    }
}
