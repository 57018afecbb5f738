/*
 * Copies three strings held inside a view object into the dialog's three string fields, then binds
 * those fields to controls 0x481–0x483. The init routine fills the fields before base
 * initialisation runs.
 */
using System;

internal partial class Module {
    public static unsafe void TeachingDbDoDataExchange(CTeachingDB* self, CDataExchange* pDX) {
        // Offsets 0x88, 0x8C and 0x90 are the same fields the init routine writes, so each control
        // shows the string copied there.
        DDX_Text(pDX, 0x481, (ATL.CStringT*) ((nint) self + 0x88));
        DDX_Text(pDX, 0x482, (ATL.CStringT*) ((nint) self + 0x8C));
        DDX_Text(pDX, 0x483, (ATL.CStringT*) ((nint) self + 0x90));
    }

    public static unsafe int TeachingDbInitDialog(CTeachingDB* self) {
        int nameLength;
        int idLength;
        int dateLength;
        // The view pointer is read as a 32-bit value stored in the dialog at 0x84.
        CPetCTViewerView* viewPtr = (CPetCTViewerView*) *(int*) ((nint) self + 0x84);

        sbyte* patientName = (sbyte*) ((nint) viewPtr + 0x592E);
        // A null pointer gives length 0, so the field is set from zero characters.
        if (patientName == null) {
            nameLength = 0;
        }
        else {
            nameLength = (int) strlen(patientName);
        }
        CStringSetString((ATL.CSimpleStringT*) ((nint) self + 0x88), patientName, nameLength);
        sbyte* patientId = (sbyte*) ((nint) viewPtr + 0x5948);
        if (patientId == null) {
            idLength = 0;
        }
        else {
            idLength = (int) strlen(patientId);
        }
        CStringSetString((ATL.CSimpleStringT*) ((nint) self + 0x8C), patientId, idLength);
        sbyte* studyDate = (sbyte*) ((nint) viewPtr + 0x595A);
        if (studyDate == null) {
            dateLength = 0;
        }
        else {
            dateLength = (int) strlen(studyDate);
        }
        CStringSetString((ATL.CSimpleStringT*) ((nint) self + 0x90), studyDate, dateLength);
        *((int*) ((nint) self + 0x94)) = 1;
        DialogOnInitDialog((CDialog*) self);
        // Returning 1 lets Windows give the default control the focus.
        return 1;
    }
}
