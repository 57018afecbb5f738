using Xunit;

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

    /// <summary>Fills two elements with a copy of the first, then copies three into a new block.</summary>
    static byte* FillAndCopy(byte* v, int size, delegate*<byte*, byte*, uint, byte*, byte*> fill, delegate*<byte*, byte*, byte*, byte*, byte*> copy)
    {
        Assert.True(Begin(v) + 3 * size == fill(v, Begin(v) + size, 2, Begin(v)));
        Assert.Equal(1, Begin(v)[2 * size]);
        byte* dest = (byte*)Module.@new((uint)(3 * size));
        Assert.True(dest + 3 * size == copy(v, Begin(v), Begin(v) + 3 * size, dest));
        Assert.Equal(1, dest[size]);
        return dest;
    }

    [Fact]
    public void ElementVectorsCountPopClearFillAndCopy()
    {
        byte* m = Vector(40, 3);
        Assert.Equal(3u, Module.boj((std.ai*)m));
        FillAndCopy(m, 40, (delegate*<byte*, byte*, uint, byte*, byte*>)(delegate*<std.ai*, CImage.measDat*, uint, CImage.measDat*, CImage.measDat*>)&Module.bpf, (delegate*<byte*, byte*, byte*, byte*, byte*>)(delegate*<std.ai*, CImage.measDat*, CImage.measDat*, CImage.measDat*, CImage.measDat*>)&Module.bqi);
        Module.bol((std.ai*)m);
        Assert.Equal(2u, Module.boj((std.ai*)m));
        Module.btd((std.ai*)m);
        Module.bol((std.ai*)m);
        Assert.Equal(0u, Module.boj((std.ai*)m));

        byte* c = Vector(16, 3);
        FillAndCopy(c, 16, (delegate*<byte*, byte*, uint, byte*, byte*>)(delegate*<std.ak*, CImage.chinaDat*, uint, CImage.chinaDat*, CImage.chinaDat*>)&Module.bpi, (delegate*<byte*, byte*, byte*, byte*, byte*>)(delegate*<std.ak*, CImage.chinaDat*, CImage.chinaDat*, CImage.chinaDat*, CImage.chinaDat*>)&Module.bqj);
        Module.boo((std.ak*)c);
        Assert.Equal(2u, Module.bom((std.ak*)c));
        Module.bte((std.ak*)c);
        Assert.Equal(0u, Module.bom((std.ak*)c));

        byte* b = Vector(44, 3);
        FillAndCopy(b, 44, (delegate*<byte*, byte*, uint, byte*, byte*>)(delegate*<std.eq*, CPetCTViewerView.myBookMark*, uint, CPetCTViewerView.myBookMark*, CPetCTViewerView.myBookMark*>)&Module.bpl, (delegate*<byte*, byte*, byte*, byte*, byte*>)(delegate*<std.eq*, CPetCTViewerView.myBookMark*, CPetCTViewerView.myBookMark*, CPetCTViewerView.myBookMark*, CPetCTViewerView.myBookMark*>)&Module.bqk);
        Assert.Equal(3u, Module.bop((std.eq*)b));
        Module.bos((std.eq*)b);
        Assert.Equal(0u, Module.bop((std.eq*)b));

        byte* p = Vector(8, 3);
        FillAndCopy(p, 8, (delegate*<byte*, byte*, uint, byte*, byte*>)(delegate*<std.eu*, CPoint*, uint, CPoint*, CPoint*>)&Module.bpo, (delegate*<byte*, byte*, byte*, byte*, byte*>)(delegate*<std.eu*, CPoint*, CPoint*, CPoint*, CPoint*>)&Module.bql);
        Assert.Equal(3u, Module.bot((std.eu*)p));

        byte* s = Vector(6, 3);
        FillAndCopy(s, 6, (delegate*<byte*, byte*, uint, byte*, byte*>)(delegate*<std.ex*, svPnt1*, uint, svPnt1*, svPnt1*>)&Module.bpr, (delegate*<byte*, byte*, byte*, byte*, byte*>)(delegate*<std.ex*, svPnt1*, svPnt1*, svPnt1*, svPnt1*>)&Module.bqm);
        Assert.Equal(3u, Module.box((std.ex*)s));
        Module.bow((std.ex*)s);
        Assert.Equal(0u, Module.box((std.ex*)s));

        byte* r = Vector(144, 3);
        FillAndCopy(r, 144, (delegate*<byte*, byte*, uint, byte*, byte*>)(delegate*<std.et*, roiStoreDat*, uint, roiStoreDat*, roiStoreDat*>)&Module.bpu, (delegate*<byte*, byte*, byte*, byte*, byte*>)(delegate*<std.et*, roiStoreDat*, roiStoreDat*, roiStoreDat*, roiStoreDat*>)&Module.bqn);
        Assert.Equal(3u, Module.bpa((std.et*)r));
        Module.boz((std.et*)r);
        Assert.Equal(0u, Module.bpa((std.et*)r));

        byte* d = Vector(8, 6);
        FillAndCopy(d, 8, (delegate*<byte*, byte*, uint, byte*, byte*>)(delegate*<std.gp*, CPetCTViewerDoc.inDat1*, uint, CPetCTViewerDoc.inDat1*, CPetCTViewerDoc.inDat1*>)&Module.InDatVectorFill, (delegate*<byte*, byte*, byte*, byte*, byte*>)(delegate*<std.gp*, CPetCTViewerDoc.inDat1*, CPetCTViewerDoc.inDat1*, CPetCTViewerDoc.inDat1*, CPetCTViewerDoc.inDat1*>)&Module.InDatVectorCopy);
        Assert.Equal(6u, Module.InDatVectorSize((std.gp*)d));
        Module.InDatVectorTidy((std.gp*)d);
        Assert.Equal(0u, Module.InDatVectorSize((std.gp*)d));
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
        Assert.Equal(0, *(int*)((byte*)roi + 4));
        Module.VectorAppend(roi, 1);
        Module.bmy(roi);
        Assert.Equal(new[] { 0, 0, 0 }, new[] { *(int*)((byte*)roi + 4), *(int*)((byte*)roi + 8), *(int*)((byte*)roi + 12) });
    }
}
