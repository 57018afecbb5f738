using System;
using System.Globalization;
using System.IO;
using System.Text;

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

    /// <summary>
    /// Reads an explicit VR little endian DICOM file with 16-bit pixels into img: 1, or 0 when the file
    /// is missing or not such a file. Only the tags the program uses are read.
    /// </summary>
    public static int DicomImageLoad(CDicomImage* img, sbyte* path)
    {
        string name = new string(path);
        byte[] data = File.Exists(name) ? File.ReadAllBytes(name) : new byte[0];
        if (data.Length < 132 || Encoding.ASCII.GetString(data, 128, 4) != "DICM") {
            return 0;
        }
        DicomImageDestruct(img);
        *(int*)((byte*)img + 272) = 1;
        int at = 132;
        int pixels = 0;
        fixed (byte* file = data) {
            while (at + 8 <= data.Length) {
                int tag = *(ushort*)(file + at) << 16 | *(ushort*)(file + at + 2);
                string vr = Encoding.ASCII.GetString(data, at + 4, 2);
                int length;
                if (vr == "OB" || vr == "OW" || vr == "OF" || vr == "SQ" || vr == "UT" || vr == "UN") {
                    length = *(int*)(file + at + 8);
                    at += 12;
                }
                else {
                    length = *(ushort*)(file + at + 6);
                    at += 8;
                }
                if (length < 0 || at + length > data.Length) {
                    return 0;
                }
                string text = Encoding.ASCII.GetString(data, at, length).TrimEnd(' ', '\0');
                byte* value = file + at;
                if (length == 0) {
                    // An empty value (allowed for slice thickness, name, id, date) leaves the field as if absent.
                    continue;
                }
                switch (tag) {
                    case 0x00080020: DicomText((byte*)img + 228, text, 16); break;
                    case 0x00080060: DicomText((byte*)img + 244, text, 4); break;
                    case 0x00100010: DicomText((byte*)img + 132, text, 64); break;
                    case 0x00100020: DicomText((byte*)img + 196, text, 32); break;
                    case 0x00280008: *(int*)((byte*)img + 20) = int.Parse(text); break;
                    case 0x00280010: *(int*)((byte*)img + 16) = *(ushort*)value; break;
                    case 0x00280011: *(int*)((byte*)img + 12) = *(ushort*)value; break;
                    case 0x00280030: *(float*)((byte*)img + 28) = DicomNumber(text.Split('\\')[0]); *(float*)((byte*)img + 24) = DicomNumber(text.Split('\\')[1]); break;
                    case 0x00180050: *(float*)((byte*)img + 32) = DicomNumber(text); break;
                    case 0x00280100: *(ushort*)((byte*)img + 8) = *(ushort*)value; break;
                    case 0x00281052: *(float*)((byte*)img + 104) = DicomNumber(text); break;
                    case 0x00281053: *(float*)((byte*)img + 100) = DicomNumber(text); break;
                    case 0x00540101: *(int*)((byte*)img + 272) = *(ushort*)value; break;
                    case 0x7FE00010:
                        pixels = length;
                        *(void**)((byte*)img + 4) = @new((uint)length);
                        memmove(*(void**)((byte*)img + 4), value, (uint)length);
                        break;
                }
                at += length;
            }
        }
        if (*(int*)((byte*)img + 20) == 0) {
            *(int*)((byte*)img + 20) = 1;
        }
        int size = *(int*)((byte*)img + 12) * *(int*)((byte*)img + 16) * *(int*)((byte*)img + 20);
        if (*(int*)((byte*)img + 4) == 0 || *(ushort*)((byte*)img + 8) != 16 || size * 2 > pixels) {
            DicomImageDestruct(img);
            return 0;
        }
        return 1;
    }

    static void DicomText(byte* dest, string text, int size)
    {
        for (int n = 0; n < size; n++) {
            dest[n] = n < text.Length && n < size - 1 ? (byte)text[n] : (byte)0;
        }
    }

    static float DicomNumber(string text)
    {
        return float.Parse(text, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Loads file n of the document into its set of the study (PT into set 0, or into set 1 while set 0
    /// holds another file, CT into set 2, 3 on for the second study): replace 0 only into an empty
    /// set, 1 in place of what is there, 2 also as the current image of the first study. Says so when
    /// it cannot be read.
    /// </summary>
    public static int DocLoadFile(CPetCTViewerDoc* doc, int n, int study, int replace)
    {
        sbyte* path = *(sbyte**)(*(byte**)((byte*)doc + 2544) + n * 4);
        CDicomImage* img = (CDicomImage*)@new((uint)sizeof(CDicomImage));
        int loaded = DicomImageLoad(img, path);
        if (loaded == 0) {
            sbyte* message = CStr("Cannot read " + new string(path) + " as a DICOM image.");
            AfxMessageBox(message);
            delete(message);
        }
        int set = study * 3 + (Str((byte*)img + 244) == "CT" ? 2 : 0);
        if (set % 3 == 0 && DocHasImage(doc, set) != 0 && *(int*)((byte*)doc + 112 + set * 280 + 248) != n) {
            set++;
        }
        CDicomImage* target = (CDicomImage*)((byte*)doc + 112 + set * 280);
        *(int*)((byte*)doc + 2556) = n;
        if (loaded != 0 && (replace != 0 || DocHasImage(doc, set) == 0)) {
            DicomImageDestruct(target);
            memmove(target, img, (uint)sizeof(CDicomImage));
            *(int*)((byte*)img + 4) = 0;
            *(int*)((byte*)target + 248) = n;
            *(int*)((byte*)doc + 2568) |= set % 3 == 1 ? 1 : 0;
            if (study != 0) {
                *(int*)((byte*)doc + 2560) = 1;
            }
            DocFindMinMax(doc, set);
            if (replace == 2 && study == 0) {
                *(int*)((byte*)theView + 15708) = set;
            }
            ViewRender((CPetCTViewerView*)theView);
        }
        DicomImageDestruct(img);
        delete(img);
        return loaded;
    }

    /// <summary>
    /// Opens the document's files, each into its set while that set is empty; without a PT, the CT
    /// is the current image and the projection set.
    /// </summary>
    public static void DocOpenFiles(CPetCTViewerDoc* doc)
    {
        int count = *(int*)((byte*)doc + 2548) - *(int*)((byte*)doc + 2544) >> 2;
        for (int n = 0; n < count; n++) {
            DocLoadFile(doc, n, 0, 0);
        }
        *(int*)((byte*)doc + 2556) = 0;
        if (DocHasImage(doc, 0) == 0 && DocHasImage(doc, 2) != 0) {
            *(int*)((byte*)theView + 15708) = 2;
            *(int*)((byte*)theView + 15716) = *(int*)((byte*)theView + 23008) = 2;
            ViewRender((CPetCTViewerView*)theView);
        }
    }

    /// <summary>
    /// Loads the next (1) or previous (0) file, wrapping, into the first study, or into the second
    /// while the flag at 2564 is set.
    /// </summary>
    public static void DocStepFile(CPetCTViewerDoc* doc, int next)
    {
        int count = *(int*)((byte*)doc + 2548) - *(int*)((byte*)doc + 2544) >> 2;
        if (count > 0) {
            int n = (*(int*)((byte*)doc + 2556) + (next != 0 ? 1 : count - 1)) % count;
            DocLoadFile(doc, n, *(int*)((byte*)doc + 2564), 2);
        }
    }

    /// <summary>
    /// Loads again the file of every set that holds an image.
    /// </summary>
    public static void DocReload(CPetCTViewerDoc* doc)
    {
        for (int set = 0; set < 6; set++) {
            if (DocHasImage(doc, set) != 0) {
                DocLoadFile(doc, *(int*)((byte*)doc + 112 + set * 280 + 248), set / 3, 1);
            }
        }
    }

    public static int DocHasImage(CPetCTViewerDoc* doc, int set)
    {
        return *(int*)((byte*)doc + 112 + set * 280 + 4) != 0 ? 1 : 0;
    }

    /// <summary>
    /// Works out the min and max value of a set; an empty set is skipped.
    /// </summary>
    public static void DocFindMinMax(CPetCTViewerDoc* doc, int set)
    {
        CImage* img = (CImage*)((byte*)doc + 112 + set * 280);
        if (DocHasImage(doc, set) == 0) {
            return;
        }
        int size = *(int*)((byte*)img + 12) * *(int*)((byte*)img + 16) * *(int*)((byte*)img + 20);
        float min = float.MaxValue;
        float max = float.MinValue;
        for (int n = 0; n < size; n++) {
            // Pixel (n, 0, 0) is the n-th of the buffer.
            float value = ViewGetPixelValue((byte*)img, n, 0, 0);
            min = Math.Min(min, value);
            max = Math.Max(max, value);
        }
        *(float*)((byte*)img + 48) = min;
        *(float*)((byte*)img + 52) = max;
    }

    /// <summary>
    /// ~CDicomImage: releases the image through ImageRelease and its float texts.
    /// </summary>
    public static void DicomImageDestruct(CDicomImage* self)
    {
        ImageRelease((CImage*)self);
        RoiStoreDatVectorTidy((std.RoiStoreDatVector*)((byte*)self + 116));
    }

    /// <summary>
    /// Writes the size bytes at val into each of count elements from ptr: the fill of every element
    /// vector below. Their copies go through CopyWords, as every element size is even.
    /// </summary>
    static void VectorFill(void* ptr, uint count, void* val, int size)
    {
        for (uint n = 0; n < count; n++) {
            memmove((byte*)ptr + n * size, val, (uint)size);
        }
    }

    public static void MeasDatUninitFill(CImage.measDat* _Ptr, uint _Count, CImage.measDat* _Val, std.MeasDatAllocator* alloc, std._Nonscalar_ptr_iterator_tag tag)
    {
        VectorFill(_Ptr, _Count, _Val, 40);
    }

    public static CImage.measDat* MeasDatUninitCopy(CImage.measDat* _First, CImage.measDat* _Last, CImage.measDat* _Dest, std.MeasDatAllocator* alloc, std._Nonscalar_ptr_iterator_tag tag)
    {
        return (CImage.measDat*)CopyWords((ushort*)_First, (ushort*)_Last, (ushort*)_Dest, default(std._Scalar_ptr_iterator_tag));
    }

    public static void ChinaDatUninitFill(CImage.chinaDat* _Ptr, uint _Count, CImage.chinaDat* _Val, std.ChinaDatAllocator* alloc, std._Nonscalar_ptr_iterator_tag tag)
    {
        VectorFill(_Ptr, _Count, _Val, 16);
    }

    public static CImage.chinaDat* ChinaDatUninitCopy(CImage.chinaDat* _First, CImage.chinaDat* _Last, CImage.chinaDat* _Dest, std.ChinaDatAllocator* alloc, std._Nonscalar_ptr_iterator_tag tag)
    {
        return (CImage.chinaDat*)CopyWords((ushort*)_First, (ushort*)_Last, (ushort*)_Dest, default(std._Scalar_ptr_iterator_tag));
    }

    public static void BookMarkUninitFill(CPetCTViewerView.myBookMark* _Ptr, uint _Count, CPetCTViewerView.myBookMark* _Val, std.BookMarkAllocator* alloc, std._Nonscalar_ptr_iterator_tag tag)
    {
        VectorFill(_Ptr, _Count, _Val, 44);
    }

    public static CPetCTViewerView.myBookMark* BookMarkUninitCopy(CPetCTViewerView.myBookMark* _First, CPetCTViewerView.myBookMark* _Last, CPetCTViewerView.myBookMark* _Dest, std.BookMarkAllocator* alloc, std._Nonscalar_ptr_iterator_tag tag)
    {
        return (CPetCTViewerView.myBookMark*)CopyWords((ushort*)_First, (ushort*)_Last, (ushort*)_Dest, default(std._Scalar_ptr_iterator_tag));
    }

    public static void PointUninitFill(CPoint* _Ptr, uint _Count, CPoint* _Val, std.PointAllocator* alloc, std._Nonscalar_ptr_iterator_tag tag)
    {
        VectorFill(_Ptr, _Count, _Val, 8);
    }

    public static CPoint* PointUninitCopy(CPoint* _First, CPoint* _Last, CPoint* _Dest, std.PointAllocator* alloc, std._Nonscalar_ptr_iterator_tag tag)
    {
        return (CPoint*)CopyWords((ushort*)_First, (ushort*)_Last, (ushort*)_Dest, default(std._Scalar_ptr_iterator_tag));
    }

    public static void SvPntUninitFill(svPnt1* _Ptr, uint _Count, svPnt1* _Val, std.SvPntAllocator* alloc, std._Nonscalar_ptr_iterator_tag tag)
    {
        VectorFill(_Ptr, _Count, _Val, 6);
    }

    public static svPnt1* SvPntUninitCopy(svPnt1* _First, svPnt1* _Last, svPnt1* _Dest, std.SvPntAllocator* alloc, std._Nonscalar_ptr_iterator_tag tag)
    {
        return (svPnt1*)CopyWords((ushort*)_First, (ushort*)_Last, (ushort*)_Dest, default(std._Scalar_ptr_iterator_tag));
    }

    public static void RoiStoreDatUninitFill(roiStoreDat* _Ptr, uint _Count, roiStoreDat* _Val, std.RoiStoreDatAllocator* alloc, std._Nonscalar_ptr_iterator_tag tag)
    {
        VectorFill(_Ptr, _Count, _Val, 144);
    }

    public static roiStoreDat* RoiStoreDatUninitCopy(roiStoreDat* _First, roiStoreDat* _Last, roiStoreDat* _Dest, std.RoiStoreDatAllocator* alloc, std._Nonscalar_ptr_iterator_tag tag)
    {
        return (roiStoreDat*)CopyWords((ushort*)_First, (ushort*)_Last, (ushort*)_Dest, default(std._Scalar_ptr_iterator_tag));
    }

    public static void InDatUninitFill(CPetCTViewerDoc.inDat1* _Ptr, uint _Count, CPetCTViewerDoc.inDat1* _Val, std.InDatAllocator* alloc, std._Nonscalar_ptr_iterator_tag tag)
    {
        VectorFill(_Ptr, _Count, _Val, 8);
    }

    public static CPetCTViewerDoc.inDat1* InDatUninitCopy(CPetCTViewerDoc.inDat1* _First, CPetCTViewerDoc.inDat1* _Last, CPetCTViewerDoc.inDat1* _Dest, std.InDatAllocator* alloc, std._Nonscalar_ptr_iterator_tag tag)
    {
        return (CPetCTViewerDoc.inDat1*)CopyWords((ushort*)_First, (ushort*)_Last, (ushort*)_Dest, default(std._Scalar_ptr_iterator_tag));
    }

    /// <summary>
    /// Destroys the CStrings in [_First, _Last).
    /// </summary>
    public static void DestroyStrings(uint _First, int _Last, std.CStringAllocator* alloc, std._Nonscalar_ptr_iterator_tag tag)
    {
        for (uint p = _First; p != (uint)_Last; p += 4u) {
            CStringEmpty((ATL.CSimpleStringT*)p);
        }
    }
}
