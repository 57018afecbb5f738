using System;

internal unsafe partial class Module
{
    static readonly float[] presets = { 0f, 1f, 0f, 0.75f, 0f, 0.5f, 0f, 0.25f, 0f, 0.1f, 0.1f, 1f, 0.25f, 1f, 0.5f, 1f, 0.25f, 0.75f };

    static readonly int[] markerColours = { 0x00FF00, 0x0000FF, 0xFFFF00, 0xFF0000 };

    /// <summary>Image set set of the view's document.</summary>
    public static byte* ViewGetImage(CPetCTViewerView* self, int set)
    {
        return *(byte**)((byte*)self + 80) + 112 + set * 280;
    }

    /// <summary>The scaled value of pixel x, y, z.</summary>
    public static float ViewGetPixelValue(byte* img, int x, int y, int z)
    {
        short raw = (*(short**)(img + 4))[(z * *(int*)(img + 16) + y) * *(int*)(img + 12) + x];
        return (raw * *(float*)(img + 100) + *(float*)(img + 104)) * *(float*)(img + 112);
    }

    /// <summary>
    /// A pane's place in the two by two grid, -1 when not shown: four panels show all, one panel
    /// pane 0 and pane 2 (layout 4) or pane 1 (fusion).
    /// </summary>
    public static int ViewGetPanePosition(CPetCTViewerView* self, int pane)
    {
        if (*(int*)((byte*)self + 15696) == 4 || pane == 0)
        {
            return pane;
        }
        return pane == (*(int*)((byte*)self + 15704) == 4 ? 2 : 1) ? 1 : -1;
    }

    /// <summary>Square panes in a two by two grid, a DC for each of panes 0-3.</summary>
    public static void ViewLayoutPanes(CPetCTViewerView* self, int doc, int cx, int cy)
    {
        int size = Math.Min(cx, cy) / 2;
        *(int*)((byte*)self + 156) = cx;
        *(int*)((byte*)self + 184) = size * 2;
        *(int*)((byte*)self + 23064) = size;
        *(int*)((byte*)self + 23068) = size;
        for (int pane = 0; pane < 4; pane++)
        {
            CDC** slot = (CDC**)((byte*)self + 15676 + pane * 4);
            if (*slot == null && pane < 3)
            {
                // The band filter starts off.
                *(float*)((byte*)self + 23084 + pane * 8) = float.NegativeInfinity;
            }
            DcDelete(*slot);
            *slot = DcCreate(size, size);
        }
    }

    /// <summary>
    /// Renders a pane's levels: a slice, or pane 2's projection, always of the projection set at the
    /// view's frame; black for no image, or a slice or frame that the image does not hold.
    /// </summary>
    public static void ViewRenderPane(CPetCTViewerView* self, int pane, int image, int slice, int frame)
    {
        if (pane == 2)
        {
            image = *(int*)((byte*)self + 15716);
            frame = *(int*)((byte*)self + 22460);
        }
        CDC* dc = *(CDC**)((byte*)self + 15676 + pane * 4);
        if (dc == null)
        {
            return;
        }
        byte* img = ViewGetImage(self, image);
        int w = *(int*)((byte*)self + 23064);
        int nx = *(int*)(img + 12);
        int ny = *(int*)(img + 16);
        int n = DicomImageGetSliceCount((CDicomImage*)img);
        int z = frame * n + (pane == 2 ? n - 1 : slice);
        int view = pane % 3;
        float min = ImageGetMin((CImage*)img);
        float max = ImageGetMax((CImage*)img);
        float bandMin = *(float*)((byte*)self + 23080 + view * 8);
        float bandMax = *(float*)((byte*)self + 23084 + view * 8);
        int size = Math.Max(nx, ny);
        double cos = Math.Cos(*(int*)((byte*)self + 17008) * Math.PI / 16.0);
        double sin = Math.Sin(*(int*)((byte*)self + 17008) * Math.PI / 16.0);
        bool shown = *(int*)(img + 4) != 0 && z >= 0 && z < *(int*)(img + 20);
        for (int py = 0; py < w; py++)
        {
            for (int px = 0; px < w; px++)
            {
                int level = 0;
                if (shown && pane != 2)
                {
                    level = ViewMapValueToByte(self, view, ViewGetPixelValue(img, px * nx / w, ViewGetShiftedRow(self, py * ny / w, ny), z), min, max, 0, bandMin, bandMax);
                }
                else if (shown)
                {
                    // The brightest value on the ray, and its depth.
                    double s = px * size / w - size / 2;
                    int best = -1;
                    float val = 0f;
                    for (int t = 0; t < size; t++)
                    {
                        int x = (int)(nx / 2 + s * cos - (t - size / 2) * sin);
                        int y = (int)(ny / 2 + s * sin + (t - size / 2) * cos);
                        if (x >= 0 && y >= 0 && x < nx && y < ny && (best < 0 || ViewGetPixelValue(img, x, y, frame * n + py * n / w) > val))
                        {
                            val = ViewGetPixelValue(img, x, y, frame * n + py * n / w);
                            best = t;
                        }
                    }
                    if (best >= 0)
                    {
                        level = *(int*)((byte*)self + 17036) == 2 ? ViewMapValueWithDepth(self, 2, val, best, min, max, 0) : ViewMapValueToByte(self, 2, val, min, max, 0, bandMin, bandMax);
                    }
                }
                if (shown && *(int*)((byte*)self + 15728) != 0)
                {
                    level = 255 - level;
                }
                SetPixel(dc, px, py, level);
            }
        }
    }

    /// <summary>
    /// The shown panes, pane 2 only with projection; pane 1 at the second image's slice. The view
    /// first takes the current image's frame count (at least 1, the frame below it, and the frame's
    /// controls), the slice below its slice count, patient name, id and study date.
    /// </summary>
    static void ViewRenderPanes(CPetCTViewerView* self, int projection)
    {
        byte* img = ViewGetImage(self, *(int*)((byte*)self + 15708));
        *(int*)((byte*)self + 22740) = Math.Max(*(int*)(img + 272), 1);
        *(int*)((byte*)self + 22460) = Math.Min(*(int*)((byte*)self + 22460), *(int*)((byte*)self + 22740) - 1);
        *(int*)((byte*)self + 22464) = Math.Max(Math.Min(*(int*)((byte*)self + 22464), DicomImageGetSliceCount((CDicomImage*)img) - 1), 0);
        ViewUpdateFrameControls(self);
        DicomText((byte*)self + 0x592E, Str(img + 132), 26);
        DicomText((byte*)self + 0x5948, Str(img + 196), 18);
        DicomText((byte*)self + 0x595A, Str(img + 228), 16);
        int second = ViewRoundSlicePosition(self);
        for (int pane = 0; pane < 4; pane++)
        {
            if (ViewGetPanePosition(self, pane) >= 0 && (pane != 2 || projection != 0))
            {
                ViewRenderPane(self, pane, ViewGetImageForView(self, pane), pane == 1 ? second : *(int*)((byte*)self + 22464), pane == 1 ? 0 : *(int*)((byte*)self + 22460));
            }
        }
    }

    public static void ViewRender(CPetCTViewerView* self)
    {
        ViewRenderPanes(self, 1);
        InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
    }

    public static void ViewRenderSlices(CPetCTViewerView* self)
    {
        ViewRenderPanes(self, 0);
    }

    public static void ViewRenderProjection(CPetCTViewerView* self)
    {
        *(int*)((byte*)self + 15716) = *(int*)((byte*)self + 23008);
        ViewRenderPane(self, 2, *(int*)((byte*)self + 15716), *(int*)((byte*)self + 22464), *(int*)((byte*)self + 22460));
    }

    /// <summary>The second image becomes the study's CT; the grid is the same for every layout.</summary>
    public static void ViewPrepareFusion(CPetCTViewerView* self)
    {
        *(int*)((byte*)self + 15712) = *(int*)((byte*)self + 15708) < 3 ? 2 : 5;
    }

    /// <summary>
    /// The paint: the shown panes, rendered first while a redraw is pending, through the palette;
    /// then with cursor info the current image's value at the point last pressed, and while the
    /// overlay is on the current image's measurements, markers and texts of this slice over pane 0.
    /// </summary>
    public static void ViewOnDraw(CPetCTViewerView* self, CDC* pDC)
    {
        if (*(int*)((byte*)self + 208) != 0)
        {
            ViewRenderPanes(self, 1);
        }
        *(int*)((byte*)self + 208) = 0;
        int w = *(int*)((byte*)self + 23064);
        int ox = ViewGetHorizontalMargin(self);
        for (int pane = 0; pane < 4; pane++)
        {
            CDC* dc = *(CDC**)((byte*)self + 15676 + pane * 4);
            int pos = ViewGetPanePosition(self, pane);
            for (int p = 0; dc != null && pos >= 0 && p < w * w; p++)
            {
                byte* c = (byte*)self + 17084 + (*(int*)((byte*)self + 22568) * 256 + (GetPixel(dc, p % w, p / w) & 255)) * 3;
                SetPixel(pDC, ox + pos % 2 * w + p % w, pos / 2 * w + p / w, c[0] << 16 | c[1] << 8 | c[2]);
            }
        }
        byte* img = ViewGetImage(self, *(int*)((byte*)self + 15708));
        int nx = *(int*)(img + 12);
        int ny = *(int*)(img + 16);
        int slice = *(int*)((byte*)self + 22464);
        int frame = *(int*)((byte*)self + 22460);
        int x = *(int*)((byte*)self + 23072);
        int y = *(int*)((byte*)self + 23076);
        if (*(int*)((byte*)self + 22524) != 0 && x >= 0 && y >= 0 && x < nx && y < ny)
        {
            sbyte* text = CStr(ViewGetPixelValue(img, x, y, ViewGetFrameSlice(self, *(int*)((byte*)self + 15708), frame)).ToString(System.Globalization.CultureInfo.InvariantCulture));
            TextOutA(pDC, ox + x * w / nx, y * w / ny, text, (int)strlen(text), 0x00FFFF);
            delete(text);
        }
        if (*(int*)((byte*)self + 17068) == 0)
        {
            return;
        }
        for (int* m = *(int**)(img + 60); m != *(int**)(img + 64); m += 10)
        {
            if (m[4] == slice && m[5] == frame)
            {
                DcLine(pDC, ox + m[0] * w / nx, m[1] * w / ny, ox + m[2] * w / nx, m[3] * w / ny, 0xFFFF00);
                // max, then mean while showMean and min while showMin
                for (int k = 0; k < 3; k++)
                {
                    if (k == 0 || (k == 1 ? showMean : showMin) != 0)
                    {
                        sbyte* text = CStr(((int)((float*)m)[6 + k]).ToString());
                        TextOutA(pDC, ox + m[2] * w / nx + 4, m[3] * w / ny + k * 9, text, (int)strlen(text), 0xFFFF00);
                        delete(text);
                    }
                }
            }
        }
        for (int* m = *(int**)(img + 76); m != *(int**)(img + 80); m += 4)
        {
            if (m[2] == slice)
            {
                DcLine(pDC, ox + m[0] * w / nx - 3, m[1] * w / ny, ox + m[0] * w / nx + 3, m[1] * w / ny, markerColours[m[3] & 3]);
                DcLine(pDC, ox + m[0] * w / nx, m[1] * w / ny - 3, ox + m[0] * w / nx, m[1] * w / ny + 3, markerColours[m[3] & 3]);
            }
        }
        for (int* m = *(int**)(img + 120); m != *(int**)(img + 124); m += 36)
        {
            if (m[2] == slice && m[3] == frame)
            {
                TextOutA(pDC, ox + m[0] * w / nx, m[1] * w / ny, (sbyte*)(m + 4), (int)strlen((sbyte*)(m + 4)), 0xFFFFFF);
            }
        }
    }

    /// <summary>Window preset n of nine for the selected view.</summary>
    public static void ViewApplyPreset(CPetCTViewerView* self, int n)
    {
        ViewSetWindowLevel(self, presets[n * 2], presets[n * 2 + 1], 0);
    }

    public static void ViewResetWindow(CPetCTViewerView* self, int v)
    {
        *(float*)((byte*)self + 22532 + v * 8) = 0f;
        *(float*)((byte*)self + 22536 + v * 8) = 1f;
        ViewRender(self);
    }

    /// <summary>Band filter of view v on (its window's values) or off.</summary>
    public static void ViewSetBandFilter(CPetCTViewerView* self, int on, int v)
    {
        byte* img = ViewGetImage(self, ViewGetImageForView(self, v));
        float min = ImageGetMin((CImage*)img);
        float range = ImageGetMax((CImage*)img) - min;
        *(float*)((byte*)self + 23080 + v * 8) = min + *(float*)((byte*)self + 22532 + v * 8) * range;
        *(float*)((byte*)self + 23084 + v * 8) = on != 0 ? min + *(float*)((byte*)self + 22536 + v * 8) * range : float.NegativeInfinity;
        ViewRender(self);
    }

    /// <summary>The second image's slice at the current image's slice position.</summary>
    public static double ViewGetSecondSlice(CPetCTViewerView* self, int slice)
    {
        byte* a = ViewGetImage(self, *(int*)((byte*)self + 15708));
        byte* b = ViewGetImage(self, *(int*)((byte*)self + 15712));
        return (*(float*)(a + 44) + slice * *(float*)(a + 32) - *(float*)(b + 44)) / *(float*)(b + 32);
    }

    public static int ViewGetFrameSlice(CPetCTViewerView* self, int image, int frame)
    {
        return frame * DicomImageGetSliceCount((CDicomImage*)ViewGetImage(self, image)) + *(int*)((byte*)self + 22464);
    }

    static void ViewStepSlice(CPetCTViewerView* self, int step)
    {
        // The render keeps the slice within the current image.
        *(int*)((byte*)self + 22464) += step;
        ViewRenderSlices(self);
        InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
    }

    public static void ViewSlicePrevious(CPetCTViewerView* self)
    {
        ViewStepSlice(self, -1);
    }

    public static void ViewSliceNext(CPetCTViewerView* self)
    {
        ViewStepSlice(self, 1);
    }

    public static void ViewOnKeyDown(CPetCTViewerView* self, uint nChar, uint nRepCnt, uint nFlags)
    {
        if (nChar == 17u)
        {
            *(int*)((byte*)self + 22516) = 1;
        }
        for (int n = nChar - 37u < 4u ? ViewGetRepeatStep(self, (int)nRepCnt, *(CPetCTViewerDoc**)((byte*)self + 80)) : 0; n > 0; n--)
        {
            ViewStepSlice(self, nChar < 39u ? -1 : 1);
        }
    }

    /// <summary>Selects the next shown view (0-2) for window setting.</summary>
    public static void ViewSelectNextView(CPetCTViewerView* self)
    {
        int v = *(int*)((byte*)self + 22720);
        do
        {
            v = (v + 1) % 3;
        }
        while (ViewGetPanePosition(self, v) < 0);
        *(int*)((byte*)self + 22720) = v;
    }

    public static void ViewOnTimer(CPetCTViewerView* self, uint nIDEvent)
    {
        if (*(int*)((byte*)self + 17016) != 0)
        {
            ViewOnRotateNext(self);
        }
        if (*(int*)((byte*)self + 22744) != 0)
        {
            ViewStepFrame(self, 1);
        }
    }

    /// <summary>
    /// The main button on the current image (the point through the pane's place) by mouse mode:
    /// 1 measures from down to up, 2 places a marker, 3 a float text. A press keeps its point (23072)
    /// for measuring and cursor info.
    /// </summary>
    public static void ViewOnMainButton(CPetCTViewerView* self, CPoint* point, int pane, int down, int frame)
    {
        byte* img = ViewGetImage(self, *(int*)((byte*)self + 15708));
        int nx = *(int*)(img + 12);
        int w = *(int*)((byte*)self + 23064);
        int pos = ViewGetPanePosition(self, pane);
        int x = (*(int*)point - ViewGetHorizontalMargin(self) - pos % 2 * w) * nx / w;
        int y = (*(int*)((byte*)point + 4) - pos / 2 * w) * *(int*)(img + 16) / w;
        int mode = *(int*)((byte*)self + 132);
        int slice = *(int*)((byte*)self + 22464);
        int* d = stackalloc int[36];
        d[0] = x;
        d[1] = y;
        d[2] = slice;
        d[3] = frame;
        if (*(int*)(img + 4) == 0 || mode != 1 && down == 0)
        {
            return;
        }
        if (down != 0)
        {
            *(int*)((byte*)self + 23072) = x;
            *(int*)((byte*)self + 23076) = y;
        }
        if (mode == 1 && down != 0)
        {
            return;
        }
        if (mode == 1)
        {
            d[0] = *(int*)((byte*)self + 23072);
            d[1] = *(int*)((byte*)self + 23076);
            d[2] = x;
            d[3] = y;
            d[4] = slice;
            d[5] = frame;
            int steps = Math.Max(Math.Max(Math.Abs(x - d[0]), Math.Abs(y - d[1])), 1);
            int count = 0;
            float* v = (float*)d;
            for (int n = 0; n <= steps; n++)
            {
                int px = d[0] + (x - d[0]) * n / steps;
                int py = d[1] + (y - d[1]) * n / steps;
                if (px >= 0 && py >= 0 && px < nx && py < *(int*)(img + 16))
                {
                    float value = ViewGetPixelValue(img, px, py, ViewGetFrameSlice(self, *(int*)((byte*)self + 15708), frame));
                    v[6] = count == 0 || value > v[6] ? value : v[6];
                    v[8] = count == 0 || value < v[8] ? value : v[8];
                    v[7] += value;
                    count++;
                }
            }
            v[7] /= Math.Max(count, 1);
            MeasDatVectorFill((std.MeasDatVector*)(img + 56), (CImage.measDat*)VectorAppend(img + 56, 40), 1u, (CImage.measDat*)d);
            if (*(int*)((byte*)self + 23048) != 0)
            {
                MeasureShowValues(*(CMeasure**)((byte*)self + 23048), (int)v[6], (int)v[7], (int)v[8]);
            }
        }
        else if (mode == 2)
        {
            byte* page = *(byte**)((byte*)self + 23052);
            d[3] = page != null ? *(int*)(page + 164) : 0;
            ChinaDatVectorFill((std.ChinaDatVector*)(img + 72), (CImage.chinaDat*)VectorAppend(img + 72, 16), 1u, (CImage.chinaDat*)d);
        }
        else if (mode == 3)
        {
            byte* page = *(byte**)((byte*)self + 23056);
            // The text typed on the page, taken in through its UpdateData.
            sbyte* text = page != null && WindowUpdateData((CWnd*)page, 1) != 0 ? *(sbyte**)(page + 132) : null;
            if (text != null)
            {
                memmove(d + 4, text, Math.Min(strlen(text), 127u));
            }
            RoiStoreDatVectorFill((std.RoiStoreDatVector*)(img + 116), (roiStoreDat*)VectorAppend(img + 116, 144), 1u, (roiStoreDat*)d);
        }
        InvalidateRect(*(HWND__**)((byte*)self + 28), null, 0);
    }

    /// <summary>The other button selects the pane's view for window setting.</summary>
    public static void ViewOnOtherButton(CPetCTViewerView* self, CPoint* point, int pane, int down, int frame)
    {
        *(int*)((byte*)self + 22720) = pane % 3;
    }

    /// <summary>0 starts the timer; 1 gives the milliseconds since.</summary>
    public static double TimerElapsed(_LARGE_INTEGER* timer, int elapsed)
    {
        long now = 0;
        long frequency;
        QueryPerformanceCounter(elapsed == 0 ? timer : (_LARGE_INTEGER*)&now);
        QueryPerformanceFrequency((_LARGE_INTEGER*)&frequency);
        return elapsed == 0 ? 0.0 : (now - *(long*)timer) * 1000.0 / frequency;
    }
}
