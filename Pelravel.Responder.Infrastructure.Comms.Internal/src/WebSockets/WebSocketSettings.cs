/*
 * Options bound for the web socket. A new backoff strategy is built from ReconnectBackoff on every
 * read of ReconnectBackoffStrategy.
 */
using Pelravel.Responder.Infrastructure.Comms.Backoff;
using Pelravel.Responder.Infrastructure.Comms.Internal.Context;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.WebSockets;

public class WebSocketSettings
{
    public string Url { get; set; } = null!;

    public BackoffSettings ReconnectBackoff { get; set; } = null!;

    public IBackoffStrategy ReconnectBackoffStrategy => ReconnectBackoff.ToBackoffStrategy();
}
