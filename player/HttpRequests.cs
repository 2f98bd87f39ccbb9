// The start's part: counts the HTTP requests in flight (the net layer's and the WWWs'), as
// System.Net.Http's EventSource tells their starts and stops.
using System.Diagnostics.Tracing;
using System.Threading;

public sealed class HttpRequests : EventListener
{
    int inFlight;

    public int InFlight { get { return inFlight; } }

    protected override void OnEventSourceCreated(EventSource source)
    {
        if (source.Name == "System.Net.Http") EnableEvents(source, EventLevel.Informational);
    }

    protected override void OnEventWritten(EventWrittenEventArgs e)
    {
        if (e.EventName == "RequestStart") Interlocked.Increment(ref inFlight);
        else if (e.EventName == "RequestStop") Interlocked.Decrement(ref inFlight);
    }
}
