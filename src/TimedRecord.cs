/// <summary>
/// A TaskEventArgs3 rebuilt from another instance's four constructor values, adding a Duration
/// number.
/// </summary>
public class TimedRecord : TaskEventArgs3
{
	public long Duration;

	public TimedRecord(TaskEventArgs3 source, long duration)
		: base(((ICancellable)source).a8(), source.e(), ((DeviceErrorFlags)source).k(), ((DeviceErrorFlags)source).j())
	{
		Duration = duration;
	}
}
