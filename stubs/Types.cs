// Stand-in for the host's types (MFC, ATL, Win32, the C runtime): sizes and the fields the
// program and the host stand-in use. Every CWnd keeps its window handle at +28.
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential, Size = 84)] [NativeCppClass] internal struct CWnd { }
[StructLayout(LayoutKind.Sequential, Size = 112)] [NativeCppClass] internal struct CDialog { }
[StructLayout(LayoutKind.Sequential, Size = 132)] [NativeCppClass] internal struct CPropertyPage { }
[StructLayout(LayoutKind.Sequential, Size = 84)] [NativeCppClass] internal struct CFrameWnd { }
[StructLayout(LayoutKind.Sequential, Size = 84)] [NativeCppClass] internal struct CProgressCtrl { }
[StructLayout(LayoutKind.Sequential, Size = 80)] [NativeCppClass] internal struct CDocument { }
[StructLayout(LayoutKind.Sequential, Size = 164)] [NativeCppClass] internal struct CWinApp { }
/// <summary>+4 the handle.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct CGdiObject { }
/// <summary>+4 the handle of a surface of the host's (see Gdi.cs).</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct CDC { }
[StructLayout(LayoutKind.Sequential, Size = 4)] [NativeCppClass] internal struct CArchive { }
/// <summary>+0 the save flag, +4 the dialog.</summary>
[StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct CDataExchange { }
[StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct CPoint { }
[StructLayout(LayoutKind.Sequential, Size = 4)] [NativeCppClass] internal struct HWND__ { }
[StructLayout(LayoutKind.Sequential, Size = 4)] [NativeCppClass] internal struct HICON__ { }
[StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _SYSTEMTIME { }
[StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _LARGE_INTEGER { }
/// <summary>MSVC's tm: sec, min, hour, mday, mon, year, wday, yday, isdst.</summary>
[StructLayout(LayoutKind.Sequential, Size = 36)] internal struct tm { }

namespace ATL
{
    /// <summary>CString: a pointer to NUL-terminated chars; null reads as "".</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] [NativeCppClass] internal struct CStringT { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] [NativeCppClass] internal struct CSimpleStringT { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] [NativeCppClass] internal struct CComBSTR { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] [NativeCppClass] internal struct CTime { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] [NativeCppClass] internal struct COleDateTime { }
    [StructLayout(LayoutKind.Sequential, Size = 16)] [NativeCppClass] internal struct COleDateTimeSpan { }
}
