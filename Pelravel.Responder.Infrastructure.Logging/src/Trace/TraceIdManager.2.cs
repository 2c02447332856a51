/*
 * Holds the trace id in an AsyncLocal, so each async flow sees its own value, and tasks it starts
 * receive a copy.
 */
namespace Pelravel.Responder.Infrastructure.Logging.Trace;

public static class TraceIdManager
{
    private static readonly AsyncLocal<string> _asyncLocalTraceId = new();
    
    public static string TraceId => _asyncLocalTraceId.Value;

    public static string NewTraceId()
    {
        var traceId = GenerateTraceId();
        
        _asyncLocalTraceId.Value = traceId;

        return traceId;
    }

    public static string EnsureTraceId(Action<string> newTraceIdAction)
    {
        // The callback runs only when a new id is created, which lets callers tell a fresh id from
        // an inherited one.
        if (TraceId == null)
        {
            newTraceIdAction(NewTraceId());
        }

        return TraceId;
    }

    public static void ClearTraceId()
    {
        _asyncLocalTraceId.Value = null;
    }

    private static string GenerateTraceId() => Guid.NewGuid().ToString();
}
