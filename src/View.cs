using System;

internal unsafe partial class Module
{
    public static void cfa(CPetCTViewerView* i, int doc, int cx, int cy) { }
    public static void cax(CPetCTViewerView* i, int pane, int image, int slice, int frame) { }
    public static void bin(CPetCTViewerView* i) { }
    public static void bio(CPetCTViewerView* i) { }
    public static void cio(CPetCTViewerView* i) { }
    public static void cfw(CPetCTViewerView* i) { }
    public static void ViewOnDraw(CPetCTViewerView* self, CDC* pDC) { }
    public static void cgj(CPetCTViewerView* i, int n) { }
    public static void cay(CPetCTViewerView* i, int v) { }
    public static void cep(CPetCTViewerView* i, int on, int v) { }
    public static double chg(CPetCTViewerView* i, int slice) { return 0; }
    public static int cbf(CPetCTViewerView* i, int image, int frame) { return 0; }
    public static void cbu(CPetCTViewerView* i) { }
    public static void cbw(CPetCTViewerView* i) { }
    public static void ViewOnKeyDown(CPetCTViewerView* self, uint nChar, uint nRepCnt, uint nFlags) { }
    public static void cbs(CPetCTViewerView* i) { }
    public static void ViewOnTimer(CPetCTViewerView* self, uint nIDEvent) { }
    public static void cah(CPetCTViewerView* i, CPoint* point, int pane, int down, int frame) { }
    public static void cak(CPetCTViewerView* i, CPoint* point, int pane, int down, int frame) { }
    public static double byp(_LARGE_INTEGER* timer, int elapsed) { return 0; }
}
