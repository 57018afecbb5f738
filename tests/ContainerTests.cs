using Xunit;
using Meas = CImage.measDat;
using China = CImage.chinaDat;
using Mark = CPetCTViewerView.myBookMark;
using InDat = CPetCTViewerDoc.inDat1;

public unsafe class ContainerTests
{
    /// <summary>A vector of count elements of size bytes, the first byte of element n being n + 1.</summary>
    static byte* Vector(int size, int count)
    {
        byte* v = (byte*)Module.@new(16);
        for (int n = 0; n < count; n++) {
            *Module.VectorAppend(v, size) = (byte)(n + 1);
        }
        return v;
    }

    static byte* Begin(byte* v) => *(byte**)(v + 4);
    static byte* Dest(int size) => (byte*)Module.@new((uint)(3 * size));

    /// <summary>
    /// After fill(v, begin + size, 2, begin) and copy(v, begin, begin + 3 * size, dest): both ends are
    /// right and the copies hold the first element.
    /// </summary>
    static void Filled(byte* v, int size, void* filled, byte* dest, void* copied)
    {
        Assert.True(Begin(v) + 3 * size == filled && dest + 3 * size == copied);
        Assert.Equal(new byte[] { 1, 1 }, new[] { Begin(v)[2 * size], dest[size] });
    }

    [Fact]
    public void ElementVectorsCountPopClearFillAndCopy()
    {
        byte* m = Vector(40, 3), d = Dest(40);
        Filled(m, 40, Module.bpf((std.ai*)m, (Meas*)(Begin(m) + 40), 2, (Meas*)Begin(m)), d, Module.bqi((std.ai*)m, (Meas*)Begin(m), (Meas*)Begin(m) + 3, (Meas*)d));
        Module.bol((std.ai*)m);
        Assert.Equal(2u, Module.boj((std.ai*)m));
        Module.btd((std.ai*)m);
        Module.bol((std.ai*)m);
        Assert.Equal(0u, Module.boj((std.ai*)m));

        byte* c = Vector(16, 3);
        Filled(c, 16, Module.bpi((std.ak*)c, (China*)(Begin(c) + 16), 2, (China*)Begin(c)), d, Module.bqj((std.ak*)c, (China*)Begin(c), (China*)Begin(c) + 3, (China*)d));
        Module.boo((std.ak*)c);
        Assert.Equal(2u, Module.bom((std.ak*)c));
        Module.bte((std.ak*)c);
        Assert.Equal(0u, Module.bom((std.ak*)c));

        byte* b = Vector(44, 3);
        d = Dest(44);
        Filled(b, 44, Module.bpl((std.eq*)b, (Mark*)(Begin(b) + 44), 2, (Mark*)Begin(b)), d, Module.bqk((std.eq*)b, (Mark*)Begin(b), (Mark*)Begin(b) + 3, (Mark*)d));
        Assert.Equal(3u, Module.bop((std.eq*)b));
        Module.bos((std.eq*)b);
        Assert.Equal(0u, Module.bop((std.eq*)b));

        byte* p = Vector(8, 3);
        Filled(p, 8, Module.bpo((std.eu*)p, (CPoint*)(Begin(p) + 8), 2, (CPoint*)Begin(p)), d, Module.bql((std.eu*)p, (CPoint*)Begin(p), (CPoint*)Begin(p) + 3, (CPoint*)d));
        Assert.Equal(3u, Module.bot((std.eu*)p));

        byte* s = Vector(6, 3);
        Filled(s, 6, Module.bpr((std.ex*)s, (svPnt1*)(Begin(s) + 6), 2, (svPnt1*)Begin(s)), d, Module.bqm((std.ex*)s, (svPnt1*)Begin(s), (svPnt1*)Begin(s) + 3, (svPnt1*)d));
        Assert.Equal(3u, Module.box((std.ex*)s));
        Module.bow((std.ex*)s);
        Assert.Equal(0u, Module.box((std.ex*)s));

        byte* r = Vector(144, 3);
        d = Dest(144);
        Filled(r, 144, Module.bpu((std.et*)r, (roiStoreDat*)(Begin(r) + 144), 2, (roiStoreDat*)Begin(r)), d, Module.bqn((std.et*)r, (roiStoreDat*)Begin(r), (roiStoreDat*)Begin(r) + 3, (roiStoreDat*)d));
        Assert.Equal(3u, Module.bpa((std.et*)r));
        Module.boz((std.et*)r);
        Assert.Equal(0u, Module.bpa((std.et*)r));

        byte* n = Vector(8, 6);
        Filled(n, 8, Module.InDatVectorFill((std.gp*)n, (InDat*)(Begin(n) + 8), 2, (InDat*)Begin(n)), d, Module.InDatVectorCopy((std.gp*)n, (InDat*)Begin(n), (InDat*)Begin(n) + 3, (InDat*)d));
        Assert.Equal(6u, Module.InDatVectorSize((std.gp*)n));
        Module.InDatVectorTidy((std.gp*)n);
        Assert.Equal(0u, Module.InDatVectorSize((std.gp*)n));
    }

    [Fact]
    public void ScalarVectorsAndTheStringVector()
    {
        byte* a = (byte*)Module.VectorConstruct((std.am*)Module.@new(16));
        Module.VectorAppend(a, 4);
        Module.VectorAppend(a, 4);
        byte* val = (byte*)7;
        Assert.True((byte**)(Begin(a) + 8) == Module.btv((std.am*)a, (byte**)Begin(a), 2, &val));
        byte** dest = (byte**)Module.@new(8);
        Assert.True(dest + 2 == Module.btx((std.am*)a, (byte**)Begin(a), (byte**)Begin(a) + 2, dest));
        Assert.True((byte*)7 == dest[1]);
        Assert.True(dest + 2 == Module.btz(dest, dest + 1, dest + 1, default));
        Assert.True(dest == Module.bua(dest + 1, dest + 2, dest + 1, default));
        Assert.Equal(2u, Module.btg((std.am*)a));
        Module.btf((std.am*)a);
        Assert.Equal(0u, Module.btg((std.am*)a));

        byte* u = Vector(2, 3);
        ushort one = 1;
        Module.btw((std.au*)u, (ushort*)Begin(u), 3, &one);
        ushort* words = (ushort*)Module.@new(6);
        Assert.True(words + 3 == Module.bty((std.au*)u, (ushort*)Begin(u), (ushort*)Begin(u) + 3, words));
        Assert.Equal(1, words[2]);
        Assert.Equal(3u, Module.btr((std.au*)u));
        Module.bth((std.au*)u);
        Assert.Equal(0u, Module.btr((std.au*)u));

        byte* strings = Vector(4, 0);
        ATL.l* s = (ATL.l*)Module.VectorAppend(strings, 4);
        Module.att((ATL.r*)s, Module.CStr("dicom"), 5);
        ATL.l* copy = (ATL.l*)Module.@new(8);
        Assert.True(copy + 1 == Module.CopyStrings(s, s + 1, copy, default));
        Assert.False(Module.CStringNotEquals(copy, Module.CStr("dicom")));
        Assert.True(Module.CStringNotEquals(copy, Module.CStr("dicoM")));
        Module.VectorTidy((std.dm*)strings);
        Assert.Equal(0, *(int*)(strings + 4));

        roiDat* roi = Module.bmx((roiDat*)Vector(1, 2));
        Module.VectorAppend(roi, 1);
        Module.bmy(roi);
        Assert.Equal(new[] { 0, 0, 0 }, new[] { *(int*)((byte*)roi + 4), *(int*)((byte*)roi + 8), *(int*)((byte*)roi + 12) });
    }
}
