using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

// The program's classes, declared as native classes: blocks of bytes whose fields are reached by
// offset. Pointers stored in fields are 4 bytes wide (a 32-bit process).

/// <summary>
/// The application. +164 a handle closed at exit, +168 the profile section name (a char pointer).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 176)]
[NativeCppClass]
internal struct CPetCTViewerApp { }

/// <summary>
/// The main frame: a CFrameWnd whose controls MainFrameEnableControls enables.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 208)]
[NativeCppClass]
internal struct CMainFrame { }

/// <summary>
/// The document. +68 modified flag (CDocument). +112 + set * 280 the six image sets (CPetViewImage),
/// 0-2 the first study and 3-5 the second. +2540 the files named at the start (a vector of CString,
/// std.CStringVector), +2556 the index of the file read last, +2560 second study loaded, +2564 load into the
/// second study, +2568 middle set in use.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 2576)]
[NativeCppClass]
internal struct CPetCTViewerDoc
{
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    [NativeCppClass]
    internal struct inDat1 { }
}

/// <summary>
/// The view. +28 window, +80 document, +128 rotating projection shown, +132 mouse mode, +156 client
/// width, +184 content width, +196 ready, +204 panes changed, +208 redraw pending, +15676 + pane * 4
/// a memory DC per pane, +15696 panels shown, +15704 layout, +15708 current image set, +15712 second
/// image set, +15716 image of pane 2, +15728 invert, +17008 rotation step (of 32), +17016 rotating,
/// +17024 depth factor, +17036 render mode, +17068 overlay, +17072 + p * 4 palette set, +17084 the
/// palettes (RGB, 256 a palette), +22460 frame, +22464 slice, +22468 second image's slice, +22516
/// Ctrl held, +22532 + v * 8 the window (two fractions of the range) of view v, +22556 + v * 4
/// blank saturated, +22568 palette, +22720 selected view, +22740 frame count,
/// +22744 cine running, +22756 bookmarks (std.BookMarkVector), +22830 patient name, +22856 patient
/// id, +22874 study date, +23000 key timer, +23008 projection image set.
/// +23048 the measure page (CMeasure*), +23052 the marker page, +23056 the float text page,
/// +23064 pane width, +23068 pane height, +23072 the point last pressed (x, y; -1 before a press),
/// +23080 + v * 8 band filter min and +23084 + v * 8 max of view v (0-2), +23104 the current
/// bookmark.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 23112)]
[NativeCppClass]
internal struct CPetCTViewerView
{
    /// <summary>
    /// slice, frame, image, rotation, three window pairs (floats), layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 44)]
    [NativeCppClass]
    internal struct myBookMark { }
}

/// <summary>
/// An image. +4 pixels (short, x fastest, then y, then z), +8 bits allocated, +12/+16/+20 size x, y, z,
/// +24/+28/+32 spacing, +36/+40/+44 position, +48/+52 min/max, +56 measurements
/// (std.MeasDatVector), +72 markers (std.ChinaDatVector), +88 description (CString), +100 rescale
/// slope, +104 rescale intercept, +112 unit factor, +116 float texts (std.RoiStoreDatVector).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 132)]
[NativeCppClass]
internal struct CImage
{
    /// <summary>
    /// x0, y0, x1, y1, slice, frame, max, mean, min (floats for the last three), one spare.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 40)]
    [NativeCppClass]
    internal struct measDat { }

    /// <summary>
    /// x, y, slice, colour.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    [NativeCppClass]
    internal struct chinaDat { }
}

/// <summary>
/// A DICOM image: a CImage, then +132 patient name (64 chars), +196 patient id (32), +228 study
/// date (16), +244 modality (4), +248 the document's file it came from, +272 frames.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 280)]
[NativeCppClass]
internal struct CDicomImage { }

[StructLayout(LayoutKind.Sequential, Size = 280)]
[NativeCppClass]
internal struct CPetViewImage { }

[StructLayout(LayoutKind.Sequential, Size = 6)]
[NativeCppClass]
internal struct svPnt1 { }

/// <summary>
/// A float text: x, y, slice, frame, then the text (128 chars).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 144)]
[NativeCppClass]
internal struct roiStoreDat { }

[StructLayout(LayoutKind.Sequential, Size = 16)]
[NativeCppClass]
internal struct roiDat { }

[StructLayout(LayoutKind.Sequential, Size = 136)]
[NativeCppClass]
internal struct CMeasure { }

[StructLayout(LayoutKind.Sequential, Size = 160)]
[NativeCppClass]
internal struct CMyBookmark { }

[StructLayout(LayoutKind.Sequential, Size = 172)]
[NativeCppClass]
internal struct CChinaMarker { }

[StructLayout(LayoutKind.Sequential, Size = 136)]
[NativeCppClass]
internal struct CFloatText { }

/// <summary>
/// The volume page: +132 in setup, +144 projection image set, +148 frames, +152 depth factor,
/// +176 click kind.
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 192)]
[NativeCppClass]
internal struct CVolume { }

[StructLayout(LayoutKind.Sequential, Size = 136)]
[NativeCppClass]
internal struct CSaveGraphics { }

[StructLayout(LayoutKind.Sequential, Size = 120)]
[NativeCppClass]
internal struct COverrangePet { }

[StructLayout(LayoutKind.Sequential, Size = 152)]
[NativeCppClass]
internal struct CTeachingDB { }

/// <summary>
/// +112, +116, +120, +208 the fields of entry +124; +212 + n * 16 the four entries (three CStrings
/// and the check).
/// </summary>
[StructLayout(LayoutKind.Sequential, Size = 276)]
[NativeCppClass]
internal struct CMultipleDB { }

[StructLayout(LayoutKind.Sequential, Size = 160)]
[NativeCppClass]
internal struct CPatientDataDlg { }

[StructLayout(LayoutKind.Sequential, Size = 112)]
[NativeCppClass]
internal struct CAboutDlg { }

namespace std
{
    // The program's vectors: 16 bytes with begin, end and capacity at +4, +8 and +12, and their
    // allocators.
    [StructLayout(LayoutKind.Sequential, Size = 16)] [NativeCppClass] internal struct MeasDatVector { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] [NativeCppClass] internal struct ChinaDatVector { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] [NativeCppClass] internal struct PointerVector { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] [NativeCppClass] internal struct WordVector { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] [NativeCppClass] internal struct CStringVector { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] [NativeCppClass] internal struct BookMarkVector { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] [NativeCppClass] internal struct RoiStoreDatVector { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] [NativeCppClass] internal struct PointVector { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] [NativeCppClass] internal struct SvPntVector { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] [NativeCppClass] internal struct InDatVector { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct MeasDatAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct ChinaDatAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct PointerAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct WordAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct CStringAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct BookMarkAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct PointAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct SvPntAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct RoiStoreDatAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] [NativeCppClass] internal struct InDatAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _Nonscalar_ptr_iterator_tag { }
    [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct _Scalar_ptr_iterator_tag { }
}
