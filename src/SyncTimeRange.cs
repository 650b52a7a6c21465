/*
 * Holds a start/end time pair that can be set directly or read from a Device3.
 * InitializeFromDevice first calls f with no completion handler and then b(20000) on the returned
 * task. Only after that does it read am() into startTime and al() into endTime.
 */
using ZALRELIN.Device;

public partial class SyncTimeRange
{
    long startTime;
    long endTime;
    Device3 device;
    public SyncTimeRange()
    {
    }
    public long GetStartTime()
    {
        return startTime;
    }

    public void SetStartTime(long value)
    {
        startTime = value;
    }

    public long GetEndTime()
    {
        return endTime;
    }

    public void SetEndTime(long value)
    {
        endTime = value;
    }

    public void InitializeFromDevice(Device3 transferController)
    {
        device = transferController;
        DeviceCapabilities deviceMobile = (DeviceCapabilities)transferController.i();

        BackgroundTask2 task = deviceMobile.f((TaskCompletedHandler)null, null);
        task.b(20000);
        // A null al() or am() leaves its field unchanged, which is 0 on a fresh instance.
        if (transferController.i().al() != null)
            endTime = transferController.i().al().b();
        if (transferController.i().am() != null)
        {
            startTime = transferController.i().am().b();
        }
    }
}
