/// <summary>
/// A TaskEventArgs3 rebuilt from another instance's four constructor values, adding a Position
/// number.
/// </summary>
public class SizedRecord : TaskEventArgs3
{
	public long Position;

	public SizedRecord(TaskEventArgs3 source, long position)
		: base(((ICancellable)source).a8(), source.e(), ((DeviceErrorFlags)source).k(), ((DeviceErrorFlags)source).j())
	{
		Position = position;
	}
}
