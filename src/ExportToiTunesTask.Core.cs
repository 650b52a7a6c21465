using System.Collections;
using System.Windows.Forms;
using ZALRELIN.Device;

// Device media to iTunes as a batch: each item (an IBatchExportItem) adds itself to the library.
public partial class ExportToiTunesTask
{
    private readonly IWin32Window ownerWindow;
    private readonly Device3 sourceDevice;
    private readonly ICollection items;
    private BatchExportTask batchExportTask;
    // Items that ended as Repeat0 (added) and as Repeat1 or Repeat2 (not added).
    private int totalStepCount;
    private int currentStepIndex;
}
