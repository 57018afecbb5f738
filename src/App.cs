using System;
using System.Collections.Generic;

internal unsafe partial class Module
{
    /// <summary>The view, as the tool pages reach it.</summary>
    public static CWnd* theView;

    /// <summary>The shared check flags of the tool pages: on top, the min and the mean shown.</summary>
    public static int onTop;
    public static int showMin;
    public static int showMean;

    /// <summary>Set while the volume page may not change frames.</summary>
    public static int framesLocked;

    static CMainFrame* mainFrame;

    /// <summary>
    /// The program's virtual functions, as the host calls them through an object's class:
    /// DoDataExchange, OnInitDialog, OnOK, OnDraw, OnTimer.
    /// </summary>
    internal static readonly Dictionary<Type, string[]> vtbl = new Dictionary<Type, string[]> {
        [typeof(CPetCTViewerView)] = new[] { null, null, null, nameof(ViewOnDraw), nameof(ViewOnTimer) },
        [typeof(CMeasure)] = new[] { null, nameof(MeasureOnInitDialog) },
        [typeof(CMyBookmark)] = new[] { nameof(BookmarkDoDataExchange) },
        [typeof(CChinaMarker)] = new[] { nameof(MarkerDoDataExchange), nameof(MarkerOnInitDialog) },
        [typeof(CFloatText)] = new[] { nameof(FloatTextDoDataExchange) },
        [typeof(CVolume)] = new[] { nameof(VolumeDoDataExchange), nameof(VolumeOnInitDialog) },
        [typeof(CSaveGraphics)] = new[] { nameof(SaveGraphicsDoDataExchange) },
        [typeof(COverrangePet)] = new[] { nameof(OverrangePetDoDataExchange), nameof(OverrangePetOnInitDialog) },
        [typeof(CTeachingDB)] = new[] { nameof(TeachingDbDoDataExchange), nameof(TeachingDbInitDialog) },
        [typeof(CMultipleDB)] = new[] { nameof(MultipleDbDoDataExchange), nameof(MultipleDbOnInitDialog), nameof(MultipleDbOnOK) },
        [typeof(CPatientDataDlg)] = new[] { nameof(PatientDataDoDataExchange) },
        [typeof(CAboutDlg)] = new[] { nameof(AboutDlgDoDataExchange) },
    };

    /// <summary>
    /// Creates the document, the main frame with its view and four tool pages, hands the files named
    /// on the command line to the document and opens them, then creates the volume page, which shows
    /// the projection set they give, and sizes the view.
    /// </summary>
    public static int AppInitInstance(CPetCTViewerApp* self)
    {
        *(sbyte**)((byte*)self + 168) = CStr("Settings");
        CPetCTViewerDoc* doc = (CPetCTViewerDoc*)@new((uint)sizeof(CPetCTViewerDoc));
        DocOnNewDocument(doc);
        mainFrame = (CMainFrame*)@new((uint)sizeof(CMainFrame));
        WndCreate((CWnd*)mainFrame, typeof(CMainFrame), null, 0, 512, 512);
        CPetCTViewerView* view = (CPetCTViewerView*)@new((uint)sizeof(CPetCTViewerView));
        *(CPetCTViewerDoc**)((byte*)view + 80) = doc;
        WndCreate((CWnd*)view, typeof(CPetCTViewerView), (CWnd*)mainFrame, 0, 512, 512);
        theView = (CWnd*)view;
        *(int*)((byte*)view + 15704) = 4;
        *(int*)((byte*)view + 15696) = 1;
        *(int*)((byte*)view + 15712) = 2;
        *(int*)((byte*)view + 22740) = 1;
        *(int*)((byte*)view + 23072) = -1;
        for (int v = 0; v < 3; v++) {
            *(float*)((byte*)view + 22536 + v * 8) = 1f;
        }
        for (int palette = 1; palette >= 0; palette--) {
            *(int*)((byte*)view + 22568) = palette;
            ViewResetGrayPalette(view);
        }
        SetTimer(*(HWND__**)((byte*)view + 28), 1, 100);
        DialogCreate((CDialog*)@new((uint)sizeof(CMeasure)), typeof(CMeasure), (CWnd*)mainFrame);
        DialogCreate((CDialog*)@new((uint)sizeof(CMyBookmark)), typeof(CMyBookmark), (CWnd*)mainFrame);
        CChinaMarker* marker = (CChinaMarker*)@new((uint)sizeof(CChinaMarker));
        *(int*)((byte*)marker + 168) = 1;
        DialogCreate((CDialog*)marker, typeof(CChinaMarker), (CWnd*)mainFrame);
        DialogCreate((CDialog*)@new((uint)sizeof(CFloatText)), typeof(CFloatText), (CWnd*)mainFrame);
        for (int n = 1; n < __argc; n++) {
            CStringSetString((ATL.CSimpleStringT*)VectorAppend((byte*)doc + 2540, 4), __argv[n], (int)strlen(__argv[n]));
        }
        DocOpenFiles(doc);
        CVolume* volume = (CVolume*)@new((uint)sizeof(CVolume));
        *(int*)((byte*)volume + 148) = 1;
        DialogCreate((CDialog*)volume, typeof(CVolume), (CWnd*)mainFrame);
        *(int*)((byte*)view + 196) = 1;
        *(int*)((byte*)view + 208) = 0;
        ViewOnSize(view, 0u, 512, 512);
        return 1;
    }

    public static CFrameWnd* gGetActiveFrame()
    {
        return (CFrameWnd*)mainFrame;
    }

    /// <summary>
    /// Enables the frame's controls: 32771 the fusion layouts, 32772 frame stepping (more than one
    /// frame), 32773 the second study, 32774 bookmark stepping (any bookmark).
    /// </summary>
    public static void MainFrameEnableControls(CMainFrame* self, int fusion, int frameCount, int secondStudy, int bookmarkCount)
    {
        WindowEnableWindow(WindowGetDlgItem((CWnd*)self, 32771), fusion);
        WindowEnableWindow(WindowGetDlgItem((CWnd*)self, 32772), frameCount > 1 ? 1 : 0);
        WindowEnableWindow(WindowGetDlgItem((CWnd*)self, 32773), secondStudy);
        WindowEnableWindow(WindowGetDlgItem((CWnd*)self, 32774), bookmarkCount > 0 ? 1 : 0);
    }
}
