/*
 * Event handlers and small helpers for an MFC-based viewer application: dialog data exchange,
 * application profile access, document file stepping, container and time utilities, and the view's
 * intensity mapping, window/level, frame, rotation and layout commands. Object state is reached
 * through byte offsets on a self pointer, so each offset is a field shared between the methods
 * that read or write it. For example, the per-view window pair at 22532/22536 plus view*8 is
 * written by ViewSetWindowLevel and read by both mapping methods. Most view commands follow one
 * order: change state fields, re-render through ViewRender, ViewRenderSlices or ViewRenderPane,
 * set the int at 208 to 1, then invalidate the window handle stored at offset 28 so painting
 * happens later.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

internal partial class Module
{
	/// <summary>
	/// The control bound to id 1136 is attached to the window object at offset 128, so its handle
	/// sits at 128+28 = 156; that is the handle OnSelChange and OnInitDialog send messages to.
	/// </summary>
	public unsafe static void MultipleDbDoDataExchange(CMultipleDB* self, CDataExchange* pDX)
	{
	    DDX_Text(pDX, 1050, (ATL.CStringT*)((byte*)self + 112));
	    DDX_Check(pDX, 1143, (int*)((byte*)self + 116));
	    DDX_Text(pDX, 1052, (ATL.CStringT*)((byte*)self + 120));
	    DDX_Control(pDX, 1136, (CWnd*)((byte*)self + 128));
	    DDX_Text(pDX, 1145, (ATL.CStringT*)((byte*)self + 208));
	}
	
	public unsafe static void MultipleDbOnSelChange(CMultipleDB* self)
	{
	    // The current entry is stored before the new index is read into offset 124, so edits go
	    // into the entry that was showing; reversing the order would write them into the newly
	    // selected entry.
	    MultipleDbStoreEntry(self);
	    *(int*)((byte*)self + 124) = SendMessageA(*(HWND__**)((byte*)self + 156), 327u, 0u, 0);
	    MultipleDbShowEntry(self);
	}
	
	public unsafe static int MultipleDbOnInitDialog(CMultipleDB* self)
	{
	    // Base initialisation runs first, then the combo is filled before message 334 with wParam
	    // 0 is sent to it, and only then is the entry shown. The return value of 1 follows the MFC
	    // convention for leaving focus to the system.
	    DialogOnInitDialog((CDialog*)self);
	    MultipleDbFillCombo(self);
	    SendMessageA(*(HWND__**)((byte*)self + 156), 334u, 0u, 0);
	    MultipleDbShowEntry(self);
	    return 1;
	}
	
	public unsafe static void MultipleDbOnOK(CMultipleDB* self)
	{
	    // Stores the entry being edited before the base OK handling, so the last changes are not
	    // lost when the dialog closes.
	    MultipleDbStoreEntry(self);
	    DialogOnOK((CDialog*)self);
	}
	
	public unsafe static void PatientDataDoDataExchange(CPatientDataDlg* self, CDataExchange* pDX)
	{
	    float* weight = (float*)((byte*)self + 112);
	    DDX_Text(pDX, 1042, weight);
	    // The validation follows the DDX_Text call for the same field, which MFC requires; it
	    // limits the float at offset 112 to the range 0 to 1E+20.
	    DDV_MinMaxFloat(pDX, weight, 0f, 1E+20f);
	    DDX_Text(pDX, 1040, (ATL.CStringT*)((byte*)self + 116));
	    DDX_Text(pDX, 1041, (ATL.CStringT*)((byte*)self + 120));
	    DDX_Text(pDX, 1039, (ATL.CStringT*)((byte*)self + 124));
	    DDX_Check(pDX, 1047, (int*)((byte*)self + 128));
	    DDX_Text(pDX, 1048, (ATL.CStringT*)((byte*)self + 132));
	    DDX_Text(pDX, 1043, (ATL.CStringT*)((byte*)self + 156));
	}
	
	public unsafe static int AppExitInstance(CPetCTViewerApp* self)
	{
	    // A handle value of 0 means nothing to close; a nonzero handle is closed before the base
	    // exit runs.
	    uint handle = (uint)(*(int*)((byte*)self + 164));
	    if (handle != 0)
	    {
	        CloseHandle((void*)handle);
	    }
	    return WinAppExitInstance((CWinApp*)self);
	}
	
	public unsafe static ATL.CStringT* AppGetProfileString(CPetCTViewerApp* self, ATL.CStringT* result, sbyte* lpszEntry, sbyte* lpszDefault)
	{
	    // The int at offset 168 is passed as the section argument; the same value is used by all
	    // four profile methods, so each of them reads or writes the same section.
	    WinAppGetProfileString((CWinApp*)self, result, *(int*)((byte*)self + 168), lpszEntry, lpszDefault);
	    return result;
	}
	
	public unsafe static int AppGetProfileInt(CPetCTViewerApp* self, sbyte* lpszEntry, int defValue)
	{
	    return (int)WinAppGetProfileInt((CWinApp*)self, *(int*)((byte*)self + 168), lpszEntry, defValue);
	}
	
	public unsafe static int AppWriteProfileString(CPetCTViewerApp* self, sbyte* lpszEntry, sbyte* lpszValue)
	{
	    return WinAppWriteProfileString((CWinApp*)self, *(int*)((byte*)self + 168), lpszEntry, lpszValue);
	}
	
	public unsafe static int AppWriteProfileInt(CPetCTViewerApp* self, sbyte* lpszEntry, int iValue)
	{
	    return WinAppWriteProfileInt((CWinApp*)self, *(int*)((byte*)self + 168), lpszEntry, iValue);
	}
	
	public unsafe static void AboutDlgDestruct(CAboutDlg* self)
	{
	    DialogDestruct((CDialog*)self);
	}
	
	public unsafe static void AboutDlgDoDataExchange(CAboutDlg* self, CDataExchange* pDX)
	{
	}
	
	public unsafe static void PetViewImageDestruct(CPetViewImage* self)
	{
	    DicomImageDestruct((CDicomImage*)self);
	}
	
	/// <summary>
	/// Any nonzero result from the base new-document call is normalised to 1.
	/// </summary>
	public unsafe static int DocOnNewDocument(CPetCTViewerDoc* self)
	{
	    int result;
	    if (DocumentOnNewDocument((CDocument*)self) != 0)
	    {
	        result = 1;
	    }
	    else
	    {
	        result = 0;
	    }
	    return result;
	}
	
	public unsafe static void DocSerialize(CPetCTViewerDoc* self, CArchive* ar)
	{
	}
	
	public unsafe static void DocOnLoadNext(CPetCTViewerDoc* self)
	{
	    // DocStepFile takes 1 to step forward and 0 to step backward.
	    DocStepFile(self, 1);
	}
	
	public unsafe static void DocOnLoadPrevious(CPetCTViewerDoc* self)
	{
	    DocStepFile(self, 0);
	}
	
	public unsafe static void DocOnReload(CPetCTViewerDoc* self)
	{
	    DocReload(self);
	}
	
	public unsafe static void DocOnOpenIfNotLoaded(CPetCTViewerDoc* self)
	{
	    // Files are opened only when DocHasImage reports no image for index 4.
	    if (DocHasImage(self, 4) == 0)
	    {
	        DocOpenFiles(self);
	    }
	}
	
	/// <summary>
	/// The int at 2564 is set only for the duration of the step, so DocStepFile can tell a flagged
	/// step from a plain one; it is 0 again afterwards.
	/// </summary>
	public unsafe static void DocOnLoadPreviousFlagged(CPetCTViewerDoc* self)
	{
	    *(int*)((byte*)self + 2564) = 1;
	    DocStepFile(self, 0);
	    *(int*)((byte*)self + 2564) = 0;
	}
	
	public unsafe static void DocOnLoadNextFlagged(CPetCTViewerDoc* self)
	{
	    *(int*)((byte*)self + 2564) = 1;
	    DocStepFile(self, 1);
	    *(int*)((byte*)self + 2564) = 0;
	}
	
	/// <summary>
	/// The flag at 2560 selects the image set starting at 0 or at 3. Min/max is always found for
	/// the first and third entries of that set, and for the second only when the int at 2568 is
	/// nonzero. Example: 2560 set and 2568 clear gives calls for 3 and 5.
	/// </summary>
	public unsafe static void DocProcessImageSets(CPetCTViewerDoc* self)
	{
	    int first = 0;
	    if (*(int*)((byte*)self + 2560) != 0)
	    {
	        first = 3;
	    }
	    DocFindMinMax(self, first);
	    DocFindMinMax(self, first + 2);
	    if (*(int*)((byte*)self + 2568) != 0)
	    {
	        DocFindMinMax(self, first + 1);
	    }
	}
	
	/// <summary>
	/// Compares the string's buffer, read from its first word, against a multibyte C string with
	/// _mbscmp and returns true when they differ.
	/// </summary>
	[SpecialName]
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool CStringNotEquals(ATL.CStringT* str1, sbyte* psz2)
	{
	    int result;
	    if (_mbscmp(*(byte**)str1, (byte*)psz2) == 0)
	    {
	        result = 0;
	    }
	    else
	    {
	        result = 1;
	    }
	    return result != 0;
	}
	
	/// <summary>
	/// Zeroes the three words at 4, 8 and 12; the size and tidy methods below treat the word at 4
	/// as the first element and the word at 8 as one past the last.
	/// </summary>
	[SpecialName]
	public unsafe static std.PointerVector* VectorConstruct(std.PointerVector* self)
	{
	    *(int*)((byte*)self + 4) = 0;
	    *(int*)((byte*)self + 8) = 0;
	    *(int*)((byte*)self + 12) = 0;
	    return self;
	}
	
	/// <summary>
	/// Releases every string in [first, last), frees the block, and then zeroes all three words, so
	/// a later size query reports 0 and a repeated tidy finds nothing to free.
	/// </summary>
	public unsafe static void VectorTidy(std.CStringVector* self)
	{
	    uint first = (uint)(*(int*)((byte*)self + 4));
	    if (first != 0)
	    {
	        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
	        DestroyStrings(first, *(int*)((byte*)self + 8), (std.CStringAllocator*)self, tag);
	        delete((void*)(*(int*)((byte*)self + 4)));
	    }
	    *(int*)((byte*)self + 4) = 0;
	    *(int*)((byte*)self + 8) = 0;
	    *(int*)((byte*)self + 12) = 0;
	}
	
	/// <summary>
	/// Elements of this vector get no per-element destruction; only the block is freed before the
	/// three words are zeroed.
	/// </summary>
	public unsafe static void InDatVectorTidy(std.InDatVector* self)
	{
	    uint first = (uint)(*(int*)((byte*)self + 4));
	    if (first != 0)
	    {
	        delete((void*)first);
	    }
	    *(int*)((byte*)self + 4) = 0;
	    *(int*)((byte*)self + 8) = 0;
	    *(int*)((byte*)self + 12) = 0;
	}
	
	public unsafe static uint InDatVectorSize(std.InDatVector* self)
	{
	    uint first = (uint)(*(int*)((byte*)self + 4));
	    int result;
	    if (first == 0)
	    {
	        result = 0;
	    }
	    else
	    {
	        // Shift binds looser than subtraction, so this is (last - first) >> 3 with 8-byte
	        // elements. Example: first 0x1000 and last 0x1020 give 32 >> 3 = 4.
	        result = *(int*)((byte*)self + 8) - (int)first >> 3;
	    }
	    return (uint)result;
	}
	
	public unsafe static CPetCTViewerDoc.inDat1* InDatVectorFill(std.InDatVector* self, CPetCTViewerDoc.inDat1* _Ptr, uint _Count, CPetCTViewerDoc.inDat1* _Val)
	{
	    std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
	    InDatUninitFill(_Ptr, _Count, _Val, (std.InDatAllocator*)self, tag);
	    // Returns one past the filled range. Example: 3 elements from _Ptr end at _Ptr + 24 bytes.
	    return (CPetCTViewerDoc.inDat1*)((byte*)_Ptr + (int)(_Count * 8u));
	}
	
	public unsafe static CPetCTViewerDoc.inDat1* InDatVectorCopy(std.InDatVector* self, CPetCTViewerDoc.inDat1* _First, CPetCTViewerDoc.inDat1* _Last, CPetCTViewerDoc.inDat1* _Ptr)
	{
	    std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
	    return InDatUninitCopy(_First, _Last, _Ptr, (std.InDatAllocator*)self, tag);
	}
	
	/// <summary>
	/// Each element is a 4-byte string handle, copy-constructed into the destination. An empty
	/// range copies nothing and returns _Dest unchanged; otherwise the result is one past the last
	/// copy.
	/// </summary>
	public unsafe static ATL.CStringT* CopyStrings(ATL.CStringT* _First, ATL.CStringT* _Last, ATL.CStringT* _Dest, std._Nonscalar_ptr_iterator_tag tag)
	{
	    if ((byte*)_First != (byte*)_Last)
	    {
	        do
	        {
	            CStringCopyConstruct((ATL.CSimpleStringT*)_Dest, (ATL.CSimpleStringT*)_First);
	            _Dest = (ATL.CStringT*)((byte*)_Dest + 4);
	            _First = (ATL.CStringT*)((byte*)_First + 4);
	        }
	        while ((byte*)_First != (byte*)_Last);
	    }
	    return _Dest;
	}
	
	/// <summary>
	/// The modified flag is the int at offset 68, which DocumentIsModified returns unchanged.
	/// </summary>
	public unsafe static void DocumentSetModifiedFlag(CDocument* self, int bModified)
	{
	    *(int*)((byte*)self + 68) = bModified;
	}
	
	public unsafe static int DocumentIsModified(CDocument* self)
	{
	    return *(int*)((byte*)self + 68);
	}
	
	public unsafe static void ComBstrDestruct(ATL.CComBSTR* self)
	{
	    // Frees the BSTR held in the object's first word.
	    SysFreeString(*(IntPtr*)self);
	}
	
	[return: MarshalAs(UnmanagedType.U1)]
	public unsafe static bool TimeGetAsSystemTime(ATL.CTime* self, _SYSTEMTIME* st)
	{
	    // A null result from _localtime64 makes the method return false without touching st.
	    tm* time = _localtime64((long*)self);
	    if (time == null)
	    {
	        return false;
	    }
	    *(short*)st = (short)(*(int*)((byte*)time + 20) + 1900);
	    *(short*)((byte*)st + 2) = (short)(*(int*)((byte*)time + 16) + 1);
	    *(short*)((byte*)st + 4) = (short)(*(int*)((byte*)time + 24));
	    *(short*)((byte*)st + 6) = (short)(*(int*)((byte*)time + 12));
	    *(short*)((byte*)st + 8) = (short)(*(int*)((byte*)time + 8));
	    *(short*)((byte*)st + 10) = (short)(*(int*)((byte*)time + 4));
	    *(short*)((byte*)st + 12) = (short)(*(int*)time);
	    *(short*)((byte*)st + 14) = 0;
	    return true;
	}
	
	public unsafe static ATL.COleDateTimeSpan* OleDateTimeSubtract(ATL.COleDateTime* self, ATL.COleDateTimeSpan* span, ATL.COleDateTime* date)
	{
	    double value = *(double*)self;
	    double left;
	    double right;
	    // Negative OLE dates keep their time fraction positive, so they are first turned into a
	    // linear value. Example: -1.25 has whole part ceil(-1.25) = -1 and becomes -1 - (-1.25 +
	    // 1) = -0.75.
	    if (value >= 0.0)
	    {
	        left = value;
	    }
	    else
	    {
	        double whole = Math.Ceiling(value);
	        left = whole - (value - whole);
	    }
	    double otherValue = *(double*)date;
	    if (otherValue >= 0.0)
	    {
	        right = otherValue;
	    }
	    else
	    {
	        double otherWhole = Math.Ceiling(otherValue);
	        right = otherWhole - (otherValue - otherWhole);
	    }
	    double difference = left - right;
	    *(double*)span = difference;
	    *(int*)((byte*)span + 8) = 0;
	    // The span's status at offset 8 starts at 0 and becomes 1 when the difference exceeds
	    // 3.615897E+06 in either direction.
	    if (difference < -3.615897E+06 || difference > 3.615897E+06)
	    {
	        *(int*)((byte*)span + 8) = 1;
	    }
	    return span;
	}
	
	public unsafe static int ProgressStepIt(CProgressCtrl* self)
	{
	    return SendMessageA(*(HWND__**)((byte*)self + 28), 1029u, 0u, 0);
	}
	
	public unsafe static int ProgressSetStep(CProgressCtrl* self, int nStep)
	{
	    return SendMessageA(*(HWND__**)((byte*)self + 28), 1028u, (uint)nStep, 0);
	}
	
	public unsafe static void ProgressSetRange(CProgressCtrl* self, short nLower, short nUpper)
	{
	    // The range is packed into lParam with the upper bound in the high 16 bits and the lower
	    // bound in the low 16 bits. Example: 0 and 100 give 100 << 16 = 6553600.
	    SendMessageA(*(HWND__**)((byte*)self + 28), 1025u, 0u, (ushort)nUpper << 16 | (ushort)nLower);
	}
	
	/// <summary>
	/// Tolerates a null object and then returns null instead of reading the handle at offset 28.
	/// </summary>
	public unsafe static HWND__* WindowGetSafeHwnd(CWnd* self)
	{
	    HWND__* result;
	    if (self == null)
	    {
	        result = null;
	    }
	    else
	    {
	        result = *(HWND__**)((byte*)self + 28);
	    }
	    return result;
	}
	
	/// <summary>
	/// These four handlers differ only in the down flag (1 or 0) and the target routine. Each
	/// passes the current frame index from offset 22460.
	/// </summary>
	public unsafe static void ViewOnButtonDown(CPetCTViewerView* self, CPoint* point, int pane)
	{
	    ViewOnMainButton(self, point, pane, 1, *(int*)((byte*)self + 22460));
	}
	
	public unsafe static void ViewOnButtonUp(CPetCTViewerView* self, CPoint* point, int pane)
	{
	    ViewOnMainButton(self, point, pane, 0, *(int*)((byte*)self + 22460));
	}
	
	public unsafe static void ViewOnOtherButtonUp(CPetCTViewerView* self, CPoint* point, int pane)
	{
	    ViewOnOtherButton(self, point, pane, 0, *(int*)((byte*)self + 22460));
	}
	
	public unsafe static void ViewOnOtherButtonDown(CPetCTViewerView* self, CPoint* point, int pane)
	{
	    ViewOnOtherButton(self, point, pane, 1, *(int*)((byte*)self + 22460));
	}
	
	/// <summary>
	/// The window comes from the view's fraction pair (22532 and 22536 plus view*8), scaled onto
	/// [min, max]. Example: min 0, max 1000 and fractions 0.2 and 0.6 give 200 and 600, so val 400
	/// maps to (200/400)*256 = 128.
	/// </summary>
	public unsafe static byte ViewMapValueToByte(CPetCTViewerView* self, int view, float val, float min, float max, int type, float bandMin, float bandMax)
	{
	    // A bandMax below bandMin turns the band filter off. Otherwise any value outside
	    // [bandMin, bandMax] is drawn black.
	    if (bandMax >= bandMin && (val < bandMin || val > bandMax))
	    {
	        return 0;
	    }
	    double range = max - min;
	    // When the two fractions are equal, the stored upper fraction is raised by 0.0001
	    // permanently, so the later division by (upper - lower) never divides by zero.
	    if (*(float*)((byte*)self + 22532 + view * 8) == *(float*)((byte*)self + 22536 + view * 8))
	    {
	        *(float*)((byte*)self + 22536 + view * 8) = 0.0001f + *(float*)((byte*)self + 22536 + view * 8);
	    }
	    double lower;
	    double upper;
	    // A nonzero type together with a positive factor at 22712 scales both bounds by that
	    // factor and by 1.1 raised to the int at 23040. Example: an int of 2 gives a scale of
	    // 1.21.
	    if (type != 0 && !(*(float*)((byte*)self + 22712) <= 0f))
	    {
	        double scale = Math.Pow(1.1, *(int*)((byte*)self + 23040));
	        lower = (double)(*(float*)((byte*)self + 22532 + view * 8)) * (double)(*(float*)((byte*)self + 22712)) * scale * range + (double)min;
	        upper = (double)(*(float*)((byte*)self + 22536 + view * 8)) * (double)(*(float*)((byte*)self + 22712)) * scale * range + (double)min;
	    }
	    else
	    {
	        lower = (double)(*(float*)((byte*)self + 22532 + view * 8)) * range + (double)min;
	        upper = (double)(*(float*)((byte*)self + 22536 + view * 8)) * range + (double)min;
	    }
	    if (val <= lower)
	    {
	        return 0;
	    }
	    if (val >= upper)
	    {
	        byte result;
	        // Values at or above the upper bound give 255, unless the per-view int at 22556 +
	        // view*4 is positive; in that case they give 0.
	        if (*(int*)((byte*)self + 22556 + view * 4) <= 0)
	        {
	            result = 255;
	        }
	        else
	        {
	            result = 0;
	        }
	        return result;
	    }
	    // val lies strictly between the bounds here, so the fraction is below 1 and the mask keeps
	    // the result in 0..255.
	    return (byte)((uint)((val - lower) / (upper - lower) * 256.0) & 255u);
	}
	
	/// <summary>
	/// Builds the same window as ViewMapValueToByte but in float, without the band filter, and with
	/// depth attenuation applied afterwards.
	/// </summary>
	public unsafe static byte ViewMapValueWithDepth(CPetCTViewerView* self, int view, float val, float dis, float min, float max, int type)
	{
	    int level;
	    // A nonzero int at 23032 makes every view use the window pair of index 1 and also turns
	    // off depth attenuation below.
	    if (*(int*)((byte*)self + 23032) != 0)
	    {
	        level = 1;
	    }
	    else
	    {
	        level = view;
	    }
	    float range = max - min;
	    if (*(float*)((byte*)self + 22532 + level * 8) == *(float*)((byte*)self + 22536 + level * 8))
	    {
	        *(float*)((byte*)self + 22536 + level * 8) = 0.0001f + *(float*)((byte*)self + 22536 + level * 8);
	    }
	    float lower;
	    float upper;
	    if (type != 0 && !(*(float*)((byte*)self + 22712) <= 0f))
	    {
	        float scale = (float)Math.Pow(1.1, *(int*)((byte*)self + 23040));
	        lower = *(float*)((byte*)self + 22532 + level * 8) * *(float*)((byte*)self + 22712) * scale * range + min;
	        upper = *(float*)((byte*)self + 22712) * *(float*)((byte*)self + 22536 + level * 8) * scale * range + min;
	    }
	    else
	    {
	        lower = *(float*)((byte*)self + 22532 + level * 8) * range + min;
	        upper = *(float*)((byte*)self + 22536 + level * 8) * range + min;
	    }
	    if (val <= lower)
	    {
	        return 0;
	    }
	    float fraction;
	    if (val >= upper)
	    {
	        // 0.99999 * 256 = 255.99, which truncates to 255, so values above the window stay in
	        // range after the mask.
	        fraction = 0.99999f;
	    }
	    else
	    {
	        fraction = (val - lower) / (upper - lower);
	    }
	    if (*(int*)((byte*)self + 23032) == 0)
	    {
	        // Depth is (dis - 32) times the factor at 17024, divided by 128, then clamped to [0,
	        // 1]; brightness is multiplied by (1 - depth). Example: dis 96 with factor 1 gives
	        // depth 0.5, halving the fraction.
	        float depth = (dis - 32f) * *(float*)((byte*)self + 17024) * 0.0078125f;
	        if (depth < 0.0)
	        {
	            depth = 0f;
	        }
	        else if (depth >= 1f)
	        {
	            depth = 1f;
	        }
	        fraction = (1f - depth) * fraction;
	    }
	    return (byte)((uint)(double)(fraction * 256f) & 255u);
	}
	
	public unsafe static int ViewGetImageValue(CPetCTViewerView* self, int index)
	{
	    // Looks up the slice for the given index in the current frame at 22460.
	    return ViewGetFrameSlice(self, index, *(int*)((byte*)self + 22460));
	}
	
	public unsafe static void ViewResetGrayPalette(CPetCTViewerView* self)
	{
	    // Clamps the palette index at 22568 to at most 1, marks that palette's flag at 17072 +
	    // index*4, and writes 256 three-byte entries.
	    if (*(int*)((byte*)self + 22568) > 1)
	    {
	        *(int*)((byte*)self + 22568) = 1;
	    }
	    *(int*)((byte*)self + 17072 + *(int*)((byte*)self + 22568) * 4) = 1;
	    int level = 0;
	    do
	    {
	        *(sbyte*)((byte*)self + 17086 + (*(int*)((byte*)self + 22568) * 256 + level) * 3) = (sbyte)level;
	        int entry = level + *(int*)((byte*)self + 22568) * 256;
	        *(byte*)((byte*)self + (entry + 5695) * 3) = *(byte*)((byte*)self + 17086 + entry * 3);
	        int nextEntry = level + *(int*)((byte*)self + 22568) * 256;
	        *(byte*)((byte*)self + 17084 + nextEntry * 3) = *(byte*)((byte*)self + (nextEntry + 5695) * 3);
	        level++;
	    }
	    while (level < 256);
	    ViewRender(self);
	    *(int*)((byte*)self + 208) = 1;
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	}
	
	public unsafe static void ViewOnSelectCommand(CPetCTViewerView* self)
	{
	    ViewSelectNextView(self);
	}
	
	/// <summary>
	/// Slice stepping is skipped while the int at 22572 equals 1; the next handler follows the same
	/// rule.
	/// </summary>
	public unsafe static void ViewOnPreviousIfEnabled(CPetCTViewerView* self)
	{
	    if (*(int*)((byte*)self + 22572) != 1)
	    {
	        ViewSlicePrevious(self);
	    }
	}
	
	public unsafe static void ViewOnNextIfEnabled(CPetCTViewerView* self)
	{
	    if (*(int*)((byte*)self + 22572) != 1)
	    {
	        ViewSliceNext(self);
	    }
	}
	
	/// <summary>
	/// The layout at 15704 becomes 5, or 6 when the int at 23016 is nonzero, and the pane count at
	/// 15696 becomes 1. ViewUpdateFrameControls treats both 5 and 6 as fusion.
	/// </summary>
	public unsafe static void ViewOnFusionLayout(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 15704) = 5;
	    if (*(int*)((byte*)self + 23016) != 0)
	    {
	        *(int*)((byte*)self + 15704) = 6;
	    }
	    *(int*)((byte*)self + 15696) = 1;
	    ViewPrepareFusion(self);
	    ViewRender(self);
	    ViewUpdateFrameControls(self);
	    // Unlike most redraws here, the background is erased (last argument 1).
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 1);
	}
	
	public unsafe static void ViewOnFusionLayoutFour(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 15704) = 5;
	    if (*(int*)((byte*)self + 23016) != 0)
	    {
	        *(int*)((byte*)self + 15704) = 6;
	    }
	    *(int*)((byte*)self + 15696) = 4;
	    // The four-pane variant also sets the int at 204 before rendering, as ViewOnSize and
	    // ViewSetWindowLevel do before their renders.
	    ViewPrepareFusion(self);
	    *(int*)((byte*)self + 204) = 1;
	    ViewRender(self);
	    ViewUpdateFrameControls(self);
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 1);
	}
	
	public unsafe static void ViewOnSingleLayout(CPetCTViewerView* self)
	{
	    // Leaving another layout resets the pane count and clears the ints at 128 and 17016, which
	    // is also what ViewOnStopRotation clears. Rendering and invalidation happen even when the
	    // layout was already 4.
	    if (*(int*)((byte*)self + 15704) != 4)
	    {
	        *(int*)((byte*)self + 15704) = 4;
	        *(int*)((byte*)self + 15696) = 1;
	        *(int*)((byte*)self + 128) = 0;
	        *(int*)((byte*)self + 17016) = 0;
	        ViewUpdateFrameControls(self);
	    }
	    *(int*)((byte*)self + 208) = 1;
	    ViewRenderSlices(self);
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	}
	
	public unsafe static void ViewOnRenderModeOne(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 17036) = 1;
	    *(int*)((byte*)self + 17064) = 128;
	    // Mode 1 also sets the int at 17064 to 128 and immediately re-renders pane 2 with the
	    // slice of the image at 15708 in the current frame. Modes 2 to 4 only store the mode and
	    // repaint.
	    int image = *(int*)((byte*)self + 15708);
	    int val = ViewGetFrameSlice(self, image, *(int*)((byte*)self + 22460));
	    ViewRenderPane(self, 2, 0, val, *(int*)((byte*)self + 22460));
	    *(int*)((byte*)self + 208) = 1;
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	}
	
	public unsafe static void ViewOnRenderModeFour(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 17036) = 4;
	    *(int*)((byte*)self + 208) = 1;
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	}
	
	public unsafe static void ViewOnRenderModeTwo(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 17036) = 2;
	    *(int*)((byte*)self + 208) = 1;
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	}
	
	public unsafe static void ViewOnRenderModeThree(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 17036) = 3;
	    *(int*)((byte*)self + 208) = 1;
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	}
	
	/// <summary>
	/// Selects image 0 into 15708 and sets 15712 to 2; the second-image handler selects 1 instead.
	/// </summary>
	public unsafe static void ViewOnSelectFirstImage(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 15708) = 0;
	    *(int*)((byte*)self + 15712) = 2;
	    ViewRenderSlices(self);
	    *(int*)((byte*)self + 208) = 1;
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	}
	
	public unsafe static void ViewOnSelectSecondImage(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 15712) = 2;
	    *(int*)((byte*)self + 15708) = 1;
	    ViewRenderSlices(self);
	    *(int*)((byte*)self + 208) = 1;
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	}
	
	public unsafe static void ViewOnReset(CPetCTViewerView* self)
	{
	    // Resets the window for index 0, then repaints without re-rendering here.
	    ViewResetWindow(self, 0);
	    *(int*)((byte*)self + 208) = 1;
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	}
	
	/// <summary>
	/// The int at 132 holds the mouse mode; the three setters store 1, 2 or 3 and do not redraw.
	/// </summary>
	public unsafe static void ViewSetMouseModeThree(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 132) = 3;
	}
	
	public unsafe static void ViewSetMouseModeOne(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 132) = 1;
	}
	
	public unsafe static void ViewSetMouseModeTwo(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 132) = 2;
	}
	
	public unsafe static void ViewToggleOverlay(CPetCTViewerView* self)
	{
	    // Toggles strictly between 0 and 1, so any nonzero value becomes 0.
	    int* flag = (int*)((byte*)self + 17068);
	    if (*flag == 0)
	    {
	        *flag = 1;
	    }
	    else
	    {
	        *flag = 0;
	    }
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	}
	
	public unsafe static void ViewOnPreset3(CPetCTViewerView* self)
	{
	    // Each preset handler passes its own number straight to ViewApplyPreset.
	    ViewApplyPreset(self, 3);
	}
	
	public unsafe static void ViewOnPreset4(CPetCTViewerView* self)
	{
	    ViewApplyPreset(self, 4);
	}
	
	public unsafe static void ViewOnPreset5(CPetCTViewerView* self)
	{
	    ViewApplyPreset(self, 5);
	}
	
	public unsafe static void ViewOnPreset0(CPetCTViewerView* self)
	{
	    ViewApplyPreset(self, 0);
	}
	
	public unsafe static void ViewOnPreset6(CPetCTViewerView* self)
	{
	    ViewApplyPreset(self, 6);
	}
	
	public unsafe static void ViewOnPreset7(CPetCTViewerView* self)
	{
	    ViewApplyPreset(self, 7);
	}
	
	public unsafe static void ViewOnPreset8(CPetCTViewerView* self)
	{
	    ViewApplyPreset(self, 8);
	}
	
	public unsafe static void ViewOnPreset2(CPetCTViewerView* self)
	{
	    ViewApplyPreset(self, 2);
	}
	
	public unsafe static void ViewOnPreset1(CPetCTViewerView* self)
	{
	    ViewApplyPreset(self, 1);
	}
	
	public unsafe static void ViewOnApplyOn(CPetCTViewerView* self)
	{
	    // Passes 1 to switch on and 0 to switch off; the second argument is 0 in both handlers.
	    ViewSetBandFilter(self, 1, 0);
	}
	
	public unsafe static void ViewOnApplyOff(CPetCTViewerView* self)
	{
	    ViewSetBandFilter(self, 0, 0);
	}
	
	public unsafe static void ViewToggleCursorInfo(CPetCTViewerView* self)
	{
	    // Flips the flag at 22524 between 0 and 1, then repaints.
	    int* flag = (int*)((byte*)self + 22524);
	    if (*flag == 0)
	    {
	        *flag = 1;
	    }
	    else
	    {
	        *flag = 0;
	    }
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	}
	
	public unsafe static void ViewOnSize(CPetCTViewerView* self, uint nType, int cx, int cy)
	{
	    WindowDefault((CWnd*)self);
	    // The int at 22632 is a one-shot request: when it is set, message 32812 goes to the active
	    // frame and the flag is cleared.
	    if (*(int*)((byte*)self + 22632) != 0)
	    {
	        SendMessageA(*(HWND__**)((byte*)gGetActiveFrame() + 28), 32812u, 0u, 0);
	        *(int*)((byte*)self + 22632) = 0;
	    }
	    *(int*)((byte*)self + 22636) = 0;
	    *(int*)((byte*)self + 204) = 1;
	    // Relayout and rendering happen only when the int at 196 is nonzero and the flag at 208 is
	    // still 0; afterwards 208 is set, so a later resize skips this until something clears it.
	    if (*(int*)((byte*)self + 196) != 0 && *(int*)((byte*)self + 208) == 0)
	    {
	        ViewLayoutPanes(self, *(int*)((byte*)self + 80), cx, cy);
	        ViewRender(self);
	        *(int*)((byte*)self + 208) = 1;
	        InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	    }
	}
	
	public unsafe static int ViewOnSetCursor(CPetCTViewerView* self, CWnd* pWnd, uint nHitTest, uint message)
	{
	    // Only hit-test code 1, with both ints at 196 and 22520 nonzero, installs the cursor
	    // stored at 22600 and returns 1; every other case gets the default handling.
	    if (nHitTest != 1 || *(int*)((byte*)self + 196) == 0 || *(int*)((byte*)self + 22520) == 0)
	    {
	        return WindowDefault((CWnd*)self);
	    }
	    SetCursor(*(HICON__**)((byte*)self + 22600));
	    return 1;
	}
	
	/// <summary>
	/// The rotation step at 17008 runs through 0..31; stepping back from 0 wraps to 31, and the
	/// next handler wraps 31 to 0 with % 32. Each rotate handler also sets the flag at 17016.
	/// </summary>
	public unsafe static void ViewOnRotatePrevious(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 17016) = 1;
	    *(int*)((byte*)self + 17008) -= 1;
	    if (*(int*)((byte*)self + 17008) < 0)
	    {
	        *(int*)((byte*)self + 17008) = 31;
	    }
	    // Re-renders pane 2 for the image at 15708, with slice and frame arguments of 0.
	    ViewRenderPane(self, 2, *(int*)((byte*)self + 15708), 0, 0);
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	}
	
	public unsafe static void ViewOnRotateNext(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 17016) = 1;
	    *(int*)((byte*)self + 17008) = (*(int*)((byte*)self + 17008) + 1) % 32;
	    ViewRenderPane(self, 2, *(int*)((byte*)self + 15708), 0, 0);
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	}
	
	public unsafe static void ViewOnRotateReset(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 17016) = 1;
	    *(int*)((byte*)self + 17008) = 0;
	    ViewRenderPane(self, 2, *(int*)((byte*)self + 15708), 0, 0);
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	}
	
	/// <summary>
	/// Clears the same two ints that switching to the single layout clears, without redrawing.
	/// </summary>
	public unsafe static void ViewOnStopRotation(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 17016) = 0;
	    *(int*)((byte*)self + 128) = 0;
	}
	
	public unsafe static void ViewOnStartRotation(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 17016) = 1;
	}
	
	/// <summary>
	/// Jumps straight to step 8 of the 32-step cycle.
	/// </summary>
	public unsafe static void ViewOnRotateQuarter(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 17016) = 1;
	    *(int*)((byte*)self + 17008) = 8;
	    ViewRenderPane(self, 2, *(int*)((byte*)self + 15708), 0, 0);
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	}
	
	public unsafe static void ViewOnKeyUp(CPetCTViewerView* self, uint nChar, uint nRepCnt, uint nFlags)
	{
	    // Key code 17 clears the flag at 22516, which makes ViewGetRepeatStep multiply by ten.
	    // Every key release zeroes the timer at 23000, so the next timed repeat starts fresh.
	    if (nChar == 17u)
	    {
	        *(int*)((byte*)self + 22516) = 0;
	    }
	    *(long*)((byte*)self + 23000) = 0L;
	    WindowDefault((CWnd*)self);
	}
	
	public unsafe static int ViewGetRepeatStep(CPetCTViewerView* self, int repCnt, CPetCTViewerDoc* pDoc)
	{
	    // With the int at 22952 at 0 or below, the step is the repeat count, or ten times it while
	    // the flag at 22516 is set. Example: 3 repeats with the flag set give 30.
	    if (*(int*)((byte*)self + 22952) <= 0)
	    {
	        int result;
	        if (*(int*)((byte*)self + 22516) == 0)
	        {
	            result = repCnt;
	        }
	        else
	        {
	            result = repCnt * 10;
	        }
	        return result;
	    }
	    _LARGE_INTEGER* timer = (_LARGE_INTEGER*)((byte*)self + 23000);
	    // A zero timer means the first press: the timer is started and one step is allowed.
	    if (*(long*)timer == 0L)
	    {
	        TimerElapsed(timer, 0);
	        return 1;
	    }
	    double elapsed = TimerElapsed(timer, 1);
	    // The int at 22952 is also an index into the thresholds that follow it. Example: a value
	    // of 2 reads the threshold at 22960. Exceeding it allows one step and restarts the timer;
	    // otherwise 0 steps are returned.
	    if (elapsed > (double)(*(int*)((byte*)self + 22952 + *(int*)((byte*)self + 22952) * 4)))
	    {
	        TimerElapsed(timer, 0);
	        return 1;
	    }
	    return 0;
	}
	
	public unsafe static void ViewSetFusion(CPetCTViewerView* self, int fusion)
	{
	    // A nonzero argument sets the int at 22648 and runs the four-pane fusion layout. Zero
	    // performs the same reset as ViewOnSingleLayout, but without rendering or invalidating.
	    if (fusion != 0)
	    {
	        *(int*)((byte*)self + 22648) = 1;
	        ViewOnFusionLayoutFour(self);
	    }
	    else if (*(int*)((byte*)self + 15704) != 4)
	    {
	        *(int*)((byte*)self + 15704) = 4;
	        *(int*)((byte*)self + 15696) = 1;
	        *(int*)((byte*)self + 128) = 0;
	        *(int*)((byte*)self + 17016) = 0;
	        ViewUpdateFrameControls(self);
	    }
	}
	
	public unsafe static void ViewToggleInvert(CPetCTViewerView* self)
	{
	    // Flips the invert flag and re-renders without invalidating the window.
	    int* flag = (int*)((byte*)self + 15728);
	    if (*flag == 0)
	    {
	        *flag = 1;
	    }
	    else
	    {
	        *flag = 0;
	    }
	    ViewRender(self);
	}
	
	public unsafe static int ViewGetImageForView(CPetCTViewerView* self, int view)
	{
	    int image;
	    // View 1 uses the image at 15712. Views 4 and 5 read 15708 and 15712 (15692 + view*4) plus
	    // 3. All other views use 15708.
	    if (view != 1)
	    {
	        if (view <= 3 || view > 5)
	        {
	            image = *(int*)((byte*)self + 15708);
	        }
	        else
	        {
	            image = *(int*)((byte*)self + 15692 + view * 4) + 3;
	        }
	    }
	    else
	    {
	        image = *(int*)((byte*)self + 15712);
	    }
	    int result = image;
	    // When the int at 22792 is set, the two three-image sets are swapped, exactly as in
	    // ViewSwapImageIndex. Example: view 4 with 15708 = 1 gives 4, which the swap turns back
	    // into 1.
	    if (*(int*)((byte*)self + 22792) != 0)
	    {
	        if (image < 3)
	        {
	            result = image + 3;
	        }
	        else
	        {
	            result = image - 3;
	        }
	    }
	    return result;
	}
	
	public unsafe static int ViewSwapImageIndex(CPetCTViewerView* self, int image)
	{
	    int result = image;
	    if (*(int*)((byte*)self + 22792) != 0)
	    {
	        if (image < 3)
	        {
	            result = image + 3;
	        }
	        else
	        {
	            result = image - 3;
	        }
	    }
	    return result;
	}
	
	/// <summary>
	/// Writes the pair for the view index at 22720, which the mapping methods read. Index 1 also
	/// resets the int at 22528 to -1, and only bit 0 of update is kept at 22716. The result is
	/// always 0.
	/// </summary>
	public unsafe static int ViewSetWindowLevel(CPetCTViewerView* self, float lower, float upper, int update)
	{
	    *(float*)((byte*)self + 22532 + *(int*)((byte*)self + 22720) * 8) = lower;
	    *(float*)((byte*)self + 22536 + *(int*)((byte*)self + 22720) * 8) = upper;
	    *(int*)((byte*)self + 204) = 1;
	    ViewRender(self);
	    *(int*)((byte*)self + 208) = 1;
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	    if (*(int*)((byte*)self + 22720) == 1)
	    {
	        *(int*)((byte*)self + 22528) = -1;
	    }
	    *(int*)((byte*)self + 22716) = update & 1;
	    return 0;
	}
	
	/// <summary>
	/// (x - 1) &amp; 1 turns 0 into 1 and 1 into 0.
	/// </summary>
	public unsafe static void ViewToggleCine(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 22744) = *(int*)((byte*)self + 22744) - 1 & 1;
	}
	
	/// <summary>
	/// Both frame handlers set the int at 22744 to 1 before stepping.
	/// </summary>
	public unsafe static void ViewOnFrameNext(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 22744) = 1;
	    ViewStepFrame(self, 1);
	}
	
	public unsafe static void ViewOnFramePrevious(CPetCTViewerView* self)
	{
	    *(int*)((byte*)self + 22744) = 1;
	    ViewStepFrame(self, 0);
	}
	
	public unsafe static void ViewStepFrame(CPetCTViewerView* self, int up)
	{
	    // The frame at 22460 wraps over the count at 22740. Example: with 5 frames, up from 4
	    // gives 0 and down from 0 gives 4.
	    if (up != 0)
	    {
	        *(int*)((byte*)self + 22460) = (*(int*)((byte*)self + 22460) + 1) % *(int*)((byte*)self + 22740);
	    }
	    else
	    {
	        int frame = *(int*)((byte*)self + 22460);
	        if (frame > 0)
	        {
	            *(int*)((byte*)self + 22460) = frame - 1;
	        }
	        else
	        {
	            *(int*)((byte*)self + 22460) = *(int*)((byte*)self + 22740) - 1;
	        }
	    }
	    *(int*)((byte*)self + 208) = 1;
	    // Pane 0 is always re-rendered. Layout 4 adds pane 2 with the image at 15716; otherwise a
	    // pane count of 4 adds pane 3, after setting the int at 204.
	    ViewRenderPane(self, 0, *(int*)((byte*)self + 15708), *(int*)((byte*)self + 22464), *(int*)((byte*)self + 22460));
	    if (*(int*)((byte*)self + 15704) == 4)
	    {
	        ViewRenderPane(self, 2, *(int*)((byte*)self + 15716), *(int*)((byte*)self + 22464), *(int*)((byte*)self + 22460));
	    }
	    else if (*(int*)((byte*)self + 15696) == 4)
	    {
	        *(int*)((byte*)self + 204) = 1;
	        ViewRenderPane(self, 3, *(int*)((byte*)self + 15708), *(int*)((byte*)self + 22464), *(int*)((byte*)self + 22460));
	    }
	    InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
	}
	
	public unsafe static void ViewToggleSync(CPetCTViewerView* self)
	{
	    // Flips the flag at 22732 without any redraw.
	    int* flag = (int*)((byte*)self + 22732);
	    if (*flag == 0)
	    {
	        *flag = 1;
	    }
	    else
	    {
	        *flag = 0;
	    }
	}
	
	public unsafe static int ViewRoundSlicePosition(CPetCTViewerView* self)
	{
	    // Adding 0.5 before truncation rounds non-negative positions half up (12.5 gives 13, 12.4
	    // gives 12); the result is also cached at 22468.
	    int result = (int)(ViewGetSecondSlice(self, *(int*)((byte*)self + 22464)) + 0.5);
	    *(int*)((byte*)self + 22468) = result;
	    return result;
	}
	
	public unsafe static void ViewUpdateFrameControls(CPetCTViewerView* self)
	{
	    int fusion = 0;
	    int layout = *(int*)((byte*)self + 15704);
	    if (layout == 5 || layout == 6)
	    {
	        fusion = 1;
	    }
	    CFrameWnd* frame = gGetActiveFrame();
	    CPetCTViewerDoc* doc = *(CPetCTViewerDoc**)((byte*)self + 80);
	    // Counts the 44-byte elements of the vector at 22756, whose first and last words sit at +4
	    // and +8. Example: 88 bytes give 2.
	    uint first = (uint)(*(int*)((byte*)self + 22756 + 4));
	    int count;
	    if (first == 0)
	    {
	        count = 0;
	    }
	    else
	    {
	        count = (*(int*)((byte*)self + 22756 + 8) - (int)first) / 44;
	    }
	    // Passes the fusion flag, the frame count at 22740, the document's int at 2560 and the
	    // element count to the main frame.
	    MainFrameEnableControls((CMainFrame*)frame, fusion, *(int*)((byte*)self + 22740), *(int*)((byte*)doc + 2560), count);
	}
	
	public unsafe static int ViewGetShiftedRow(CPetCTViewerView* self, int ypos, int z)
	{
	    int result = ypos;
	    // When the int at 22792 is set, the row is shifted by the offset at 22724 and clamped to
	    // [0, z-1]. Example: ypos 10, offset 15 and z 100 give -5, clamped to 0.
	    if (*(int*)((byte*)self + 22792) != 0)
	    {
	        result = ypos - *(int*)((byte*)self + 22724);
	        if (result < 0)
	        {
	            result = 0;
	        }
	        if (result >= z)
	        {
	            result = z - 1;
	        }
	    }
	    return result;
	}
	
	public unsafe static int ViewGetHorizontalMargin(CPetCTViewerView* self)
	{
	    // Half the difference between the ints at 156 and 184, never negative. Example: 800 and
	    // 600 give 100.
	    int margin = (*(int*)((byte*)self + 156) - *(int*)((byte*)self + 184)) / 2;
	    if (margin < 0)
	    {
	        margin = 0;
	    }
	    return margin;
	}
	
	public unsafe static int ViewGetCaptionHeight(CPetCTViewerView* self)
	{
	    // System metric 4 selects a fixed height: 22 gives 97, 26 gives 104, and any other value
	    // gives 92.
	    int captionHeight = GetSystemMetrics(4);
	    int result;
	    if (captionHeight != 22)
	    {
	        int height;
	        if (captionHeight != 26)
	        {
	            height = 92;
	        }
	        else
	        {
	            height = 104;
	        }
	        result = height;
	    }
	    else
	    {
	        result = 97;
	    }
	    return result;
	}
	
	public unsafe static CDC* ViewGetDeviceContext(CPetCTViewerView* self, int slot)
	{
	    // Layout 5 yields no device context. Otherwise only slots 0 and 4 return the pointer at
	    // 15676 + slot*4, and all other slots return null.
	    if (*(int*)((byte*)self + 15704) != 5)
	    {
	        switch (slot)
	        {
	            case 0:
	            case 4:
	                return *(CDC**)((byte*)self + 15676 + slot * 4);
	        }
	        return null;
	    }
	    return null;
	}
	
	public unsafe static void ViewScrollBack(CPetCTViewerView* self)
	{
	    // Steps back one bookmark; the forward handler passes +1. Both pass 1 as the last
	    // argument.
	    BookmarkStep((CWnd*)self, -1, 1);
	}
	
	public unsafe static void ViewScrollForward(CPetCTViewerView* self)
	{
	    BookmarkStep((CWnd*)self, 1, 1);
	}
}
