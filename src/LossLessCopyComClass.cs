/*
 * Imported COM class: new creates the registered object, and ClassIdText repeats its Guid.
 */
using System;
using System.Runtime.InteropServices;

[ComImport, ClassInterface(ClassInterfaceType.None), Guid("F90791D3-7FEC-48BA-BE54-E8187C74CEFB"), ProgId("Syromex.LossLessCopy")]
public class LossLessCopyComClass {
    public const string ClassIdText = "F90791D3-7FEC-48BA-BE54-E8187C74CEFB";
}
