// The program's own task framework: the work of a BackgroundTask, run on its thread. Returns true
// when the work succeeded.
public delegate bool JobCallback(BackgroundTask task, object state);
