using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Collections;
using System.Threading;

internal sealed class ComEventConnection : IDisposable, IVideoParserBase
{
    private ArrayList collectedItems;
    private IConnectionPoint connectionPoint;
    private IConnectionPointContainer connectionPointContainer;

    public ComEventConnection(object source)
    {
        this.connectionPointContainer = (IConnectionPointContainer) source;
    }

    /// <summary>
    /// Unadvises every sink and releases the connection point when no Dispose path did it; errors
    /// are swallowed so the finalizer cannot throw.
    /// </summary>
    ~ComEventConnection()
    {
        Monitor.Enter(this);
        try
        {
            if (this.connectionPoint != null)
            {
                int count = this.collectedItems.Count;
                for (int i = 0; i < count; i++)
                {
                    EventSink item = (EventSink) this.collectedItems[i];
                    this.connectionPoint.Unadvise(item.cookie);
                }
                Marshal.ReleaseComObject(this.connectionPoint);
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            Monitor.Exit(this);
        }
    }

    void IDisposable.Dispose()
    {
        // Dispose only suppresses finalization and releases nothing.
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Looks up the connection point for the event interface and starts an empty sink list; called
    /// lazily on the first handler.
    /// </summary>
    private void InitializeConnectionPoint()
    {
        IConnectionPoint iconnectionPoint;
        byte[] b = new byte[0x10];
        b[0] = 90;
        b[1] = 0x6c;
        b[2] = 0x2e;
        b[3] = 0xcb;
        b[4] = 0x98;
        b[5] = 0xcc;
        b[6] = 14;
        b[7] = 0x4b;
        b[8] = 0xb9;
        b[9] = 130;
        b[10] = 0x92;
        b[11] = 0xf8;
        b[12] = 0x2d;
        b[13] = 0x75;
        b[14] = 0x83;
        b[15] = 0xf1;
        Guid riid = new Guid(b);
        this.connectionPointContainer.FindConnectionPoint(ref riid, out iconnectionPoint);
        this.connectionPoint = iconnectionPoint;
        this.collectedItems = new ArrayList();
    }

    /// <summary>
    /// Each handler gets its own sink and cookie; the cookie is needed later to Unadvise.
    /// </summary>
    void IVideoParserBase.AddParseCompletedHandler(ParseCompletedDelegate handler)
    {
        ComEventConnection lockTarget;
        Monitor.Enter(lockTarget = this);
        try
        {
            if (this.connectionPoint == null)
            {
                this.InitializeConnectionPoint();
            }
            EventSink sink = new EventSink();
            int cookie = 0;
            // Advise comes before the sink is stored, so a failing Advise leaves the list
            // unchanged.
            this.connectionPoint.Advise(sink, out cookie);
            sink.cookie = cookie;
            sink.handler = handler;
            this.collectedItems.Add(sink);
        }
        finally
        {
            Monitor.Exit(lockTarget);
        }
    }

    void IVideoParserBase.RemoveParseCompletedHandler(ParseCompletedDelegate handler)
    {
        ComEventConnection lockTarget;
        Monitor.Enter(lockTarget = this);
        try
        {
            if (this.collectedItems != null)
            {
                int count = this.collectedItems.Count;
                for (int i = 0; i < count; i++)
                {
                    EventSink item = (EventSink) this.collectedItems[i];
                    // Only the first matching sink is removed; adding the same handler twice needs
                    // two removals.
                    if ((item.handler != null) && item.handler.Equals(handler))
                    {
                        this.collectedItems.RemoveAt(i);
                        this.connectionPoint.Unadvise(item.cookie);
                        // count was taken before RemoveAt, so 1 means the list is now empty; the
                        // connection point is released and rebuilt on the next add.
                        if (count <= 1)
                        {
                            Marshal.ReleaseComObject(this.connectionPoint);
                            this.connectionPoint = null;
                            this.collectedItems = null;
                        }
                        break;
                    }
                }
            }
        }
        finally
        {
            Monitor.Exit(lockTarget);
        }
    }
}
