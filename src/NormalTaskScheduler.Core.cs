using System;
using ZALRELIN.TaskManagement;

// The other half of NormalTaskScheduler<T>: the one scheduler per task type, its limit of running
// tasks and the predicate that counts them.
internal partial class NormalTaskScheduler<T>
{
    public static readonly NormalTaskScheduler<T> Instance;

    private static Predicate<TaskItem> runningPredicate;

    private int maxConcurrency;
}
