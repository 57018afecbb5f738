using System;

internal partial class Module {
    /// <summary>
    /// Moves the three dialog text fields between controls 0x481-0x483 and the string members at
    /// offsets 0x88, 0x8C and 0x90, in the direction the exchange object sets.
    /// </summary>
    public static unsafe void TeachingDbDoDataExchange(CTeachingDB* self, CDataExchange* pDX) {
        DDX_Text(pDX, 0x481, (ATL.CStringT*) ((nint) self + 0x88));
        DDX_Text(pDX, 0x482, (ATL.CStringT*) ((nint) self + 0x8C));
        DDX_Text(pDX, 0x483, (ATL.CStringT*) ((nint) self + 0x90));
    }

    public static unsafe int TeachingDbInitDialog(CTeachingDB* self) {
        int num;
        int num2;
        int num3;
        // The view pointer stored at offset 0x84 must be set before the dialog opens; it is
        // dereferenced with no null check.
        CPetCTViewerView* viewPtr = (CPetCTViewerView*) *(int*) ((nint) self + 0x84);

        CPetCTViewerView* pointer4 = (CPetCTViewerView*) ((nint) viewPtr + 0x592E);
        if (pointer4 == null) {
            num = 0;
        }
        else {
            num = (int) strlen((sbyte*) pointer4);
        }
        CStringSetString((ATL.CSimpleStringT*) ((nint) self + 0x88), (sbyte*) pointer4, num);
        CPetCTViewerView* pointer5 = (CPetCTViewerView*) ((nint) viewPtr + 0x5948);
        if (pointer5 == null) {
            num2 = 0;
        }
        else {
            num2 = (int) strlen((sbyte*) pointer5);
        }
        CStringSetString((ATL.CSimpleStringT*) ((nint) self + 0x8C), (sbyte*) pointer5, num2);
        CPetCTViewerView* pointer6 = (CPetCTViewerView*) ((nint) viewPtr + 0x595A);
        if (pointer6 == null) {
            num3 = 0;
        }
        else {
            num3 = (int) strlen((sbyte*) pointer6);
        }
        CStringSetString((ATL.CSimpleStringT*) ((nint) self + 0x90), (sbyte*) pointer6, num3);
        *((int*) ((nint) self + 0x94)) = 1;
        DialogOnInitDialog((CDialog*) self);
        return 1;
    }
}
