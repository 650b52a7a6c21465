using ZALRELIN.TaskManagement;

public abstract partial class ExportImportTaskBase<T, U>
{
    /// <summary>
    /// The step the task has reached; the operation dialog picks its message by it.
    /// </summary>
    protected U currentStep;

    /// <summary>
    /// The device operation running for the task (connect, load, copy, convert), kept so that
    /// stopping the task stops it.
    /// </summary>
    protected BackgroundTask2 IConnectionOperation;

    private bool startNotified;

    private StepChangedHandler<T, U> stepChanged;

    protected void ReportProgress(ProgressWithFlagsEventArgs e)
    {
        OnProgressChanged(e);
    }
}
