// The program's own task framework: tells that an export or import task moved to another step.
using ZALRELIN.TaskManagement;

public delegate void StepChangedHandler<T, U>(T sender, TaskEventArgs<T, U> e) where T : TaskItem;
