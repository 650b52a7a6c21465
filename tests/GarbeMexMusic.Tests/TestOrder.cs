// The tests change settings of the whole process (the web proxy, the library folder's environment
// variable, the program's task manager), so they run one class at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]
