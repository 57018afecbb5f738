using System.Linq;
using Xunit;
using static Module;

public unsafe class PagesTests
{
    static byte* Img => (byte*)Program.Doc + 112;
    static int Count(int vec, int size) => (Program.Int(Img, vec + 8) - Program.Int(Img, vec + 4)) / size;
    static Wnd C(void* dlg, int id) => Program.Control(dlg, id);
    static int[] Get(void* d, System.Func<Wnd, int> f, params int[] ids) => ids.Select(id => f(C(d, id))).ToArray();
    static void* F => gGetActiveFrame();
    static Wnd Last<T>() => windows.Last(w => w.cls == typeof(T));
    static void* O<T>() => (void*)Last<T>().obj;
    static string Shown<T>(int id) => windows.First(w => w.parent == Last<T>().handle && w.id == id).text;

    static CPetCTViewerView* Start(string[] lines)
    {
        Program.Folder();
        Program.Start(lines, Dicom.Write("pt.dcm", "PT", 64, 64, 4, (x, y, z) => 100));
        return Program.View;
    }

    [Fact]
    public void MeasurePageShowsAndRemovesMeasurements()
    {
        Start(new[] { "ViewSetMouseModeOne", "ViewOnButtonDown 20 20 0", "ViewOnButtonUp 40 30 0",
            "ViewOnButtonDown 10 10 0", "ViewOnButtonUp 30 30 0" });
        var p = Program.Page<CMeasure>();
        Program.Run();
        Assert.Equal(2, Count(56, 40));
        Assert.Equal(new[] { 100, 100, 100 }, Get(p, w => int.Parse(w.text), 1114, 1115, 1116));
        bje(p);
        Assert.Equal(1, Count(56, 40));
        Assert.Equal("0", C(p, 1114).text);
        bjf(p);
        Assert.Equal(0, Count(56, 40));
        bjr(p);
        bjs(p);
        bju(p);
        bjt(p);
        Assert.Equal(new[] { 1, 1, 1 }, Get(p, w => w.check, 1107, 1132, 1106));
    }

    [Fact]
    public void BookmarksStepAndPutTheirValuesBack()
    {
        var v = Start(new[] { "ViewSetWindowLevel 0.2 0.6 0", "bkf", "ViewOnRotateNext", "ViewSetWindowLevel 1.2 1 0", "bkf" });
        var p = Program.Page<CMyBookmark>();
        Program.Run();
        Assert.Equal("2", C(p, 1108).text);
        Assert.Equal(1, C(F, 32774).enabled);
        // bko clamps centre 1.1 and half-width -0.1.
        Assert.Equal(new[] { 1f, 0.5f, 0.0001f, 0.5f }, new[] { 132, 136, 144, 148 }.Select(o => Program.Float(p, o)));
        ViewOnFusionLayoutFour(v);
        bki(p);
        Assert.Equal(new[] { 1, 1, 0 }, new[] { Program.Int(v, 17008), Program.Int(v, 15696), C(F, 32771).enabled });
        Assert.Equal(1.2f, Program.Float(v, 22532));
        bkj(p);
        Assert.Equal(0, Program.Int(v, 17008));
        Assert.Equal(0.6f, Program.Float(v, 22536));
        ViewScrollBack(v);
        Assert.Equal(1, Program.Int(v, 17008));
        bke(p);
        Assert.Equal("1", C(p, 1108).text);
        bkf(p);
        bkd(p);
        ViewScrollForward(v);
        Assert.Equal(0, C(F, 32774).enabled);
        bkh(p);
        Assert.Equal(1, yc);
    }

    [Fact]
    public void MarkerPageColoursCountAndMarkers()
    {
        Start(new[] { "ViewSetMouseModeTwo", "blk", "ViewOnButtonDown 20 20 0", "blm", "ViewOnButtonDown 30 30 0" });
        var p = Program.Page<CChinaMarker>();
        Assert.DoesNotContain(0, Get(p, w => w.image, 1030, 1031, 1032, 1033));
        Assert.Equal((1, 50), (C(p, 1079).lower, C(p, 1079).upper));
        Assert.Equal(1, C(p, 1101).shown);
        Program.Run();
        Assert.Equal(2, Count(72, 16));
        Assert.Equal(new[] { 1, 3 }, new[] { 12, 28 }.Select(o => *(int*)(*(byte**)(Img + 76) + o)));
        Assert.Equal(new[] { 0, 0, 0, 1 }, Get(p, w => w.shown, 1101, 1102, 1103, 1104));
        bln(p, 7);
        Assert.Equal(7, Program.Int(p, 164));
        Assert.Equal(new int[4], Get(p, w => w.shown, 1101, 1102, 1103, 1104));
        blj(p);
        Assert.Equal(1, C(p, 1101).shown);
        C(p, 1016).text = "51";
        Assert.Equal(0, ctc((CWnd*)p, 1));
        C(p, 1016).text = "50";
        Assert.Equal(1, ctc((CWnd*)p, 1));
        Assert.Equal(50, Program.Int(p, 168));
        blx(p);
        Assert.Equal(1, Count(72, 16));
        bly(p);
        Assert.Equal(0, Count(72, 16));
        blr(p);
        bls(p);
        blq(p);
        Assert.Equal(new[] { 1, 0, 1 }, Get(p, w => w.check, 1107, 1132, 1106));
        blt(p);
        Assert.Equal(1, yd);
    }

    [Fact]
    public void FloatTextPagePlacesTheTypedText()
    {
        Start(new[] { "bms", "type 1125 Hello", "bms", "ViewSetMouseModeThree", "ViewOnButtonDown 20 20 0", "ViewOnButtonDown 30 30 0" });
        var p = Program.Page<CFloatText>();
        Program.Run();
        Assert.Equal(2, Count(116, 144));
        Assert.Equal("Hello", Str(*(byte**)(Img + 120) + 16));
        bmq(p);
        Assert.Equal(1, Count(116, 144));
        bmr(p);
        bmq(p);
        Assert.Equal(0, Count(116, 144));
        bmt(p);
        bmu(p);
        bms(p);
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
        bnx(p);
        Assert.Equal(new[] { 1, 1 }, Get(p, w => w.enabled, 1179, 1017));
        wm = 1;
        bny(p);
        Assert.Equal(new[] { 0, 1 }, Get(p, w => w.enabled, 1179, 1017));
        C(p, 1180).text = "2";
        bni(p);
        Assert.Equal(2, Program.Int(v, 23008));
        C(p, 1175).text = "1.5";
        bnt(p);
        Assert.Equal(1.5f, Program.Float(v, 17024));
        *(float*)((byte*)v + 17024) = 0.5f;
        bod(p);
        Assert.Equal("0.5", C(p, 1175).text);
        *(int*)((byte*)p + 132) = 1;
        C(p, 1175).text = "3";
        bog(p);
        Assert.Equal(0.5f, Program.Float(p, 152));
        *(int*)((byte*)p + 132) = 0;
        bog(p);
        Assert.Equal(3f, Program.Float(p, 152));
        bnw(p);
        Assert.Equal(0, C(p, 1017).enabled);
        C(p, 1180).text = "9";
        bni(p);
        Assert.Equal(2, Program.Int(v, 23008));
        wm = 0;
    }

    [Fact]
    public void DialogsOpenTakeValuesAndClose()
    {
        var v = Start(new[] { "bkv", "bkx", "ok",
            "type 1125 1.5", "type 1193 2.5", "ok", "btb", "ok",
            "MultipleDbOnSelChange", "type 1050 A", "type 1052 B", "type 1136 2", "MultipleDbOnSelChange", "type 1050 D",
            "type 1136 1", "MultipleDbOnSelChange", "type 1052 E", "ok",
            "type 1042 -5", "ok", "type 1042 70", "ok", "ok" });
        Assert.Equal(1, ViewOnSaveGraphics(v));
        Assert.Equal(2, Program.Int(O<CSaveGraphics>(), 132));
        Assert.Equal(1, ViewOnOverrangePet(v));
        Assert.Equal(2.5f, Program.Float(O<COverrangePet>(), 116));
        Assert.Equal(6, ViewOnOverrangePet(v));
        Assert.Equal(1, ViewOnTeachingDb(v));
        Assert.Equal(new[] { "DOE^JOHN", "ID1", "20260101" }, new[] { 0x481, 0x482, 0x483 }.Select(Shown<CTeachingDB>));
        Assert.Equal(1, ViewOnMultipleDb(v));
        Assert.Equal("A", Shown<CMultipleDB>(1050));
        var e = (byte*)O<CMultipleDB>() + 212;
        Assert.Equal(new[] { "A", "E", "D", "" }, new[] { 0, 8, 16, 24 }.Select(o => Str(*(void**)(e + o))));
        Assert.Equal(1, ViewOnPatientData(v));
        Assert.Equal(70f, Program.Float(O<CPatientDataDlg>(), 112));
        Assert.Equal(1, AppOnAbout(theApp));
    }
}
