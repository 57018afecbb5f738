// Stand-in for the C runtime (memory, strings, time, the command line), ATL's CString and OLE's BSTR.
// Memory comes from the process heap and is zeroed when allocated.
using System;
using System.Runtime.InteropServices;

internal unsafe partial class Module
{
    /// <summary>The command line, as the C runtime keeps it.</summary>
    public static int __argc;
    public static sbyte** __argv;

    static tm* localTime;

    /// <summary>operator new: zeroed memory.</summary>
    public static void* @new(uint size)
    {
        byte* p = (byte*)Marshal.AllocHGlobal((int)(size == 0u ? 1u : size));
        for (uint n = 0; n < size; n++) {
            p[n] = 0;
        }
        return p;
    }

    public static void delete(void* p)
    {
        if (p != null) {
            Marshal.FreeHGlobal((IntPtr)p);
        }
    }

    public static void delete(uint p)
    {
        delete((void*)p);
    }

    public static void free(uint p)
    {
        delete((void*)p);
    }

    public static void* memmove(void* dest, void* src, uint count)
    {
        Buffer.MemoryCopy(src, dest, count, count);
        return dest;
    }

    public static uint strlen(sbyte* s)
    {
        uint n = 0;
        while (s[n] != 0) {
            n++;
        }
        return n;
    }

    public static int _mbscmp(byte* a, byte* b)
    {
        byte zero = 0;
        a = a == null ? &zero : a;
        b = b == null ? &zero : b;
        while (*a != 0 && *a == *b) {
            a++;
            b++;
        }
        return *a - *b;
    }

    /// <summary>Converts a time_t to local time in MSVC's tm; null for a time before 1970 or after 3000.</summary>
    public static tm* _localtime64(long* time)
    {
        if (*time < 0L || *time > 32535215999L) {
            return null;
        }
        DateTime t = DateTimeOffset.FromUnixTimeSeconds(*time).LocalDateTime;
        if (localTime == null) {
            localTime = (tm*)@new((uint)sizeof(tm));
        }
        int* f = (int*)localTime;
        f[0] = t.Second;
        f[1] = t.Minute;
        f[2] = t.Hour;
        f[3] = t.Day;
        f[4] = t.Month - 1;
        f[5] = t.Year - 1900;
        f[6] = (int)t.DayOfWeek;
        f[7] = t.DayOfYear - 1;
        f[8] = TimeZoneInfo.Local.IsDaylightSavingTime(t) ? 1 : 0;
        return localTime;
    }

    public static void SysFreeString(IntPtr bstr)
    {
        if (bstr != IntPtr.Zero) {
            Marshal.FreeBSTR(bstr);
        }
    }

    /// <summary>CString::SetString: the first len chars of s.</summary>
    public static void CStringSetString(ATL.CSimpleStringT* str, sbyte* s, int len)
    {
        byte* copy = (byte*)@new((uint)len + 1u);
        memmove(copy, s, (uint)len);
        CStringEmpty(str);
        *(byte**)str = copy;
    }

    public static void CStringCopyConstruct(ATL.CSimpleStringT* str, ATL.CSimpleStringT* src)
    {
        *(int*)str = 0;
        sbyte* s = *(sbyte**)src;
        CStringSetString(str, s, s == null ? 0 : (int)strlen(s));
    }

    public static void CStringEmpty(ATL.CSimpleStringT* str)
    {
        delete(*(void**)str);
        *(int*)str = 0;
    }

    /// <summary>The chars of a C string or a CString field; null reads as "".</summary>
    public static string Str(void* s)
    {
        return s == null ? "" : new string((sbyte*)s);
    }

    /// <summary>A new C string with the chars of s.</summary>
    public static sbyte* CStr(string s)
    {
        sbyte* p = (sbyte*)@new((uint)s.Length + 1u);
        for (int n = 0; n < s.Length; n++) {
            p[n] = (sbyte)s[n];
        }
        return p;
    }

    /// <summary>QueryPerformanceCounter, through Stopwatch.</summary>
    public static int QueryPerformanceCounter(_LARGE_INTEGER* count)
    {
        *(long*)count = System.Diagnostics.Stopwatch.GetTimestamp();
        return 1;
    }

    public static int QueryPerformanceFrequency(_LARGE_INTEGER* frequency)
    {
        *(long*)frequency = System.Diagnostics.Stopwatch.Frequency;
        return 1;
    }
}
