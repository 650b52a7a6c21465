/*
 * Trace listener that writes to a file and prefixes each WriteLine with the local time when
 * DateTime is in TraceOutputOptions.
 */
using System;



using System.Diagnostics;

internal class TimestampedTraceListener : TextWriterTraceListener

{

	public TimestampedTraceListener(string fileName) : base(fileName)

	{

	}

	/// <summary>
	/// Only WriteLine is stamped; Write calls pass through unchanged. The time uses the current
	/// culture's default format.
	/// </summary>
	public override void WriteLine(string message)

	{

		if ((TraceOutputOptions & TraceOptions.DateTime) == TraceOptions.DateTime)

		{

			Write(DateTime.Now.ToString());

			Write(" ");

		}

		base.WriteLine(message);

	}

}
