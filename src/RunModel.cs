// The program's own run modes: a window of its own, or working with iTunes as its plug-in.
public enum RunModel
{
    FormModel,
    DaemonModel
}
