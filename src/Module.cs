/*
 * Holds the event handlers of several dialogs and property pages, along with low-level vector,
 * copy and pixel helpers. The measure, bookmark, marker and float text pages share the static
 * flags showMin, showMean and onTop. Each of these pages writes the flags back into its check
 * boxes when it is activated. Its toggle handlers flip the flags and repaint the single shared
 * view, theView, through the window handle stored at offset 28. The volume page copies its control
 * values into fields at fixed offsets of itself and of the view before it redraws. The vector
 * helpers treat each vector as first, last and end pointers at offsets 4, 8 and 12, so a size is a
 * byte distance divided by the element size.
 */
using System.Runtime.CompilerServices;
using ATL;
using Microsoft.VisualC;

internal unsafe partial class Module
{
    /// <summary>
    /// Zeroes the displayed values with MeasureShowValues(self, 0, 0, 0) before MeasureRemove runs.
    /// MeasureOnRemoveAll uses the same order and differs only in passing -1 instead of 0.
    /// </summary>
    public static void MeasureOnRemoveLast(CMeasure* self)
    {
        MeasureShowValues(self, 0, 0, 0);
        MeasureRemove(self, 0);
    }

    public static void MeasureOnRemoveAll(CMeasure* self)
    {
        MeasureShowValues(self, 0, 0, 0);
        MeasureRemove(self, -1);
    }

    /// <summary>
    /// Runs the base dialog setup first so that the controls exist before check box 1113 is set. It
    /// then attaches the page to the shared view before MeasureShowValues zeroes the readouts.
    /// Returning 1 lets Windows place the initial focus, as the MFC OnInitDialog convention
    /// expects.
    /// </summary>
    public static int MeasureOnInitDialog(CMeasure* self)
    {
        DialogOnInitDialog((CDialog*)self);
        WindowCheckDlgButton((CWnd*)self, 1113, 1u);
        MeasureAttachToView(self);
        MeasureShowValues(self, 0, 0, 0);
        return 1;
    }

    /// <summary>
    /// The check handlers flip the shared flags showMin, showMean and onTop between 0 and 1. Only
    /// the showMin and showMean toggles repaint the view; the onTop toggle (MeasureToggleOnTop,
    /// MarkerToggleOnTop, FloatTextToggleOnTop) changes the flag without a repaint.
    /// </summary>
    public static void MeasureToggleMin(CMeasure* self)
    {
        if (showMin == 0) {
            showMin = 1;
        }
        else {
            showMin = 0;
        }
        // The int at offset 28 of theView is its window handle. InvalidateRect with a null
        // rectangle and 0 marks the whole client area for repainting without erasing it, so the
        // next paint reads the new flag.
        InvalidateRect(*(int*)((nint)theView + 28), 0, 0);
    }

    public static void MeasureToggleMean(CMeasure* self)
    {
        if (showMean == 0) {
            showMean = 1;
        }
        else {
            showMean = 0;
        }
        InvalidateRect(*(int*)((nint)theView + 28), 0, 0);
    }

    /// <summary>
    /// showMin, showMean and onTop are static, and the handlers of the other pages also toggle
    /// them. Each activation therefore copies them back into check boxes 1107, 1132 and 1106 before
    /// the base OnSetActive runs. Without this, the boxes would keep the state from the last time
    /// this page was shown.
    /// </summary>
    public static int MeasureOnSetActive(CMeasure* self)
    {
        WindowCheckDlgButton((CWnd*)self, 1107, (uint)showMin);
        WindowCheckDlgButton((CWnd*)self, 1132, (uint)showMean);
        WindowCheckDlgButton((CWnd*)self, 1106, (uint)onTop);
        return PropertyPageOnSetActive((CPropertyPage*)self);
    }

    public static void MeasureToggleOnTop(CMeasure* self)
    {
        if (onTop == 0) {
            onTop = 1;
        }
        else {
            onTop = 0;
        }
    }

    /// <summary>
    /// Exchanges no control data, so UpdateData on this page leaves its members unchanged.
    /// </summary>
    public static void BookmarkDoDataExchange(CMyBookmark* self, CDataExchange* pDX)
    {
    }

    /// <summary>
    /// Only the showMin box is synced here, unlike the measure and marker pages. BookmarkRefresh
    /// runs on every activation, before the base OnSetActive.
    /// </summary>
    public static int BookmarkOnSetActive(CMyBookmark* self)
    {
        WindowCheckDlgButton((CWnd*)self, 1107, (uint)showMin);
        BookmarkRefresh(self);
        return PropertyPageOnSetActive((CPropertyPage*)self);
    }

    public static void BookmarkOnRemoveAll(CMyBookmark* self)
    {
        CPetCTViewerView* v = (CPetCTViewerView*)theView;
        // Empties the view's bookmark vector, which sits at offset 22756 inside the view, by the
        // same steps as BookMarkVectorTidy. The buffer at +4 is deleted and the first, last and
        // end pointers at +4, +8 and +12 are zeroed, so BookMarkVectorSize reports 0 afterwards.
        // The page list is then refreshed and the view repainted so that no removed bookmark stays
        // drawn.
        std.BookMarkVector* marks = (std.BookMarkVector*)((nint)v + 22756);
        uint first = (uint)(*(int*)((nint)marks + 4));
        if (first != 0u) {
            delete(first);
        }
        *(int*)((nint)marks + 4) = 0;
        *(int*)((nint)marks + 8) = 0;
        *(int*)((nint)marks + 12) = 0;
        BookmarkRefresh(self);
        InvalidateRect(*(int*)((nint)v + 28), 0, 0);
    }

    public static void BookmarkOnRemove(CMyBookmark* self)
    {
        // Passes -1, the same value that the remove-all handlers of the measure, marker and float
        // text pages pass to their own remove routines.
        BookmarkRemove(self, -1);
    }

    public static void BookmarkOnAdd(CMyBookmark* self)
    {
        // BookmarkRefresh follows BookmarkAdd so the page list includes the entry just added.
        BookmarkAdd(self);
        BookmarkRefresh(self);
    }

    public static void BookmarkToggleMin(CMyBookmark* self)
    {
        if (showMin == 0) {
            showMin = 1;
        }
        else {
            showMin = 0;
        }
        InvalidateRect(*(int*)((nint)theView + 28), 0, 0);
    }

    public static void BookmarkOnPrevious(CMyBookmark* self)
    {
        // BookmarkStep moves by -1 here and by +1 in BookmarkOnNext, and both pass 0 as the third
        // argument.
        BookmarkStep(theView, -1, 0);
    }

    public static void BookmarkOnNext(CMyBookmark* self)
    {
        BookmarkStep(theView, 1, 0);
    }

    public static void BookmarkShowWindows(CMyBookmark* self)
    {
        // Converts three pairs of floats stored in the view, starting at offset 22532, into a
        // centre and a half-width per pair. Centres go to offsets 132, 136 and 140 of the page and
        // half-widths to 144, 148 and 152, because dest[-3] lies three floats before dest.
        // Example: upper 0.2 and lower 0.6 give mid 0.4 and half 0.2.
        CPetCTViewerView* v = (CPetCTViewerView*)theView;
        float* src = (float*)((nint)v + 22536);
        float* dest = (float*)((nint)self + 144);
        uint pair = 3;
        do {
            checked {
                float upper = src[-1];
                float lower = src[0];
                float mid = (lower + upper) * 0.5f;
                float half = (lower - upper) * 0.5f;
                // Both values are clamped to 0.0001 through 1. When lower is not above upper the
                // half-width is 0 or negative and is raised to 0.0001; for example, 0.5 and 0.5
                // give 0, which is stored as 0.0001.
                if (half < 0.0001f) {
                    half = 0.0001f;
                }
                else if (half > 1f) {
                    half = 1f;
                }
                if (mid < 0.0001f) {
                    mid = 0.0001f;
                }
                else if (mid > 1f) {
                    mid = 1f;
                }
                dest[-3] = mid;
                *dest = half;
                // dest advances one float and src two, so the next pass reads the next pair and
                // writes into the next centre and half-width slots.
                dest += 1;
                src += 2;
            }
            pair -= 1;
        } while (pair > 0);
    }

    public static void SaveGraphicsDoDataExchange(CSaveGraphics* self, CDataExchange* pDX)
    {
    }

    /// <summary>
    /// The three option handlers each store their index in the int at offset 132, so that field
    /// holds whichever of 0, 1 or 2 was chosen last.
    /// </summary>
    public static void SaveGraphicsOnOption0(CSaveGraphics* self)
    {
        *(int*)((nint)self + 132) = 0;
    }

    public static void SaveGraphicsOnOption1(CSaveGraphics* self)
    {
        *(int*)((nint)self + 132) = 1;
    }

    public static void SaveGraphicsOnOption2(CSaveGraphics* self)
    {
        *(int*)((nint)self + 132) = 2;
    }

    public static void MarkerDoDataExchange(CChinaMarker* self, CDataExchange* pDX)
    {
        // Binds edit control 1016 to the int at offset 168. When data is being saved,
        // DDV_MinMaxInt fails validation for a value outside 1 through 50, so after a successful
        // UpdateData(1) the stored value lies in that range.
        int* count = (int*)((nint)self + 168);
        DDX_Text(pDX, 1016, count);
        DDV_MinMaxInt(pDX, *count, 1, 50);
    }

    public static int MarkerOnInitDialog(CChinaMarker* self)
    {
        DialogOnInitDialog((CDialog*)self);
        // Each of the four colour buttons, 1030 to 1033, gets its bitmap the same way. The
        // resource is loaded with the module instance handle taken from offset 12 of the MFC
        // module state. It is attached to a CGdiObject member of this page at offset 156, 140, 132
        // or 148. Its handle, read from offset 4 of that member, is sent to the button window with
        // message 247.
        CWnd* greenButton = WindowGetDlgItem((CWnd*)self, 1030);
        int greenInstance = *(int*)((nint)AfxGetModuleState() + 12);
        CGdiObject* greenBitmap = (CGdiObject*)((nint)self + 156);
        GdiObjectAttach(greenBitmap, (void*)LoadBitmapA(greenInstance, 166));
        int greenHandle;
        if (greenBitmap == null) {
            greenHandle = 0;
        }
        else {
            greenHandle = *(int*)((nint)greenBitmap + 4);
        }
        // The bitmap is attached to a member of the page rather than a local, so the handle the
        // button receives stays held by the page after this method returns.
        SendMessageA(*(int*)((nint)greenButton + 28), 247u, 0u, greenHandle);

        CWnd* blueButton = WindowGetDlgItem((CWnd*)self, 1031);
        int blueInstance = *(int*)((nint)AfxGetModuleState() + 12);
        CGdiObject* blueBitmap = (CGdiObject*)((nint)self + 140);
        GdiObjectAttach(blueBitmap, (void*)LoadBitmapA(blueInstance, 165));
        int blueHandle;
        if (blueBitmap == null) {
            blueHandle = 0;
        }
        else {
            blueHandle = *(int*)((nint)blueBitmap + 4);
        }
        SendMessageA(*(int*)((nint)blueButton + 28), 247u, 0u, blueHandle);

        CWnd* yellowButton = WindowGetDlgItem((CWnd*)self, 1032);
        int yellowInstance = *(int*)((nint)AfxGetModuleState() + 12);
        CGdiObject* yellowBitmap = (CGdiObject*)((nint)self + 132);
        GdiObjectAttach(yellowBitmap, (void*)LoadBitmapA(yellowInstance, 163));
        int yellowHandle;
        if (yellowBitmap == null) {
            yellowHandle = 0;
        }
        else {
            yellowHandle = *(int*)((nint)yellowBitmap + 4);
        }
        SendMessageA(*(int*)((nint)yellowButton + 28), 247u, 0u, yellowHandle);

        CWnd* redButton = WindowGetDlgItem((CWnd*)self, 1033);
        int redInstance = *(int*)((nint)AfxGetModuleState() + 12);
        CGdiObject* redBitmap = (CGdiObject*)((nint)self + 148);
        GdiObjectAttach(redBitmap, (void*)LoadBitmapA(redInstance, 164));
        int redHandle;
        if (redBitmap == null) {
            redHandle = 0;
        }
        else {
            redHandle = *(int*)((nint)redBitmap + 4);
        }
        SendMessageA(*(int*)((nint)redButton + 28), 247u, 0u, redHandle);

        // Control 1079 receives message 1125, the same message that VolumeOnInitDialog sends to
        // its spin controls. MarkerAttachToView comes last, after all controls are set up.
        SendMessageA(*(int*)((nint)WindowGetDlgItem((CWnd*)self, 1079) + 28), 1125u, 0u, 65586);
        MarkerAttachToView(self);
        return 1;
    }

    public static void MarkerOnColour0(CChinaMarker* self)
    {
        MarkerSelectColour(self, 0);
    }

    /// <summary>
    /// Same as selecting button index 1. These fixed handlers store the indexes 1, 2 and 3, and the
    /// one for index 0 goes through MarkerSelectColour.
    /// </summary>
    public static void MarkerOnColour1(CChinaMarker* self)
    {
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1101), 0);
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1102), 0);
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1103), 0);
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1104), 0);
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1102), 5);
        *(int*)((nint)self + 164) = 1;
    }

    public static void MarkerOnColour2(CChinaMarker* self)
    {
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1101), 0);
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1102), 0);
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1103), 0);
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1104), 0);
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1103), 5);
        *(int*)((nint)self + 164) = 2;
    }

    public static void MarkerOnColour3(CChinaMarker* self)
    {
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1101), 0);
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1102), 0);
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1103), 0);
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1104), 0);
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1104), 5);
        *(int*)((nint)self + 164) = 3;
    }

    /// <summary>
    /// Hides the four colour indicators 1101 to 1104 by passing 0, then shows the one for butNum by
    /// passing 5, so exactly one indicator is left visible. butNum is stored at offset 164 and
    /// returned unchanged; for example, butNum 2 maps to 1103. A value outside 0 through 3 leaves
    /// buttonId at 0 for the show call, and butNum is still stored.
    /// </summary>
    public static int MarkerSelectColour(CChinaMarker* self, int butNum)
    {
        int buttonId = 0;
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1101), 0);
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1102), 0);
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1103), 0);
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, 1104), 0);
        switch (butNum) {
            case 0:
                buttonId = 1101;
                break;
            case 1:
                buttonId = 1102;
                break;
            case 2:
                buttonId = 1103;
                break;
            case 3:
                buttonId = 1104;
                break;
        }
        WindowShowWindow(WindowGetDlgItem((CWnd*)self, buttonId), 5);
        *(int*)((nint)self + 164) = butNum;
        return butNum;
    }

    public static int MarkerOnSetActive(CChinaMarker* self)
    {
        // Performs the same sync as MeasureOnSetActive, because the marker page reads and toggles
        // the same three static flags.
        WindowCheckDlgButton((CWnd*)self, 1107, (uint)showMin);
        WindowCheckDlgButton((CWnd*)self, 1132, (uint)showMean);
        WindowCheckDlgButton((CWnd*)self, 1106, (uint)onTop);
        return PropertyPageOnSetActive((CPropertyPage*)self);
    }

    public static void MarkerToggleMin(CChinaMarker* self)
    {
        if (showMin == 0) {
            showMin = 1;
        }
        else {
            showMin = 0;
        }
        InvalidateRect(*(int*)((nint)theView + 28), 0, 0);
    }
 
    public static void MarkerToggleOnTop(CChinaMarker* self)
    {
        if (onTop == 0) {
            onTop = 1;
        }
        else {
            onTop = 0;
        }
    }

    public static void MarkerToggleMean(CChinaMarker* self)
    {
        if (showMean == 0) {
            showMean = 1;
        }
        else {
            showMean = 0;
        }
        InvalidateRect(*(int*)((nint)theView + 28), 0, 0);
    }

    public static void MarkerOnRemoveLast(CChinaMarker* self)
    {
        // MarkerRemove gets 0 here and -1 in MarkerOnRemoveAll. Unlike the measure page, no
        // readouts are zeroed first.
        MarkerRemove(self, 0);
    }

    public static void MarkerOnRemoveAll(CChinaMarker* self)
    {
        MarkerRemove(self, -1);
    }

    public static void FloatTextDoDataExchange(CFloatText* self, CDataExchange* pDX)
    {
        // Binds edit control 1125 to the CString member at offset 132.
        DDX_Text(pDX, 1125, (CStringT*)((nint)self + 132));
    }
 
    public static void FloatTextOnRemoveLast(CFloatText* self)
    {
        FloatTextRemove(self, 0);
    }
 
    public static void FloatTextOnRemoveAll(CFloatText* self)
    {
        FloatTextRemove(self, -1);
    }
 
    public static int FloatTextOnSetActive(CFloatText* self)
    {
        // Only showMin and onTop are synced here; showMean is not. FloatTextAttachToView runs on
        // every activation rather than in an init handler.
        WindowCheckDlgButton((CWnd*)self, 1107, (uint)showMin);
        WindowCheckDlgButton((CWnd*)self, 1106, (uint)onTop);
        FloatTextAttachToView(self);
        return PropertyPageOnSetActive((CPropertyPage*)self);
    }
 
    public static void FloatTextToggleOnTop(CFloatText* self)
    {
        if (onTop == 0) {
            onTop = 1;
        }
        else {
            onTop = 0;
        }
    }
 
    public static void FloatTextToggleMin(CFloatText* self)
    {
        if (showMin == 0) {
            showMin = 1;
        }
        else {
            showMin = 0;
        }
        InvalidateRect(*(int*)((nint)theView + 28), 0, 0);
    }

    /// <summary>
    /// Zeroes the three pointer fields at 4, 8 and 12. RoiDatDestruct deletes only a non-zero
    /// pointer at 4, so an object that never received a buffer frees nothing.
    /// </summary>
    [SpecialName]
    public static roiDat* RoiDatConstruct(roiDat* self)
    {
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        *(int*)((nint)self + 12) = 0;
        return self;
    }

    public static void RoiDatDestruct(roiDat* self)
    {
        // Frees the buffer at offset 4 and zeroes all three fields. Because the pointer is reset,
        // a second call finds 0 and deletes nothing.
        roiDat* region = (roiDat*)((nint)self + 4);
        uint data = (uint)(*(int*)region);
        if (data != 0u) {
            delete(data);
        }
        *(int*)region = 0;
        *(int*)((nint)self + 8) = 0;
        *(int*)((nint)self + 12) = 0;
    }

    /// <summary>
    /// The view's index is written before ViewRenderProjection and ViewRender run, so they read the
    /// new value. The flag at 208 is set before the repaint is requested.
    /// </summary>
    public static void VolumeOnImageChange(CVolume* self)
    {
        // UpdateData(1) copies the control values into the page's members first, so offset 144
        // holds the index just entered rather than the previous one.
        WindowUpdateData((CWnd*)self, 1);
        int newImgIndex = *(int*)((nint)self + 144);
        CPetCTViewerView* v = (CPetCTViewerView*)theView;
        *(int*)((nint)v + 23008) = newImgIndex;
        ViewRenderProjection(v);
        ViewRender(v);
        *(int*)((nint)v + 208) = 1;
        InvalidateRect(*(int*)((nint)v + 28), 0, 0);
    }

    public static void VolumeOnDepthChange(CVolume* self)
    {
        // VolumeApplyToView runs after UpdateData(1), so it works from the values just entered.
        WindowUpdateData((CWnd*)self, 1);
        VolumeApplyToView(self);
    }

    /// <summary>
    /// Opens with the frame spin range set to 1 through 10 (65546) and the float spin range set to
    /// 0 through 10. The field at 132 is raised around the initial VolumeEnableControls and
    /// VolumeShowView calls so that VolumeOnEdit skips its redraw during setup.
    /// </summary>
    public static int VolumeOnInitDialog(CVolume* self)
    {
        DialogOnInitDialog((CDialog*)self);
        CWnd* frameSpin = WindowGetDlgItem((CWnd*)self, 1105);
        SendMessageA(*(int*)((nint)frameSpin + 28), 1125u, 0u, 65546);
        CWnd* floatSpin = WindowGetDlgItem((CWnd*)self, 1079);
        SendMessageA(*(int*)((nint)floatSpin + 28), 1125u, 0u, 10);
        // Click kind 1 checks button 1004, kind 2 checks 1174, and every other value, including 0,
        // checks 1173.
        int clickKind = *(int*)((nint)self + 176);
        int imageId;
        if (clickKind != 1) {
            int arrowId;
            if (clickKind == 2) {
                arrowId = 1174;
            }
            else {
                arrowId = 1173;
            }
            imageId = arrowId;
        }
        else {
            imageId = 1004;
        }
        WindowCheckDlgButton((CWnd*)self, imageId, 1u);
        *(int*)((nint)self + 132) = 1;
        VolumeEnableControls(self);
        VolumeShowView(self);
        *(int*)((nint)self + 132) = 0;
        return 1;
    }

    /// <summary>
    /// Each click-kind handler stores its kind at offset 176 before VolumeEnableControls, which
    /// reads that field, and before VolumeApplyToView. In the reverse order, the controls would be
    /// enabled for the previous kind.
    /// </summary>
    public static void VolumeOnClickKind0(CVolume* self)
    {
        *(int*)((nint)self + 176) = 0;
        VolumeEnableControls(self);
        VolumeApplyToView(self);
    }

    public static void VolumeOnClickKind1(CVolume* self)
    {
        *(int*)((nint)self + 176) = 1;
        VolumeEnableControls(self);
        VolumeApplyToView(self);
    }

    public static void VolumeOnClickKind2(CVolume* self)
    {
        *(int*)((nint)self + 176) = 2;
        VolumeEnableControls(self);
        VolumeApplyToView(self);
    }

    /// <summary>
    /// The four frame controls are enabled only when the click kind is above 0 and framesLocked is
    /// 0. The removal control 1017 depends on the click kind alone.
    /// </summary>
    public static void VolumeEnableControls(CVolume* self)
    {
        int moreFrames = 0;
        WindowUpdateData((CWnd*)self, 1);
        // Example: kind 2 with framesLocked 0 enables all four frame controls and 1017. Kind 2
        // with framesLocked 1 disables the four but keeps 1017 enabled. Kind 0 disables all five.
        if (*(int*)((nint)self + 176) > 0 && framesLocked == 0) {
            moreFrames = 1;
        }
        WindowEnableWindow(WindowGetDlgItem((CWnd*)self, 1179), moreFrames);
        WindowEnableWindow(WindowGetDlgItem((CWnd*)self, 1162), moreFrames);
        WindowEnableWindow(WindowGetDlgItem((CWnd*)self, 1175), moreFrames);
        WindowEnableWindow(WindowGetDlgItem((CWnd*)self, 1178), moreFrames);
        int removeEnabled = 0;
        if (*(int*)((nint)self + 176) > 0) {
            removeEnabled = 1;
        }
        WindowEnableWindow(WindowGetDlgItem((CWnd*)self, 1017), removeEnabled);
    }

    public static void VolumeOnRefresh(CVolume* self)
    {
        // Re-evaluates the control states and VolumeShowView before the repaint, so the view is
        // redrawn from the page's current settings.
        VolumeEnableControls(self);
        VolumeShowView(self);
        InvalidateRect(*(int*)((nint)theView + 28), 0, 0);
    }

    public static void VolumeOnEdit(CVolume* self)
    {
        // The field at 132 is 1 only while VolumeOnInitDialog fills the controls. Edit
        // notifications raised then neither re-read the controls nor repaint the view.
        if (*(int*)((nint)self + 132) == 0) {
            WindowUpdateData((CWnd*)self, 1);
            InvalidateRect(*(int*)((nint)theView + 28), 0, 0);
        }
    }

    public static uint MeasDatVectorSize(std.MeasDatVector* self)
    {
        // The size is the byte distance from first (+4) to last (+8) divided by the 40-byte
        // element size, and a null first pointer means an empty vector. Example: first 1000 and
        // last 1120 give 120 / 40 = 3.
        uint data = (uint)(*(int*)((nint)self + 4));
        int count;
        if (data == 0u) {
            count = 0;
        }
        else {
            count = (*(int*)((nint)self + 8) - (int)data) / 40;
        }
        return (uint)count;
    }

    public static void MeasDatVectorPopBack(std.MeasDatVector* self)
    {
        // Drops the last element only by moving the last pointer back 40 bytes, leaving end at +12
        // unchanged. Nothing happens when the buffer is null or first equals last.
        uint data = (uint)(*(int*)((nint)self + 4));
        if (data != 0u) {
            int last = *(int*)((nint)self + 8);
            if ((last - (int)data) / 40 != 0) {
                *(int*)((nint)self + 8) = last - 40;
            }
        }
    }

    public static uint ChinaDatVectorSize(std.ChinaDatVector* self)
    {
        uint data = (uint)(*(int*)((nint)self + 4));
        int count;
        if (data == 0u) {
            count = 0;
        }
        else {
            // Uses the same layout with 16-byte elements: the shift by 4 divides by 16, so 48
            // bytes give 3.
            count = *(int*)((nint)self + 8) - (int)data >> 4;
        }
        return (uint)count;
    }

    public static void ChinaDatVectorPopBack(std.ChinaDatVector* self)
    {
        uint data = (uint)(*(int*)((nint)self + 4));
        if (data != 0u) {
            int last = *(int*)((nint)self + 8);
            // Moves last back by one 16-byte element only when the vector is non-empty.
            if (last - (int)data >> 4 != 0) {
                *(int*)((nint)self + 8) = last - 16;
            }
        }
    }

    public static uint BookMarkVectorSize(std.BookMarkVector* self)
    {
        uint data = (uint)(*(int*)((nint)self + 4));
        int count;
        if (data == 0u) {
            count = 0;
        }
        else {
            // Elements are 44 bytes, so a distance of 132 bytes gives 3.
            count = (*(int*)((nint)self + 8) - (int)data) / 44;
        }
        return (uint)count;
    }

    public static void BookMarkVectorTidy(std.BookMarkVector* self)
    {
        // Deletes the buffer and zeroes first, last and end, leaving an empty vector; a repeated
        // call deletes nothing.
        uint node = (uint)(*(int*)((nint)self + 4));
        if (node != 0u) {
            delete(node);
        }
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        *(int*)((nint)self + 12) = 0;
    }

    public static uint PointVectorSize(std.PointVector* self)
    {
        uint data = (uint)(*(int*)((nint)self + 4));
        int count;
        if (data == 0u) {
            count = 0;
        }
        else {
            // Elements are 8 bytes, so the shift by 3 divides by 8; 24 bytes give 3.
            count = *(int*)((nint)self + 8) - (int)data >> 3;
        }
        return (uint)count;
    }

    public static void SvPntVectorTidy(std.SvPntVector* self)
    {
        uint node = (uint)(*(int*)((nint)self + 4));
        if (node != 0u) {
            delete(node);
        }
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        *(int*)((nint)self + 12) = 0;
    }

    public static uint SvPntVectorSize(std.SvPntVector* self)
    {
        uint data = (uint)(*(int*)((nint)self + 4));
        int count;
        if (data == 0u) {
            count = 0;
        }
        else {
            // Elements are 6 bytes, which is not a power of two, so the distance is divided rather
            // than shifted; 18 bytes give 3.
            count = (*(int*)((nint)self + 8) - (int)data) / 6;
        }
        return (uint)count;
    }

    public static void RoiStoreDatVectorTidy(std.RoiStoreDatVector* self)
    {
        uint node = (uint)(*(int*)((nint)self + 4));
        if (node != 0u) {
            delete(node);
        }
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        *(int*)((nint)self + 12) = 0;
    }

    public static uint RoiStoreDatVectorSize(std.RoiStoreDatVector* self)
    {
        uint data = (uint)(*(int*)((nint)self + 4));
        int count;
        if (data == 0u) {
            count = 0;
        }
        else {
            // Elements are 144 bytes, so a distance of 288 bytes gives 2.
            count = (*(int*)((nint)self + 8) - (int)data) / 144;
        }
        return (uint)count;
    }

    public static CImage.measDat* MeasDatVectorFill(std.MeasDatVector* self, CImage.measDat* _Ptr, uint _Count, CImage.measDat* _Val)
    {
        // Writes _Count copies of _Val from _Ptr onward through MeasDatUninitFill and returns the
        // address just past them; for example, _Count 3 returns _Ptr plus 120 bytes. The
        // default-constructed tag only selects the overload and carries no data.
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        MeasDatUninitFill(_Ptr, _Count, _Val, (std.MeasDatAllocator*)self, tag);
        return (CImage.measDat*)((nint)_Ptr + (int)(_Count * 40u));
    }

    public static CImage.chinaDat* ChinaDatVectorFill(std.ChinaDatVector* self, CImage.chinaDat* _Ptr, uint _Count, CImage.chinaDat* _Val)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        ChinaDatUninitFill(_Ptr, _Count, _Val, (std.ChinaDatAllocator*)self, tag);
        // Uses the same pattern as MeasDatVectorFill with 16-byte elements; _Count 4 returns _Ptr
        // plus 64 bytes.
        return (CImage.chinaDat*)((nint)_Ptr + (int)(_Count * 16u));
    }

    public static CPetCTViewerView.myBookMark* BookMarkVectorFill(std.BookMarkVector* self, CPetCTViewerView.myBookMark* _Ptr, uint _Count, CPetCTViewerView.myBookMark* _Val)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        BookMarkUninitFill(_Ptr, _Count, _Val, (std.BookMarkAllocator*)self, tag);
        return (CPetCTViewerView.myBookMark*)((nint)_Ptr + (int)(_Count * 44u));
    }

    public static CPoint* PointVectorFill(std.PointVector* self, CPoint* _Ptr, uint _Count, CPoint* _Val)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        PointUninitFill(_Ptr, _Count, _Val, (std.PointAllocator*)self, tag);
        return (CPoint*)((nint)_Ptr + (int)(_Count * 8u));
    }

    public static svPnt1* SvPntVectorFill(std.SvPntVector* self, svPnt1* _Ptr, uint _Count, svPnt1* _Val)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        SvPntUninitFill(_Ptr, _Count, _Val, (std.SvPntAllocator*)self, tag);
        return (svPnt1*)((nint)_Ptr + (int)(_Count * 6u));
    }

    public static roiStoreDat* RoiStoreDatVectorFill(std.RoiStoreDatVector* self, roiStoreDat* _Ptr, uint _Count, roiStoreDat* _Val)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        RoiStoreDatUninitFill(_Ptr, _Count, _Val, (std.RoiStoreDatAllocator*)self, tag);
        return (roiStoreDat*)((nint)_Ptr + (int)(_Count * 144u));
    }

    public static CImage.measDat* MeasDatVectorCopy(std.MeasDatVector* self, CImage.measDat* _First, CImage.measDat* _Last, CImage.measDat* _Ptr)
    {
        // The Copy helpers pass the range [_First, _Last) and the destination to the matching
        // UninitCopy, reinterpreting the vector as its allocator argument. They return that call's
        // result.
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return MeasDatUninitCopy(_First, _Last, _Ptr, (std.MeasDatAllocator*)self, tag);
    }

    public static CImage.chinaDat* ChinaDatVectorCopy(std.ChinaDatVector* self, CImage.chinaDat* _First, CImage.chinaDat* _Last, CImage.chinaDat* _Ptr)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return ChinaDatUninitCopy(_First, _Last, _Ptr, (std.ChinaDatAllocator*)self, tag);
    }

    public static CPetCTViewerView.myBookMark* BookMarkVectorCopy(std.BookMarkVector* self, CPetCTViewerView.myBookMark* _First, CPetCTViewerView.myBookMark* _Last, CPetCTViewerView.myBookMark* _Ptr)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return BookMarkUninitCopy(_First, _Last, _Ptr, (std.BookMarkAllocator*)self, tag);
    }

    public static CPoint* PointVectorCopy(std.PointVector* self, CPoint* _First, CPoint* _Last, CPoint* _Ptr)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return PointUninitCopy(_First, _Last, _Ptr, (std.PointAllocator*)self, tag);
    }

    public static svPnt1* SvPntVectorCopy(std.SvPntVector* self, svPnt1* _First, svPnt1* _Last, svPnt1* _Ptr)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return SvPntUninitCopy(_First, _Last, _Ptr, (std.SvPntAllocator*)self, tag);
    }

    public static roiStoreDat* RoiStoreDatVectorCopy(std.RoiStoreDatVector* self, roiStoreDat* _First, roiStoreDat* _Last, roiStoreDat* _Ptr)
    {
        std._Nonscalar_ptr_iterator_tag tag = default(std._Nonscalar_ptr_iterator_tag);
        return RoiStoreDatUninitCopy(_First, _Last, _Ptr, (std.RoiStoreDatAllocator*)self, tag);
    }

    public static void ImageRelease(CImage* self)
    {
        // Returns the image to an empty state. The pixel buffer at +4 is released with free, not
        // delete. The scalar fields are zeroed, while the floats at 112 and 100 are set to 1. The
        // vectors embedded at 56 and 72 are emptied the same way as in the Tidy helpers, and the
        // string at 88 is cleared.
        uint buf = (uint)(*(int*)((nint)self + 4));
        if (buf != 0u) {
            free(buf);
        }
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 12) = 0;
        *(int*)((nint)self + 16) = 0;
        *(int*)((nint)self + 20) = 0;
        *(float*)((nint)self + 48) = 0f;
        *(float*)((nint)self + 52) = 0f;
        *(ushort*)((nint)self + 8) = 0;
        *(float*)((nint)self + 24) = 0f;
        *(float*)((nint)self + 28) = 0f;
        *(float*)((nint)self + 32) = 0f;
        *(float*)((nint)self + 112) = 1f;
        *(float*)((nint)self + 100) = 1f;
        *(int*)((nint)self + 44) = 0;
        *(int*)((nint)self + 40) = 0;
        *(int*)((nint)self + 36) = 0;
        uint measurements = (uint)(*(int*)((nint)self + 56 + 4));
        if (measurements != 0u) {
            delete(measurements);
        }
        *(int*)((nint)self + 56 + 4) = 0;
        *(int*)((nint)self + 56 + 8) = 0;
        *(int*)((nint)self + 56 + 12) = 0;
        uint markers = (uint)(*(int*)((nint)self + 72 + 4));
        if (markers != 0u) {
            delete(markers);
        }
        *(int*)((nint)self + 72 + 4) = 0;
        *(int*)((nint)self + 72 + 8) = 0;
        *(int*)((nint)self + 72 + 12) = 0;
        CStringEmpty((CSimpleStringT*)((nint)self + 88));
    }

    public static float ImageGetMin(CImage* self)
    {
        // ImageRelease zeroes this value and the maximum at 52, so both read 0 for a released
        // image.
        return *(float*)((nint)self + 48);
    }

    public static float ImageGetMax(CImage* self)
    {
        return *(float*)((nint)self + 52);
    }

    public static int DicomImageGetSliceCount(CDicomImage* self)
    {
        // Divides the depth at offset 20 by the count at 272 only when that count is positive.
        // Example: 300 with 2 gives 150, and since the division truncates, 301 with 2 also gives
        // 150. A count of 0 or less returns the depth unchanged.
        int depth = *(int*)((nint)self + 20);
        int count = *(int*)((nint)self + 272);
        if (count > 0) {
            depth = depth / count;
        }
        return depth;
    }

    public static void OverrangePetDoDataExchange(COverrangePet* self, CDataExchange* pDX)
    {
        // Binds controls 1125 and 1193 to the floats at 112 and 116.
        DDX_Text(pDX, 1125, (float*)((nint)self + 112));
        DDX_Text(pDX, 1193, (float*)((nint)self + 116));
    }

    public static void OverrangePetOnYes(COverrangePet* self)
    {
        // EndDialog with 6 closes the dialog and makes 6 the value DoModal returns to its caller.
        DialogEndDialog((CDialog*)self, 6);
    }

    public static int OverrangePetOnInitDialog(COverrangePet* self)
    {
        DialogOnInitDialog((CDialog*)self);
        // Focus is moved to control 2 explicitly, so the method returns 0. That tells Windows not
        // to set the default focus on top of it.
        WindowSetFocus(WindowGetDlgItem((CWnd*)self, 2));
        return 0;
    }

    public static void MeasDatVectorTidy(std.MeasDatVector* self)
    {
        uint data = (uint)(*(int*)((nint)self + 4));
        if (data != 0u) {
            delete(data);
        }
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        *(int*)((nint)self + 12) = 0;
    }

    public static void ChinaDatVectorTidy(std.ChinaDatVector* self)
    {
        uint data = (uint)(*(int*)((nint)self + 4));
        if (data != 0u) {
            delete(data);
        }
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        *(int*)((nint)self + 12) = 0;
    }

    public static void PointerVectorTidy(std.PointerVector* self)
    {
        uint data = (uint)(*(int*)((nint)self + 4));
        if (data != 0u) {
            delete(data);
        }
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        *(int*)((nint)self + 12) = 0;
    }

    public static uint PointerVectorSize(std.PointerVector* self)
    {
        // Pointer elements are 4 bytes, hence the shift by 2; 16 bytes give 4.
        uint data = (uint)(*(int*)((nint)self + 4));
        int diff;
        if (data == 0u) {
            diff = 0;
        }
        else {
            diff = (*(int*)((nint)self + 8)) - (int)data >> 2;
        }
        return (uint)diff;
    }

    public static void WordVectorTidy(std.WordVector* self)
    {
        uint data = (uint)(*(int*)((nint)self + 4));
        if (data != 0u) {
            delete(data);
        }
        *(int*)((nint)self + 4) = 0;
        *(int*)((nint)self + 8) = 0;
        *(int*)((nint)self + 12) = 0;
    }

    public static uint WordVectorSize(std.WordVector* self)
    {
        uint data = (uint)(*(int*)((nint)self + 4));
        int diff;
        if (data == 0u) {
            diff = 0;
        }
        else {
            // Word elements are 2 bytes, hence the shift by 1; 10 bytes give 5.
            diff = (*(int*)((nint)self + 8)) - (int)data >> 1;
        }
        return (uint)diff;
    }

    public static byte** PointerVectorFill(std.PointerVector* self, byte** _Ptr, uint _Count, byte** _Val)
    {
        // This is the scalar-tag variant: it fills through PointerUninitFill and returns _Ptr plus
        // 4 bytes per element.
        std._Scalar_ptr_iterator_tag tag = default(std._Scalar_ptr_iterator_tag);
        PointerUninitFill(_Ptr, _Count, _Val, (std.PointerAllocator*)self, tag);
        return (byte**)((nint)_Ptr + (int)(_Count * 4u));
    }

    public static ushort* WordVectorFill(std.WordVector* self, ushort* _Ptr, uint _Count, ushort* _Val)
    {
        std._Scalar_ptr_iterator_tag tag = default(std._Scalar_ptr_iterator_tag);
        WordUninitFill(_Ptr, _Count, _Val, (std.WordAllocator*)self, tag);
        return (ushort*)((nint)_Ptr + (int)(_Count * 2u));
    }

    public static byte** PointerVectorCopy(std.PointerVector* self, byte** _First, byte** _Last, byte** _Ptr)
    {
        std._Scalar_ptr_iterator_tag tag = default(std._Scalar_ptr_iterator_tag);
        return PointerUninitCopy(_First, _Last, _Ptr, (std.PointerAllocator*)self, tag);
    }

    public static ushort* WordVectorCopy(std.WordVector* self, ushort* _First, ushort* _Last, ushort* _Ptr)
    {
        std._Scalar_ptr_iterator_tag tag = default(std._Scalar_ptr_iterator_tag);
        return WordUninitCopy(_First, _Last, _Ptr, (std.WordAllocator*)self, tag);
    }

    public static byte** CopyPointers(byte** _First, byte** _Last, byte** _Dest, std._Scalar_ptr_iterator_tag tag)
    {
        // The byte count is the distance rounded down to whole 4-byte elements. memmove copies
        // them, so overlapping ranges are handled, and the result is _Dest advanced past the
        // copied bytes. Example: 3 pointers give 12 bytes and a return of _Dest + 12.
        uint count = (uint)(int)((((nint)_Last - (nint)_First) >> 2) * 4);
        return (byte**)((nint)memmove(_Dest, _First, count) + (int)count);
    }

    public static byte** CopyPointersBackward(byte** _First, byte** _Last, byte** _Dest, std._Scalar_ptr_iterator_tag tag)
    {
        // Here _Dest marks the end of the destination: the block is placed so that it ends at
        // _Dest, and the start is returned, because memmove returns its destination. Example: 3
        // pointers with _Dest at D write D-12 through D and return D-12.
        uint count = (uint)(int)((((nint)_Last - (nint)_First) >> 2) * 4);
        return (byte**)memmove((void*)((nint)_Dest - (int)count), _First, count);
    }

    public static int* CopyInts(int* _First, int* _Last, int* _Dest, std._Scalar_ptr_iterator_tag tag)
    {
        // Works the same as CopyPointers, for 4-byte int elements.
        uint count = (uint)(int)((((nint)_Last - (nint)_First) >> 2) * 4);
        return (int*)((nint)memmove(_Dest, _First, count) + (int)count);
    }

    public static float* CopyFloats(float* _First, float* _Last, float* _Dest, std._Scalar_ptr_iterator_tag tag)
    {
        uint count = (uint)(int)((((nint)_Last - (nint)_First) >> 2) * 4);
        return (float*)((nint)memmove(_Dest, _First, count) + (int)count);
    }

    public static ushort* CopyWords(ushort* _First, ushort* _Last, ushort* _Dest, std._Scalar_ptr_iterator_tag tag)
    {
        // For 2-byte elements the distance is rounded down to an even byte count before the
        // memmove.
        uint count = (uint)(int)((((nint)_Last - (nint)_First) >> 1) * 2);
        return (ushort*)((nint)memmove(_Dest, _First, count) + (int)count);
    }

    public static ushort* CopyWordsBackward(ushort* _First, ushort* _Last, ushort* _Dest, std._Scalar_ptr_iterator_tag tag)
    {
        // Uses the backward placement of CopyPointersBackward with 2-byte elements: 4 words end at
        // _Dest and the return is _Dest - 8.
        uint count = (uint)(int)((((nint)_Last - (nint)_First) >> 1) * 2);
        return (ushort*)memmove((void*)((nint)_Dest - (int)count), _First, count);
    }

    public static void PointerUninitFill(byte** _First, uint _Count, byte** _Val, std.PointerAllocator* alloc, std._Scalar_ptr_iterator_tag tag)
    {
        // Stores *_Val as a 4-byte value into each of the _Count slots, so with _Count 0 nothing
        // is written. The allocator and tag arguments are not read.
        byte** p = _First;
        if (0u < _Count) {
            checked {
                uint n = _Count;
                do {
                    *(int*)p = *(int*)_Val;
                    p = (byte**)((nint)p + 4);
                    n -= 1u;
                } while (n > 0u);
            }
        }
    }

    public static void WordUninitFill(ushort* _First, uint _Count, ushort* _Val, std.WordAllocator* alloc, std._Scalar_ptr_iterator_tag tag)
    {
        // Stores *_Val into _Count consecutive words starting at _First.
        ushort* p = _First;
        if (0u < _Count) {
            checked {
                uint n = _Count;
                do {
                    *p = *_Val;
                    p += 1;
                    n -= 1u;
                } while (n > 0u);
            }
        }
    }

    public static byte** PointerUninitCopy(byte** _First, byte** _Last, byte** _Dest, std.PointerAllocator* alloc, std._Scalar_ptr_iterator_tag tag)
    {
        // Performs the same memmove copy as CopyPointers and returns the end of the written range.
        uint count = (uint)(int)((((nint)_Last - (nint)_First) >> 2) * 4);
        return (byte**)((nint)memmove(_Dest, _First, count) + (int)count);
    }

    public static ushort* WordUninitCopy(ushort* _First, ushort* _Last, ushort* _Dest, std.WordAllocator* alloc, std._Scalar_ptr_iterator_tag tag)
    {
        uint count = (uint)(int)((((nint)_Last - (nint)_First) >> 1) * 2);
        return (ushort*)((nint)memmove(_Dest, _First, count) + (int)count);
    }

    public static int SwapRedBlue(byte* buf, uint widthPix, uint height)
    {
        // Swaps the first and third byte of each 3-byte pixel in place, row by row, over height
        // rows of widthPix pixels. Returns 0 only for a null buffer and 1 otherwise, including
        // when height or widthPix is 0.
        if (buf == null) {
            return 0;
        }
        if (0u < height) {
            uint pixelsLeft;
            uint rows;
            byte* row = buf;
            rows = height;
            do {
                if (0u < widthPix) {
                    byte* p = row;
                    pixelsLeft = widthPix;
                    do {
                        checked {
                            byte first = *p;
                            *p = p[2];
                            p[2] = first;
                            p += 3;
                            pixelsLeft -= 1u;
                        }
                    } while (pixelsLeft > 0u);
                }
                // (widthPix << 1) + widthPix equals widthPix * 3, so rows are taken as packed with
                // no padding between them; widthPix 4 moves each row 12 bytes further.
                row += (int)(widthPix << 1) + (int)widthPix;
                rows -= 1u;
            } while (rows > 0u);
        }
        return 1;
    }
}
