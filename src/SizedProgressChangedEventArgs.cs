/*
 * Progress event arguments that copy another event's percentage and user state and add a Size
 * number.
 */
using System.ComponentModel;

public class SizedProgressChangedEventArgs : ProgressChangedEventArgs
{
	public long Size;

	public SizedProgressChangedEventArgs(ProgressChangedEventArgs source, long size)
		: base(source.ProgressPercentage, source.UserState)
	{
		Size = size;
	}
}
