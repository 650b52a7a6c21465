using System;

// The other half of ExportImportTaskBase: the current step, its change handlers, and the times
// that the task's window shows.
public abstract partial class ExportImportTaskBase<T, U>
{
    protected U currentStep;

    private bool startNotified;

    private StepChangedHandler<T, U> stepChanged;

    /// <summary>
    /// When the task was started.
    /// </summary>
    public DateTime _StartTime;

    /// <summary>
    /// The estimated time the work takes, set when it starts.
    /// </summary>
    protected double _RemainTime;
}
