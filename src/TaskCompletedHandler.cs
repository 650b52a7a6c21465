// The program's own task framework: called on the task's thread when a task has completed.
public delegate void TaskCompletedHandler(object sender, TaskEventArgs3 e);
