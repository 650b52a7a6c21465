using System.Runtime.InteropServices;
[ClassInterface(ClassInterfaceType.None)]
public sealed class EventSink : IParseEvents
{
    public int cookie;
    public ParseCompletedDelegate handler;

    internal EventSink()
    {
        this.cookie = 0;
        this.handler = null;
    }

    /// <summary>
    /// With no handler attached, result is 0 so the out parameter is always assigned.
    /// </summary>
    public void Notify(string message, out int result)
    {
        if (this.handler != null)
        {
            this.handler(message, out result);
        }
        else
        {
            result = 0;
        }
    }
}
