/*
 * Sends the user's presence to the streaming server as a presence update. It is set pending when
 * the user's presence is set or cleared, and when the connection request has been answered (the
 * stream is fully connected). When it runs on a fully connected stream, it takes the update that
 * the presence service holds as pending, sends it, and confirms the send with the value sent.
 * Before that the stream takes no other request, and the next connection sets the task pending
 * again.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Presence;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Presence;

public class PresenceUpdatePendingTask : BasePendingTask
{
    private readonly IPresenceService _presenceService;
    private readonly IStreamingService _streamingService;

    public PresenceUpdatePendingTask(ILogger logger, IPresenceService presenceService, IStreamingService streamingService)
        : base(logger)
    {
        _presenceService = presenceService;
        _streamingService = streamingService;

        _streamingService.StreamingStateChanged += StreamingServiceOnStreamingStateChanged;
    }

    public void PresenceChanged() => SetPending();

    private void StreamingServiceOnStreamingStateChanged(object? sender, StreamingState state)
    {
        if (state == StreamingState.FullyConnected)
        {
            SetPending();
        }
    }

    protected override async Task DoExecuteAsync(CancellationToken cancellationToken)
    {
        if (_streamingService.State != StreamingState.FullyConnected ||
            !_presenceService.TryGetPresenceUpdateToSend(out var presence))
        {
            return;
        }

        await _streamingService.SendRequestAsync(new PresenceUpdateRequest
        {
            RequestId = Guid.NewGuid().ToString(),
            CorrelationId = Guid.NewGuid().ToString(),
            CurrentDocuments = presence.ToCurrentDocuments()
        }, cancellationToken);
        _presenceService.SendCompleted(presence);
    }
}
