using System;

// Part of ExportImportTaskBase: the times that the backup and restore tasks and their window keep.
public abstract partial class ExportImportTaskBase<T, U>
{
    /// <summary>
    /// When the task was started.
    /// </summary>
    public DateTime _StartTime;

    /// <summary>
    /// The estimated time the work takes, set when it starts.
    /// </summary>
    protected double _RemainTime;
}
