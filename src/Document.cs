using System;
using Microsoft.VisualC;

internal unsafe partial class Module
{
    /// <summary>
    /// Makes room for one more element of size bytes at the end of a vector (begin, end and
    /// capacity at +4, +8 and +12) and gives the new, zeroed slot.
    /// </summary>
    public static byte* VectorAppend(void* vec, int size)
    {
        byte* begin = *(byte**)((byte*)vec + 4);
        byte* end = *(byte**)((byte*)vec + 8);
        if (end == *(byte**)((byte*)vec + 12)) {
            int count = (int)(end - begin) / size;
            byte* grown = (byte*)@new((uint)((count * 2 + 1) * size));
            if (begin != null) {
                memmove(grown, begin, (uint)(end - begin));
                delete(begin);
            }
            *(byte**)((byte*)vec + 4) = grown;
            *(byte**)((byte*)vec + 12) = grown + (count * 2 + 1) * size;
            end = grown + count * size;
        }
        *(byte**)((byte*)vec + 8) = end + size;
        for (int n = 0; n < size; n++) {
            end[n] = 0;
        }
        return end;
    }

    public static void bxo(CPetCTViewerDoc* doc) { }
    public static void bxl(CPetCTViewerDoc* doc, int next) { }
    public static void bxy(CPetCTViewerDoc* doc) { }
    public static int bxi(CPetCTViewerDoc* doc, int set) { return 0; }
    public static void bym(CPetCTViewerDoc* doc, int set) { }
    public static void bsa(CDicomImage* i) { }
    /// <summary>
    /// Writes *_Val into each of _Count elements from _Ptr.
    /// </summary>
    public static void bqr(CImage.measDat* _Ptr, uint _Count, CImage.measDat* _Val, std.ah* _param3, std._Nonscalar_ptr_iterator_tag _param4)
    {
        CImage.measDat* p = _Ptr;
        for (uint n = _Count; n > 0u; n -= 1u) {
            *p = *_Val;
            p += 1;
        }
    }

    /// <summary>
    /// Copies [_First, _Last) to _Dest and returns the end of the copy.
    /// </summary>
    public static CImage.measDat* brd(CImage.measDat* _First, CImage.measDat* _Last, CImage.measDat* _Dest, std.ah* _param3, std._Nonscalar_ptr_iterator_tag _param4)
    {
        uint count = (uint)((nint)_Last - (nint)_First);
        return (CImage.measDat*)((nint)memmove(_Dest, _First, count) + (int)count);
    }

    /// <summary>
    /// Writes *_Val into each of _Count elements from _Ptr.
    /// </summary>
    public static void bqs(CImage.chinaDat* _Ptr, uint _Count, CImage.chinaDat* _Val, std.aj* _param3, std._Nonscalar_ptr_iterator_tag _param4)
    {
        CImage.chinaDat* p = _Ptr;
        for (uint n = _Count; n > 0u; n -= 1u) {
            *p = *_Val;
            p += 1;
        }
    }

    /// <summary>
    /// Copies [_First, _Last) to _Dest and returns the end of the copy.
    /// </summary>
    public static CImage.chinaDat* bre(CImage.chinaDat* _First, CImage.chinaDat* _Last, CImage.chinaDat* _Dest, std.aj* _param3, std._Nonscalar_ptr_iterator_tag _param4)
    {
        uint count = (uint)((nint)_Last - (nint)_First);
        return (CImage.chinaDat*)((nint)memmove(_Dest, _First, count) + (int)count);
    }

    /// <summary>
    /// Writes *_Val into each of _Count elements from _Ptr.
    /// </summary>
    public static void bqt(CPetCTViewerView.myBookMark* _Ptr, uint _Count, CPetCTViewerView.myBookMark* _Val, std.fc* _param3, std._Nonscalar_ptr_iterator_tag _param4)
    {
        CPetCTViewerView.myBookMark* p = _Ptr;
        for (uint n = _Count; n > 0u; n -= 1u) {
            *p = *_Val;
            p += 1;
        }
    }

    /// <summary>
    /// Copies [_First, _Last) to _Dest and returns the end of the copy.
    /// </summary>
    public static CPetCTViewerView.myBookMark* brf(CPetCTViewerView.myBookMark* _First, CPetCTViewerView.myBookMark* _Last, CPetCTViewerView.myBookMark* _Dest, std.fc* _param3, std._Nonscalar_ptr_iterator_tag _param4)
    {
        uint count = (uint)((nint)_Last - (nint)_First);
        return (CPetCTViewerView.myBookMark*)((nint)memmove(_Dest, _First, count) + (int)count);
    }

    /// <summary>
    /// Writes *_Val into each of _Count elements from _Ptr.
    /// </summary>
    public static void bqu(CPoint* _Ptr, uint _Count, CPoint* _Val, std.ev* _param3, std._Nonscalar_ptr_iterator_tag _param4)
    {
        CPoint* p = _Ptr;
        for (uint n = _Count; n > 0u; n -= 1u) {
            *p = *_Val;
            p += 1;
        }
    }

    /// <summary>
    /// Copies [_First, _Last) to _Dest and returns the end of the copy.
    /// </summary>
    public static CPoint* brg(CPoint* _First, CPoint* _Last, CPoint* _Dest, std.ev* _param3, std._Nonscalar_ptr_iterator_tag _param4)
    {
        uint count = (uint)((nint)_Last - (nint)_First);
        return (CPoint*)((nint)memmove(_Dest, _First, count) + (int)count);
    }

    /// <summary>
    /// Writes *_Val into each of _Count elements from _Ptr.
    /// </summary>
    public static void bqv(svPnt1* _Ptr, uint _Count, svPnt1* _Val, std.ew* _param3, std._Nonscalar_ptr_iterator_tag _param4)
    {
        svPnt1* p = _Ptr;
        for (uint n = _Count; n > 0u; n -= 1u) {
            *p = *_Val;
            p += 1;
        }
    }

    /// <summary>
    /// Copies [_First, _Last) to _Dest and returns the end of the copy.
    /// </summary>
    public static svPnt1* brh(svPnt1* _First, svPnt1* _Last, svPnt1* _Dest, std.ew* _param3, std._Nonscalar_ptr_iterator_tag _param4)
    {
        uint count = (uint)((nint)_Last - (nint)_First);
        return (svPnt1*)((nint)memmove(_Dest, _First, count) + (int)count);
    }

    /// <summary>
    /// Writes *_Val into each of _Count elements from _Ptr.
    /// </summary>
    public static void bqw(roiStoreDat* _Ptr, uint _Count, roiStoreDat* _Val, std.ey* _param3, std._Nonscalar_ptr_iterator_tag _param4)
    {
        roiStoreDat* p = _Ptr;
        for (uint n = _Count; n > 0u; n -= 1u) {
            *p = *_Val;
            p += 1;
        }
    }

    /// <summary>
    /// Copies [_First, _Last) to _Dest and returns the end of the copy.
    /// </summary>
    public static roiStoreDat* bri(roiStoreDat* _First, roiStoreDat* _Last, roiStoreDat* _Dest, std.ey* _param3, std._Nonscalar_ptr_iterator_tag _param4)
    {
        uint count = (uint)((nint)_Last - (nint)_First);
        return (roiStoreDat*)((nint)memmove(_Dest, _First, count) + (int)count);
    }

    /// <summary>
    /// Writes *_Val into each of _Count elements from _Ptr.
    /// </summary>
    public static void bzn(CPetCTViewerDoc.inDat1* _Ptr, uint _Count, CPetCTViewerDoc.inDat1* _Val, std.gq* _param3, std._Nonscalar_ptr_iterator_tag _param4)
    {
        CPetCTViewerDoc.inDat1* p = _Ptr;
        for (uint n = _Count; n > 0u; n -= 1u) {
            *p = *_Val;
            p += 1;
        }
    }

    /// <summary>
    /// Copies [_First, _Last) to _Dest and returns the end of the copy.
    /// </summary>
    public static CPetCTViewerDoc.inDat1* bzp(CPetCTViewerDoc.inDat1* _First, CPetCTViewerDoc.inDat1* _Last, CPetCTViewerDoc.inDat1* _Dest, std.gq* _param3, std._Nonscalar_ptr_iterator_tag _param4)
    {
        uint count = (uint)((nint)_Last - (nint)_First);
        return (CPetCTViewerDoc.inDat1*)((nint)memmove(_Dest, _First, count) + (int)count);
    }

    /// <summary>
    /// Destroys the CStrings in [_First, _Last).
    /// </summary>
    public static void bhj(uint _First, int _Last, std.ee* _param3, std._Nonscalar_ptr_iterator_tag _param4)
    {
        for (uint p = _First; p != (uint)_Last; p += 4u) {
            atu((ATL.r*)p);
        }
    }
}
