/*
 * Progress event arguments that also carry completed and cancelled flags, both false until a
 * setter changes them.
 */
using System.ComponentModel;



public class ProgressWithFlagsEventArgs : ProgressChangedEventArgs

{

	private bool isCompleted;

	private bool isCancelled;

	/// <summary>
	/// The flags are not constructor arguments, so whoever raises the event sets them after
	/// construction.
	/// </summary>
	public ProgressWithFlagsEventArgs(int progressPercentage, object userState) : base(progressPercentage, userState)

	{

	}

	public bool IsCompleted()

	{

		return isCompleted;

	}

	public void SetIsCompleted(bool value)

	{

		isCompleted = value;

	}

	public bool IsCancelled()

	{

		return isCancelled;

	}

	public void SetIsCancelled(bool value)

	{

		isCancelled = value;

	}

}
