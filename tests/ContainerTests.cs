/*
 * Tests the program's typed vector helpers on raw vectors built with VectorAppend: fill, copy,
 * count, pop and tidy. Each element case builds a three-element vector (six for InDat) whose
 * element n starts with byte n + 1. It fills elements 1 and 2 from element 0, copies three
 * elements out, and checks the returned ends and bytes through Filled. The second test does the
 * same for pointer, word and CString vectors, then checks the pointer copy helpers in both
 * directions and the roiDat teardown.
 */
using Xunit;
using static Module;
using Meas = CImage.measDat;
using China = CImage.chinaDat;
using Mark = CPetCTViewerView.myBookMark;
using InDat = CPetCTViewerDoc.inDat1;

public unsafe class ContainerTests
{
    /// <summary>A vector of count elements of size bytes, the first byte of element n being n + 1.</summary>
    static byte* Vector(int size, int count)
    {
        // The 16-byte block is the vector header that VectorAppend grows. Each append returns the
        // new element, whose first byte is then stamped.
        byte* v = (byte*)@new(16);
        for (int n = 0; n < count; n++) {
            *VectorAppend(v, size) = (byte)(n + 1);
        }
        return v;
    }

    /// <summary>
    /// Reads the vector's first-element pointer from offset 4 of the header.
    /// </summary>
    static byte* Begin(void* v) => *(byte**)((byte*)v + 4);
    static byte* Dest(int size) => (byte*)@new((uint)(3 * size));

    /// <summary>
    /// After fill(v, begin + size, 2, begin) and copy(v, begin, begin + 3 * size, dest): both ends are
    /// right and the copies hold the first element.
    /// </summary>
    static void Filled(void* v, int size, void* filled, byte* dest, void* copied)
    {
        // Fill returns the end of the filled run and copy returns the end of the destination. With
        // size 40, filling two elements from begin + 40 ends at begin + 120, and copying three
        // elements into dest ends at dest + 120.
        Assert.True(Begin(v) + 3 * size == filled && dest + 3 * size == copied);
        // Element 2 was filled from element 0 (byte 1). Copy runs after fill because C# evaluates
        // arguments left to right, so dest element 1 holds the filled byte 1 rather than the
        // original 2.
        Assert.Equal(new byte[] { 1, 1 }, new[] { Begin(v)[2 * size], dest[size] });
    }

    [Fact]
    public void ElementVectorsCountPopClearFillAndCopy()
    {
        var m = (std.MeasDatVector*)Vector(40, 3);
        byte* d = Dest(40);
        Filled(m, 40, MeasDatVectorFill(m, (Meas*)(Begin(m) + 40), 2, (Meas*)Begin(m)), d, MeasDatVectorCopy(m, (Meas*)Begin(m), (Meas*)Begin(m) + 3, (Meas*)d));
        MeasDatVectorPopBack(m);
        Assert.Equal(2u, MeasDatVectorSize(m));
        // After Tidy the vector is empty, and the test expects the following PopBack to leave the
        // count at 0.
        MeasDatVectorTidy(m);
        MeasDatVectorPopBack(m);
        Assert.Equal(0u, MeasDatVectorSize(m));

        // d is sized for three 40-byte elements. It is reused while the element size stays at or
        // below 40 and reallocated for the 44- and 144-byte cases.
        var c = (std.ChinaDatVector*)Vector(16, 3);
        Filled(c, 16, ChinaDatVectorFill(c, (China*)(Begin(c) + 16), 2, (China*)Begin(c)), d, ChinaDatVectorCopy(c, (China*)Begin(c), (China*)Begin(c) + 3, (China*)d));
        ChinaDatVectorPopBack(c);
        Assert.Equal(2u, ChinaDatVectorSize(c));
        ChinaDatVectorTidy(c);
        Assert.Equal(0u, ChinaDatVectorSize(c));

        var b = (std.BookMarkVector*)Vector(44, 3);
        d = Dest(44);
        Filled(b, 44, BookMarkVectorFill(b, (Mark*)(Begin(b) + 44), 2, (Mark*)Begin(b)), d, BookMarkVectorCopy(b, (Mark*)Begin(b), (Mark*)Begin(b) + 3, (Mark*)d));
        Assert.Equal(3u, BookMarkVectorSize(b));
        BookMarkVectorTidy(b);
        Assert.Equal(0u, BookMarkVectorSize(b));

        var p = (std.PointVector*)Vector(8, 3);
        Filled(p, 8, PointVectorFill(p, (CPoint*)(Begin(p) + 8), 2, (CPoint*)Begin(p)), d, PointVectorCopy(p, (CPoint*)Begin(p), (CPoint*)Begin(p) + 3, (CPoint*)d));
        Assert.Equal(3u, PointVectorSize(p));

        var s = (std.SvPntVector*)Vector(6, 3);
        Filled(s, 6, SvPntVectorFill(s, (svPnt1*)(Begin(s) + 6), 2, (svPnt1*)Begin(s)), d, SvPntVectorCopy(s, (svPnt1*)Begin(s), (svPnt1*)Begin(s) + 3, (svPnt1*)d));
        Assert.Equal(3u, SvPntVectorSize(s));
        SvPntVectorTidy(s);
        Assert.Equal(0u, SvPntVectorSize(s));

        var r = (std.RoiStoreDatVector*)Vector(144, 3);
        d = Dest(144);
        Filled(r, 144, RoiStoreDatVectorFill(r, (roiStoreDat*)(Begin(r) + 144), 2, (roiStoreDat*)Begin(r)), d, RoiStoreDatVectorCopy(r, (roiStoreDat*)Begin(r), (roiStoreDat*)Begin(r) + 3, (roiStoreDat*)d));
        Assert.Equal(3u, RoiStoreDatVectorSize(r));
        RoiStoreDatVectorTidy(r);
        Assert.Equal(0u, RoiStoreDatVectorSize(r));

        // With six elements, Fill's result shows it is the end of the filled run, begin + 24, not
        // the vector's end at begin + 48.
        var n = (std.InDatVector*)Vector(8, 6);
        Filled(n, 8, InDatVectorFill(n, (InDat*)(Begin(n) + 8), 2, (InDat*)Begin(n)), d, InDatVectorCopy(n, (InDat*)Begin(n), (InDat*)Begin(n) + 3, (InDat*)d));
        Assert.Equal(6u, InDatVectorSize(n));
        InDatVectorTidy(n);
        Assert.Equal(0u, InDatVectorSize(n));
    }

    [Fact]
    public void ScalarVectorsAndTheStringVector()
    {
        var a = VectorConstruct((std.PointerVector*)@new(16));
        VectorAppend(a, 4);
        VectorAppend(a, 4);
        byte* val = (byte*)7;
        // Fill writes val (7) into both 4-byte slots and returns begin + 8, just past the second
        // slot.
        Assert.True((byte**)(Begin(a) + 8) == PointerVectorFill(a, (byte**)Begin(a), 2, &val));
        byte** dest = (byte**)@new(8);
        Assert.True(dest + 2 == PointerVectorCopy(a, (byte**)Begin(a), (byte**)Begin(a) + 2, dest));
        Assert.True((byte*)7 == dest[1]);
        // Copies dest[0] into dest[1] and returns the end of the destination, dest + 2.
        Assert.True(dest + 2 == CopyPointers(dest, dest + 1, dest + 1, default));
        // Copies the single pointer at dest + 1 backward so the destination ends at dest + 1,
        // returning the start of the written range, dest.
        Assert.True(dest == CopyPointersBackward(dest + 1, dest + 2, dest + 1, default));
        Assert.Equal(2u, PointerVectorSize(a));
        PointerVectorTidy(a);
        Assert.Equal(0u, PointerVectorSize(a));

        var u = (std.WordVector*)Vector(2, 3);
        ushort one = 1;
        WordVectorFill(u, (ushort*)Begin(u), 3, &one);
        ushort* words = (ushort*)@new(6);
        Assert.True(words + 3 == WordVectorCopy(u, (ushort*)Begin(u), (ushort*)Begin(u) + 3, words));
        Assert.Equal(1, words[2]);
        Assert.Equal(3u, WordVectorSize(u));
        WordVectorTidy(u);
        Assert.Equal(0u, WordVectorSize(u));

        // A header with no elements. The append below gives it one 4-byte CString slot.
        byte* strings = Vector(4, 0);
        ATL.CStringT* s = (ATL.CStringT*)VectorAppend(strings, 4);
        CStringSetString((ATL.CSimpleStringT*)s, CStr("dicom"), 5);
        ATL.CStringT* copy = (ATL.CStringT*)@new(8);
        Assert.True(copy + 1 == CopyStrings(s, s + 1, copy, default));
        Assert.False(CStringNotEquals(copy, CStr("dicom")));
        // The comparison is case-sensitive: "dicoM" differs from the copied "dicom".
        Assert.True(CStringNotEquals(copy, CStr("dicoM")));
        VectorTidy((std.CStringVector*)strings);
        // Tidy on the CString vector leaves its begin pointer at offset 4 null.
        Assert.Equal(0, *(int*)(strings + 4));

        roiDat* roi = RoiDatConstruct((roiDat*)Vector(1, 2));
        VectorAppend(roi, 1);
        RoiDatDestruct(roi);
        // RoiDatDestruct leaves the three words after the first header word zero.
        Assert.Equal(new[] { 0, 0, 0 }, new[] { *(int*)((byte*)roi + 4), *(int*)((byte*)roi + 8), *(int*)((byte*)roi + 12) });
    }
}
