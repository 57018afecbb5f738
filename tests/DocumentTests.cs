/*
 * Exercises the document's loading, reloading and image-set processing by calling the native
 * Module handlers and reading its memory directly. Image sets are 280-byte records starting 112
 * bytes into the document, with the patient name at byte 132 of each, so Set(2) begins at document
 * byte 672. Most tests write small DICOM files with Dicom.Write into a fresh folder, start the
 * program on them through Program.Start, may run the scripted lines, and then compare set contents
 * with integers read from the view. Program.Doc is reached through the view, so each test calls
 * Program.Start before reading it.
 */
using System.IO;
using System.Linq;
using Xunit;
using static Module;

public unsafe class DocumentTests
{
    static byte* Set(int set) => (byte*)Program.Doc + 112 + set * 280;
    static string Patient(int set) => Str(Set(set) + 132);
    static int View(int offset) => Program.Int(Program.View, offset);

    /// <summary>
    /// Makes a fresh folder holding three files: a two-slice, two-frame PT for A, a CT for B with
    /// an empty thickness, and a one-slice PT for C, each filled with one constant value.
    /// </summary>
    static string[] ThreeFiles()
    {
        Program.Folder();
        return new[] {
            Dicom.Write("a.dcm", "PT", 2, 2, 2, (x, y, z) => 1, 2, "A"),
            Dicom.Write("b.dcm", "CT", 2, 2, 1, (x, y, z) => 2, patient: "B", thickness: ""),
            Dicom.Write("c.dcm", "PT", 2, 2, 1, (x, y, z) => 3, patient: "C"),
        };
    }

    [Fact]
    public void LoadsNextAndPreviousWrappingAndTheSecondStudyWhenFlagged()
    {
        // The second PT, read last, opens into set 1; the view follows the current image, A.
        Program.Start(new[] { "ViewOnFrameNext", "DocOnLoadNext" }, ThreeFiles());
        Assert.Equal(new[] { "A", "C", "B", "" }, new[] { Patient(0), Patient(1), Patient(2), Patient(3) });
        Assert.Equal(new[] { 2, 1 }, new[] { View(22740), Program.Int(Program.Doc, 2568) });
        Program.Run();
        Assert.Equal(new[] { 2, 0, 1 }, new[] { View(15708), View(22460), View(22740) });
        Assert.Equal("B", Str((byte*)Program.View + 0x592E));
        DocOnLoadNext(Program.Doc);
        DocOnLoadNext(Program.Doc);
        Assert.Equal(0, View(15708));
        DocOnLoadPrevious(Program.Doc);
        Assert.Equal(1, View(15708));
        // The flagged loads fill sets 3 to 5, the same sets that DocProcessImageSets turns to once
        // the document ints at 2560 and 2568 are 1. A flagged previous puts B in set 5 and leaves
        // 2560 at 1 and 2564 at 0.
        DocOnLoadPreviousFlagged(Program.Doc);
        Assert.Equal("B", Patient(5));
        Assert.Equal(new[] { 0, 1 }, new[] { Program.Int(Program.Doc, 2564), Program.Int(Program.Doc, 2560) });
        DocOnLoadNextFlagged(Program.Doc);
        DocOnLoadNextFlagged(Program.Doc);
        Assert.Equal(new[] { "C", "A", "C" }, new[] { Patient(3), Patient(4), Str((byte*)Program.View + 0x592E) });
    }

    [Fact]
    public void ReloadShowsTheFileAsItIsNow()
    {
        Program.Folder();
        string ct = Dicom.Write("ct.dcm", "CT", 2, 2, 1, (x, y, z) => 5);
        // Loaded alone, the CT lands in set 2, the set B held among three files, and set 0 stays
        // empty.
        Program.Start(new string[0], ct);
        // The same path is rewritten after loading, so only a real reread can show 9. Pixel 3 of
        // set 2 is x 1, y 1 in the x-fastest order that Dicom.Write uses.
        Dicom.Write("ct.dcm", "CT", 2, 2, 1, (x, y, z) => 9);
        DocOnReload(Program.Doc);
        Assert.Equal(9, *(*(short**)(Set(2) + 4) + 3));
        Assert.Equal(0, DocHasImage(Program.Doc, 0));
        Assert.Equal(new[] { 2, 2 }, new[] { View(15708), View(15716) });
        Assert.Equal("2", Program.Control(Program.Page<CVolume>(), 1180).text);
        // Trace the layout Dicom.Write gives these arguments: 132 bytes of preamble and marker,
        // then elements of 28, 16, 10, 16, 12 and 10 bytes, then the 8-byte header of the IS
        // element written from nz. That puts byte 232 at the start of its value, so ASCII 57 turns
        // "1" into "9".
        byte[] d = File.ReadAllBytes(ct);
        d[232] = 57;
        File.WriteAllBytes(ct, d);
        DocOnReload(Program.Doc);
        Assert.Equal(1, Program.Int(Set(2), 20));
    }

    [Fact]
    public void OpensOnlyWhileSetFourIsEmpty()
    {
        Program.Start(new string[0], ThreeFiles());
        // Set 0 is emptied so a later load can be seen. A nonzero int at byte 4 of set 4, where
        // set 2 keeps its pixel pointer in the reload test, makes set 4 look occupied, and it is
        // put back to 0 before the second call.
        ImageRelease((CImage*)Set(0));
        *(int*)(Set(4) + 4) = 1;
        DocOnOpenIfNotLoaded(Program.Doc);
        Assert.Equal(0, DocHasImage(Program.Doc, 0));
        *(int*)(Set(4) + 4) = 0;
        DocOnOpenIfNotLoaded(Program.Doc);
        Assert.Equal("A", Patient(0));
    }

    [Fact]
    public void ProcessesTheSetsOfTheStudyInUse()
    {
        Program.Start(new string[0]);
        // Every set gets one pixel with value set + 10 in a two-byte block, ones at 12, 16 and 20,
        // -1 at 52 and ones at 100 and 112. A processed set then shows its pixel value at 52,
        // while a set left alone keeps -1.
        for (int set = 0; set < 6; set++) {
            *(short**)(Set(set) + 4) = (short*)@new(2);
            **(short**)(Set(set) + 4) = (short)(set + 10);
            *(int*)(Set(set) + 12) = *(int*)(Set(set) + 16) = *(int*)(Set(set) + 20) = 1;
            *(float*)(Set(set) + 52) = -1f;
            *(float*)(Set(set) + 100) = *(float*)(Set(set) + 112) = 1f;
        }
        // With the document ints at 2560 and 2568 at zero, sets 0 and 2 are processed and sets 1
        // and 3 are not.
        DocProcessImageSets(Program.Doc);
        Assert.Equal(new[] { 10f, -1f, 12f, -1f }, new[] { Program.Float(Set(0), 52), Program.Float(Set(1), 52), Program.Float(Set(2), 52), Program.Float(Set(3), 52) });
        *(int*)((byte*)Program.Doc + 2560) = 1;
        *(int*)((byte*)Program.Doc + 2568) = 1;
        DocProcessImageSets(Program.Doc);
        Assert.Equal(new[] { 13f, 14f, 15f }, new[] { Program.Float(Set(3), 52), Program.Float(Set(4), 52), Program.Float(Set(5), 52) });
    }

    [Fact]
    public void ImagesReleaseAndReportTheirFramesAndRange()
    {
        Program.Folder();
        // Six slices of x - z over two frames give a minimum of 0 - 5 = -5 and a maximum of 1 - 0
        // = 1. They also give three slices to each frame, 6 / 2; with the int at image byte 272
        // zeroed, the count becomes the full 6.
        string pt = Dicom.Write("a.dcm", "PT", 2, 2, 6, (x, y, z) => x - z, frames: 2);
        Program.Start(new string[0], pt);
        CImage* img = (CImage*)Set(0);
        Assert.Equal(new[] { -5f, 1f }, new[] { ImageGetMin(img), ImageGetMax(img) });
        Assert.Equal(3, DicomImageGetSliceCount((CDicomImage*)img));
        *(int*)((byte*)img + 272) = 0;
        Assert.Equal(6, DicomImageGetSliceCount((CDicomImage*)img));
        PetViewImageDestruct((CPetViewImage*)img);
        Assert.Equal(new[] { 0, 0, 0 }, new[] { Program.Int(img, 4), Program.Int(img, 12), Program.Int(img, 20) });
        Assert.Equal(new[] { 1f, 1f, 0f }, new[] { Program.Float(img, 100), Program.Float(img, 112), ImageGetMax(img) });
        byte[] rgb = { 1, 2, 3, 4, 5, 6 };
        fixed (byte* p = rgb) {
            // Width 2 and height 1 mean two 3-byte pixels, and bytes 0 and 2 of each trade places;
            // a null buffer returns 0.
            Assert.Equal(1, SwapRedBlue(p, 2, 1));
            Assert.Equal(new byte[] { 3, 2, 1, 6, 5, 4 }, rgb);
            Assert.Equal(0, SwapRedBlue(null, 2, 1));
        }
    }

    [Fact]
    public void AFileThatIsNotDicomOrMissingLeavesTheDocumentAsItWas()
    {
        // none.dcm is never written and b.dcm is overwritten with plain text, so two of the three
        // scripted loads fail. Each failure prints "message: Cannot read" followed by the name as
        // given. A stays in set 0, and set 2, where the CT would go, stays empty.
        string[] files = ThreeFiles().Append("none.dcm").ToArray();
        File.WriteAllText(files[1], "not an image");
        Program.Start(new[] { "DocOnLoadNext", "DocOnLoadNext", "DocOnLoadNext" }, files);
        string said = Program.RunPrinted();
        Assert.Equal(new[] { "A", "" }, new[] { Patient(0), Patient(2) });
        Assert.Equal(1, View(15708));
        Assert.Contains("message: Cannot read " + files[1], said);
        Assert.Contains("message: Cannot read none.dcm", said);
    }
}
