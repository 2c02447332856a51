namespace Pelravel.Responder.Core.GatewayClients.Streaming;

using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Comms;
using System;
using System.Threading;
using System.Threading.Tasks;

public interface IStreamingService : IStreamingResponseRegister
{
    event EventHandler<StreamingState> StreamingStateChanged;

    /// <summary>
    /// Rolled up state of streamer, points to most into connection state.
    /// </summary>
    StreamingState State { get; }

    Task SendRequestAsync(StreamingRequest request, CancellationToken cancellationToken);
}

public enum StreamingState { Disconnected, Disconnecting, Connecting, WebsocketConnected, FullyConnected }
