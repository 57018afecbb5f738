// Stand-in for Win32 GDI: device contexts over plain 32-bit RGB surfaces held by the host, bitmaps,
// pixels, lines and text. Text has no fonts here: each character is drawn as a filled 5x7 cell, and
// the text itself goes to the log. The main window's surface is written out as screen.bmp.
using System;
using System.Collections.Generic;
using System.IO;

internal unsafe partial class Module
{
    internal class Surface
    {
        public int width, height;
        public int[] pixels;
    }

    /// <summary>Surfaces by handle (index + 1).</summary>
    internal static List<Surface> surfaces = new List<Surface>();

    static int NewSurface(int cx, int cy)
    {
        surfaces.Add(new Surface { width = cx, height = cy, pixels = new int[Math.Max(cx, 0) * Math.Max(cy, 0)] });
        return surfaces.Count;
    }

    static Surface SurfaceOf(CDC* dc)
    {
        return surfaces[*(int*)((byte*)dc + 4) - 1];
    }

    /// <summary>A memory DC with a cx by cy bitmap selected, black.</summary>
    public static CDC* DcCreate(int cx, int cy)
    {
        CDC* dc = (CDC*)@new((uint)sizeof(CDC));
        *(int*)((byte*)dc + 4) = NewSurface(cx, cy);
        return dc;
    }

    public static void DcDelete(CDC* dc)
    {
        if (dc != null) {
            surfaces[*(int*)((byte*)dc + 4) - 1] = new Surface { pixels = new int[0] };
            delete(dc);
        }
    }

    /// <summary>A blank placeholder bitmap for each resource id asked for.</summary>
    public static int LoadBitmapA(int hInstance, int id)
    {
        Log($"LoadBitmap {id}");
        return NewSurface(16, 16);
    }

    /// <summary>Sets a pixel (0x00RRGGBB); outside the surface nothing happens.</summary>
    public static void SetPixel(CDC* dc, int x, int y, int rgb)
    {
        Surface s = SurfaceOf(dc);
        if (x >= 0 && y >= 0 && x < s.width && y < s.height) {
            s.pixels[y * s.width + x] = rgb;
        }
    }

    /// <summary>The pixel at x, y; -1 (CLR_INVALID) outside the surface.</summary>
    public static int GetPixel(CDC* dc, int x, int y)
    {
        Surface s = SurfaceOf(dc);
        if (x >= 0 && y >= 0 && x < s.width && y < s.height) {
            return s.pixels[y * s.width + x];
        }
        return -1;
    }

    public static void DcLine(CDC* dc, int x0, int y0, int x1, int y1, int rgb)
    {
        int steps = Math.Max(Math.Abs(x1 - x0), Math.Abs(y1 - y0));
        for (int n = 0; n <= steps; n++) {
            SetPixel(dc, x0 + (steps == 0 ? 0 : (x1 - x0) * n / steps), y0 + (steps == 0 ? 0 : (y1 - y0) * n / steps), rgb);
        }
    }

    public static int TextOutA(CDC* dc, int x, int y, sbyte* text, int len, int rgb)
    {
        string s = new string(text, 0, len);
        Log($"text \"{s}\" at {x},{y}");
        for (int n = 0; n < len; n++) {
            for (int py = 0; py < 7; py++) {
                for (int px = 0; px < 5; px++) {
                    if (text[n] != ' ') {
                        SetPixel(dc, x + n * 6 + px, y + py, rgb);
                    }
                }
            }
        }
        return 1;
    }

    /// <summary>Writes a surface as a 24-bit BMP file.</summary>
    static void WriteBmp(Surface s, string path)
    {
        int row = (s.width * 3 + 3) & ~3;
        byte[] file = new byte[54 + row * s.height];
        fixed (byte* f = file) {
            f[0] = (byte)'B';
            f[1] = (byte)'M';
            *(int*)(f + 2) = file.Length;
            *(int*)(f + 10) = 54;
            *(int*)(f + 14) = 40;
            *(int*)(f + 18) = s.width;
            *(int*)(f + 22) = s.height;
            *(short*)(f + 26) = 1;
            *(short*)(f + 28) = 24;
            for (int y = 0; y < s.height; y++) {
                for (int x = 0; x < s.width; x++) {
                    int c = s.pixels[(s.height - 1 - y) * s.width + x];
                    byte* p = f + 54 + y * row + x * 3;
                    p[0] = (byte)c;
                    p[1] = (byte)(c >> 8);
                    p[2] = (byte)(c >> 16);
                }
            }
        }
        File.WriteAllBytes(path, file);
    }
}
