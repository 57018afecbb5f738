using System;

internal unsafe partial class Module
{
    public static void bjn(CMeasure* i) { }
    public static void bjv(CMeasure* i, int max, int mean, int min) { }
    public static void bjh(CMeasure* i, int n) { }
    public static void bkg(CMyBookmark* i) { }
    public static void bkk(CMyBookmark* i, int n) { }
    public static void bkl(CMyBookmark* i) { }
    public static void bkm(CWnd* view, int dir, int wrap) { }
    public static void blw(CChinaMarker* i) { }
    public static void blz(CChinaMarker* i, int n) { }
    public static void bmj(CFloatText* i) { }
    public static void bmh(CFloatText* i, int n) { }
    public static void VolumeDoDataExchange(CVolume* i, CDataExchange* pDX) { }
    public static void bnj(CVolume* i) { }
    public static void boe(CVolume* i) { }
    public static void bvg(CMultipleDB* i) { }
    public static void bvc(CMultipleDB* i) { }
    public static void bvd(CMultipleDB* i) { }
}
