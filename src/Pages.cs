using System;

internal unsafe partial class Module
{
    /// <summary>The view's current image: set 15708 of its document.</summary>
    static byte* PageCurrentImage()
    {
        return ViewGetImage((CPetCTViewerView*)theView, *(int*)((byte*)theView + 15708));
    }

    public static void MeasureAttachToView(CMeasure* self)
    {
        *(CMeasure**)((byte*)theView + 23048) = self;
    }

    /// <summary>Shows max, mean and min in controls 1114, 1115 and 1116.</summary>
    public static void MeasureShowValues(CMeasure* self, int max, int mean, int min)
    {
        SetDlgItemInt(*(HWND__**)((byte*)self + 28), 1114, (uint)max, 1);
        SetDlgItemInt(*(HWND__**)((byte*)self + 28), 1115, (uint)mean, 1);
        SetDlgItemInt(*(HWND__**)((byte*)self + 28), 1116, (uint)min, 1);
    }

    /// <summary>0 removes the current image's last measurement, -1 all.</summary>
    public static void MeasureRemove(CMeasure* self, int n)
    {
        std.MeasDatVector* meas = (std.MeasDatVector*)(PageCurrentImage() + 56);
        if (n == 0) {
            MeasDatVectorPopBack(meas);
        }
        else {
            MeasDatVectorTidy(meas);
        }
        InvalidateRect(*(int*)((byte*)theView + 28), 0, 0);
    }

    /// <summary>Appends the view's slice, frame, image, rotation, three windows and layout as a bookmark.</summary>
    public static void BookmarkAdd(CMyBookmark* self)
    {
        CPetCTViewerView* v = (CPetCTViewerView*)theView;
        CPetCTViewerView.myBookMark mark;
        byte* m = (byte*)&mark;
        *(int*)m = *(int*)((byte*)v + 22464);
        *(int*)(m + 4) = *(int*)((byte*)v + 22460);
        *(int*)(m + 8) = *(int*)((byte*)v + 15708);
        *(int*)(m + 12) = *(int*)((byte*)v + 17008);
        memmove(m + 16, (byte*)v + 22532, 24u);
        *(int*)(m + 40) = *(int*)((byte*)v + 15704);
        BookMarkVectorFill((std.BookMarkVector*)((byte*)v + 22756), (CPetCTViewerView.myBookMark*)VectorAppend((byte*)v + 22756, 44), 1u, &mark);
    }

    /// <summary>Removes bookmark n (-1 the current one, 23104) when there is one.</summary>
    public static void BookmarkRemove(CMyBookmark* self, int n)
    {
        CPetCTViewerView* v = (CPetCTViewerView*)theView;
        std.BookMarkVector* marks = (std.BookMarkVector*)((byte*)v + 22756);
        if (n == -1) {
            n = *(int*)((byte*)v + 23104);
        }
        if (n < (int)BookMarkVectorSize(marks)) {
            CPetCTViewerView.myBookMark* at = (CPetCTViewerView.myBookMark*)(*(byte**)((byte*)marks + 4) + n * 44);
            BookMarkVectorCopy(marks, (CPetCTViewerView.myBookMark*)((byte*)at + 44), *(CPetCTViewerView.myBookMark**)((byte*)marks + 8), at);
            *(int*)((byte*)marks + 8) -= 44;
        }
        BookmarkRefresh(self);
        InvalidateRect(*(int*)((byte*)v + 28), 0, 0);
    }

    /// <summary>
    /// Keeps the current bookmark within the bookmarks, shows the view's windows (BookmarkShowWindows)
    /// and the bookmark count (control 1108), and brings the frame's bookmark stepping up to date.
    /// </summary>
    public static void BookmarkRefresh(CMyBookmark* self)
    {
        *(int*)((byte*)theView + 23104) = Math.Min(*(int*)((byte*)theView + 23104), Math.Max((int)BookMarkVectorSize((std.BookMarkVector*)((byte*)theView + 22756)) - 1, 0));
        BookmarkShowWindows(self);
        SetDlgItemInt(*(HWND__**)((byte*)self + 28), 1108, BookMarkVectorSize((std.BookMarkVector*)((byte*)theView + 22756)), 0);
        ViewUpdateFrameControls((CPetCTViewerView*)theView);
    }

    /// <summary>
    /// Goes to the previous (-1) or next (1) bookmark, wrapping, and puts its values back into the
    /// view: its layout through that layout's handler (a fusion layout keeps the panel count), which
    /// renders and repaints.
    /// </summary>
    public static void BookmarkStep(CWnd* view, int dir, int wrap)
    {
        std.BookMarkVector* marks = (std.BookMarkVector*)((byte*)view + 22756);
        int count = (int)BookMarkVectorSize(marks);
        if (count == 0) {
            return;
        }
        int n = (*(int*)((byte*)view + 23104) + dir + count) % count;
        *(int*)((byte*)view + 23104) = n;
        byte* m = *(byte**)((byte*)marks + 4) + n * 44;
        *(int*)((byte*)view + 22464) = *(int*)m;
        *(int*)((byte*)view + 22460) = *(int*)(m + 4);
        *(int*)((byte*)view + 15708) = *(int*)(m + 8);
        *(int*)((byte*)view + 17008) = *(int*)(m + 12);
        memmove((byte*)view + 22532, m + 16, 24u);
        if (*(int*)(m + 40) == 4) {
            ViewOnSingleLayout((CPetCTViewerView*)view);
        }
        else if (*(int*)((byte*)view + 15696) == 4) {
            ViewOnFusionLayoutFour((CPetCTViewerView*)view);
        }
        else {
            ViewOnFusionLayout((CPetCTViewerView*)view);
        }
        *(int*)((byte*)view + 204) = 1;
    }

    public static void MarkerAttachToView(CChinaMarker* self)
    {
        *(CChinaMarker**)((byte*)theView + 23052) = self;
        MarkerSelectColour(self, *(int*)((byte*)self + 164));
    }

    /// <summary>0 removes the current image's last marker, -1 all.</summary>
    public static void MarkerRemove(CChinaMarker* self, int n)
    {
        std.ChinaDatVector* marks = (std.ChinaDatVector*)(PageCurrentImage() + 72);
        if (n == 0) {
            ChinaDatVectorPopBack(marks);
        }
        else {
            ChinaDatVectorTidy(marks);
        }
        InvalidateRect(*(int*)((byte*)theView + 28), 0, 0);
    }

    /// <summary>Hands the page to the view and takes the typed text into +132, which the view places.</summary>
    public static void FloatTextAttachToView(CFloatText* self)
    {
        *(CFloatText**)((byte*)theView + 23056) = self;
        WindowUpdateData((CWnd*)self, 1);
    }

    /// <summary>0 removes the current image's last float text, -1 all.</summary>
    public static void FloatTextRemove(CFloatText* self, int n)
    {
        std.RoiStoreDatVector* texts = (std.RoiStoreDatVector*)(PageCurrentImage() + 116);
        if (n == 0) {
            if (RoiStoreDatVectorSize(texts) != 0) {
                *(int*)((byte*)texts + 8) -= 144;
            }
        }
        else {
            RoiStoreDatVectorTidy(texts);
        }
        InvalidateRect(*(int*)((byte*)theView + 28), 0, 0);
    }

    /// <summary>
    /// Moves the image index (1180, +144, a set 0-5), the frames (1179, +148, 1-10 as the spin 1105
    /// gives them) and the depth factor (1175, +152, 0-10 as the spin 1079 gives it). The fields take
    /// the values only when all of them hold, so a rejected number changes nothing.
    /// </summary>
    public static void VolumeDoDataExchange(CVolume* self, CDataExchange* pDX)
    {
        int* values = stackalloc int[3];
        memmove(values, (byte*)self + 144, 12u);
        DDX_Text(pDX, 1180, values);
        DDV_MinMaxInt(pDX, values[0], 0, 5);
        DDX_Text(pDX, 1179, values + 1);
        DDV_MinMaxInt(pDX, values[1], 1, 10);
        DDX_Text(pDX, 1175, (float*)(values + 2));
        DDV_MinMaxFloat(pDX, (float*)(values + 2), 0f, 10f);
        memmove((byte*)self + 144, values, 12u);
    }

    /// <summary>Hands the depth factor to the view and renders the projection.</summary>
    public static void VolumeApplyToView(CVolume* self)
    {
        CPetCTViewerView* v = (CPetCTViewerView*)theView;
        *(float*)((byte*)v + 17024) = *(float*)((byte*)self + 152);
        ViewRenderProjection(v);
        InvalidateRect(*(int*)((byte*)v + 28), 0, 0);
    }

    /// <summary>Shows the view's projection image set and depth factor on the page.</summary>
    public static void VolumeShowView(CVolume* self)
    {
        *(int*)((byte*)self + 144) = *(int*)((byte*)theView + 23008);
        *(float*)((byte*)self + 152) = *(float*)((byte*)theView + 17024);
        WindowUpdateData((CWnd*)self, 0);
    }

    /// <summary>Adds the entries "1" to "4" to the combo box.</summary>
    public static void MultipleDbFillCombo(CMultipleDB* self)
    {
        sbyte* name = stackalloc sbyte[2];
        name[1] = 0;
        for (int n = 1; n <= 4; n++) {
            name[0] = (sbyte)(48 + n);
            SendMessageA(*(HWND__**)((byte*)self + 156), 323u, 0u, (int)name);
        }
    }

    /// <summary>Shows entry +124 (four entries of 16 bytes from +212: three CStrings and a check) in the fields.</summary>
    public static void MultipleDbShowEntry(CMultipleDB* self)
    {
        byte* e = (byte*)self + 212 + *(int*)((byte*)self + 124) * 16;
        CStringEmpty((ATL.CSimpleStringT*)((byte*)self + 112));
        CStringCopyConstruct((ATL.CSimpleStringT*)((byte*)self + 112), (ATL.CSimpleStringT*)e);
        *(int*)((byte*)self + 116) = *(int*)(e + 4);
        CStringEmpty((ATL.CSimpleStringT*)((byte*)self + 120));
        CStringCopyConstruct((ATL.CSimpleStringT*)((byte*)self + 120), (ATL.CSimpleStringT*)(e + 8));
        CStringEmpty((ATL.CSimpleStringT*)((byte*)self + 208));
        CStringCopyConstruct((ATL.CSimpleStringT*)((byte*)self + 208), (ATL.CSimpleStringT*)(e + 12));
        WindowUpdateData((CWnd*)self, 0);
    }

    /// <summary>Stores the fields into entry +124.</summary>
    public static void MultipleDbStoreEntry(CMultipleDB* self)
    {
        WindowUpdateData((CWnd*)self, 1);
        byte* e = (byte*)self + 212 + *(int*)((byte*)self + 124) * 16;
        CStringEmpty((ATL.CSimpleStringT*)e);
        CStringCopyConstruct((ATL.CSimpleStringT*)e, (ATL.CSimpleStringT*)((byte*)self + 112));
        *(int*)(e + 4) = *(int*)((byte*)self + 116);
        CStringEmpty((ATL.CSimpleStringT*)(e + 8));
        CStringCopyConstruct((ATL.CSimpleStringT*)(e + 8), (ATL.CSimpleStringT*)((byte*)self + 120));
        CStringEmpty((ATL.CSimpleStringT*)(e + 12));
        CStringCopyConstruct((ATL.CSimpleStringT*)(e + 12), (ATL.CSimpleStringT*)((byte*)self + 208));
    }

    public static int AppOnAbout(CPetCTViewerApp* self)
    {
        CAboutDlg* dlg = (CAboutDlg*)@new((uint)sizeof(CAboutDlg));
        int result = DialogDoModal((CDialog*)dlg, typeof(CAboutDlg));
        AboutDlgDestruct(dlg);
        return result;
    }

    public static int ViewOnPatientData(CPetCTViewerView* self)
    {
        return DialogDoModal((CDialog*)@new((uint)sizeof(CPatientDataDlg)), typeof(CPatientDataDlg));
    }

    public static int ViewOnSaveGraphics(CPetCTViewerView* self)
    {
        return DialogDoModal((CDialog*)@new((uint)sizeof(CSaveGraphics)), typeof(CSaveGraphics));
    }

    public static int ViewOnOverrangePet(CPetCTViewerView* self)
    {
        return DialogDoModal((CDialog*)@new((uint)sizeof(COverrangePet)), typeof(COverrangePet));
    }

    public static int ViewOnTeachingDb(CPetCTViewerView* self)
    {
        CTeachingDB* dlg = (CTeachingDB*)@new((uint)sizeof(CTeachingDB));
        *(CPetCTViewerView**)((byte*)dlg + 0x84) = self;
        return DialogDoModal((CDialog*)dlg, typeof(CTeachingDB));
    }

    public static int ViewOnMultipleDb(CPetCTViewerView* self)
    {
        return DialogDoModal((CDialog*)@new((uint)sizeof(CMultipleDB)), typeof(CMultipleDB));
    }
}
