// Writes small DICOM files (explicit VR little endian, 16-bit pixels) into the current folder.
using System;
using System.IO;
using System.Text;

internal static class Dicom
{
    /// <summary>
    /// Pixels are written z-major, then y, then x. Each pixel value is cut to 16 bits.
    /// </summary>
    public static string Write(string name, string modality, int nx, int ny, int nz, Func<int, int, int, int> pixel,
        int frames = 1, string patient = "DOE^JOHN", string id = "ID1", string date = "20260101", string folder = null, string thickness = "2")
    {
        var o = new MemoryStream();
        var w = new BinaryWriter(o);
        // 128-byte preamble and the "DICM" magic, as DICOM Part 10 files start.
        w.Write(new byte[128]);
        w.Write(Encoding.ASCII.GetBytes("DICM"));
        void Text(int group, int element, string vr, string value)
        {
            // DICOM values have even length, so odd ones get a trailing space: "1" is written as
            // "1 ", and an empty value stays empty.
            if (value.Length % 2 == 1) {
                value += " ";
            }
            w.Write((ushort)group);
            w.Write((ushort)element);
            w.Write(Encoding.ASCII.GetBytes(vr));
            // Short explicit-VR form: a 2-byte length right after the VR.
            w.Write((ushort)value.Length);
            w.Write(Encoding.ASCII.GetBytes(value));
        }
        void Short(int group, int element, int value)
        {
            w.Write((ushort)group);
            w.Write((ushort)element);
            w.Write(Encoding.ASCII.GetBytes("US"));
            w.Write((ushort)2);
            w.Write((ushort)value);
        }
        Text(2, 0x10, "UI", "1.2.840.10008.1.2.1");
        Text(8, 0x20, "DA", date);
        Text(8, 0x60, "CS", modality);
        Text(0x10, 0x10, "PN", patient);
        Text(0x10, 0x20, "LO", id);
        Text(0x18, 0x50, "DS", thickness);
        // (0028,0008) number of frames carries nz; rows and columns follow as ny and nx.
        Text(0x28, 8, "IS", nz.ToString());
        Short(0x28, 0x10, ny);
        Short(0x28, 0x11, nx);
        Text(0x28, 0x30, "DS", "1.5\\1.5");
        Short(0x28, 0x100, 16);
        // Intercept 0 and slope 1 make the stored values the real values.
        Text(0x28, 0x1052, "DS", "0");
        Text(0x28, 0x1053, "DS", "1");
        // (0054,0101) number of time slices carries frames.
        Short(0x54, 0x101, frames);
        w.Write((ushort)0x7FE0);
        w.Write((ushort)0x10);
        w.Write(Encoding.ASCII.GetBytes("OW"));
        // OW uses the long form: 2 reserved zero bytes, then a 4-byte length.
        w.Write((ushort)0);
        // 2 bytes per pixel; for example, 2x2x2 gives 16 bytes.
        w.Write(nx * ny * nz * 2);
        for (int z = 0; z < nz; z++) {
            for (int y = 0; y < ny; y++) {
                for (int x = 0; x < nx; x++) {
                    w.Write((short)pixel(x, y, z));
                }
            }
        }
        // A null folder means the current directory.
        string path = Path.Combine(folder ?? Environment.CurrentDirectory, name);
        File.WriteAllBytes(path, o.ToArray());
        return path;
    }
}
