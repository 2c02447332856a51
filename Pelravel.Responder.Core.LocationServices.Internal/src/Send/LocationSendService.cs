/*
 * Builds location and presence updates and sends them over the streaming websocket, and logs the
 * server's responses to them. Each update carries device status (last active time and whether a
 * policy is known), a trigger stamped with local time, a new correlation ID and a new request ID.
 * A send returns true only when the stream is fully connected and the send completes without an
 * exception. In every other case it returns false and nothing is queued. The policy flag is set by
 * UpdateWithNewPolicy and cleared by Reset.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Platform.AppActivity;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Core.LocationServices.Internal.Extensions;
using Pelravel.Responder.Core.LocationServices.Internal.Policy;
using Pelravel.Responder.Infrastructure.Comms.Logging;

namespace Pelravel.Responder.Core.LocationServices.Internal.Send;

/// <inheritdoc cref="ILocationSendService" />
public class LocationSendService : ILocationSendService, ILocationPolicyUpdatable
{
    private readonly IStreamingService _streamingService;
    private readonly ILogger<LocationSendService> _logger;
    private readonly IApplicationActivityMonitor _applicationActivityMonitor;
    private readonly ITimeProvider _timeProvider;
    /// <summary>
    /// Reported as DeviceStatus.LocationPolicy in every update.
    /// </summary>
    private bool _hasLocationPolicy;
    /// <summary>
    /// Used only to log source changes. It starts as null, so the first location sent with a
    /// non-null source is logged as a change.
    /// </summary>
    private PositionSource? _lastPositionSource;

    /// <summary>
    /// Instantiates a new copy of the location service
    /// </summary>
    /// <param name="logger">Logger to use</param>
    /// <param name="streamingService">Streaming service to use</param>
    /// <param name="applicationActivityMonitor">App activity monitor to retrieve last active time</param>
    /// <param name="timeProvider">Time provider to generate trigger timestamps</param>
    public LocationSendService(
        ILogger<LocationSendService> logger,
        IStreamingService streamingService,
        IApplicationActivityMonitor applicationActivityMonitor,
        ITimeProvider timeProvider)
    {
        _streamingService = streamingService;
        _logger = logger;
        _applicationActivityMonitor = applicationActivityMonitor;
        _timeProvider = timeProvider;
        // Server responses are matched to sends only in the logs, through the correlation ID.
        _streamingService.RegisterForResponse<LocationUpdateResponse>(OnWebSocketLocationUpdateResponse);
    }

    private Task OnWebSocketLocationUpdateResponse(
        LocationUpdateResponse response,
        CancellationToken cancellationToken)
    {
        var payload = response.Payload;

        // Result is compared with 200 as an integer. Any other value, for example 500, is logged
        // as a warning and the update is not retried.
        if (payload.Result == Convert.ToInt32(HttpStatusCode.OK))
        {
            _logger.LogDebug("Location update {correlationId} was created on server", payload.CorrelationId);
        }
        else
        {
            _logger.LogWarning(
                "Location update {correlationId} encountered error with status {httpStatus}",
                payload.CorrelationId,
                payload.Result);
        }

        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public Task<bool> SendLocationAsync(
        TriggerType triggerType,
        ILocation currentLocation,
        CancellationToken cancellationToken)
    {
        if (_lastPositionSource != currentLocation.Source)
        {
            _logger.LogInformation(
                "Source changed since last send - from {oldSource} to {newSource}",
                _lastPositionSource,
                currentLocation.Source);
            _lastPositionSource = currentLocation.Source;
        }

        // The scope records both the original location source and the converted DTO source, so any
        // difference between the two shows in the logs.
        var dto = currentLocation.ConvertToStreamingDto();
        using var _ = _logger.NewScope(s =>
            s.SendItemOperation(ItemType.Location)
                .AddProperty("windowsSource", currentLocation.Source)
                .AddProperty("locationSource", dto.Source));
        return SendUpdateAsync(triggerType, dto, cancellationToken);
    }

    /// <inheritdoc />
    public Task<bool> SendPresenceUpdateAsync(TriggerType triggerType, CancellationToken cancellationToken)
    {
        using var _ = _logger.NewScope(s => s.SendItemOperation(ItemType.Presence));
        // A null location is what makes this a presence update rather than a location update.
        return SendUpdateAsync(triggerType, null, cancellationToken);
    }

    private async Task<bool> SendUpdateAsync(
        TriggerType triggerType,
        Location2? location,
        CancellationToken cancellationToken)
    {
        using var _ = _logger.NewScope(s => s.AddProperty("triggerType", triggerType));
        try
        {
            _logger.LogStartOperation("Starting update send");
            var locationUpdate = CreateLocationUpdate(location, triggerType);
            // When not fully connected, nothing is sent or queued. The false result leaves any
            // retry to the caller.
            if (_streamingService.State == StreamingState.FullyConnected)
            {
                await _streamingService.SendRequestAsync(locationUpdate, cancellationToken);
                _logger.LogEndOperationSuccess("Successfully sent update via websocket");
                return true;
            }

            _logger.LogEndOperationWarning("Websocket not connected - could not send update");
            return false;
        }
        catch (Exception ex)
        {
            // Any exception from the send, including cancellation, is logged and turned into false
            // instead of being thrown.
            _logger.LogEndOperationFailure(ex, "Failed to send update");
            return false;
        }
    }

    private LocationUpdateRequest CreateLocationUpdate(Location2? location, TriggerType triggerType)
    {
        var status = new DeviceStatus
        {
            LastUsageTime = _applicationActivityMonitor.LastActiveTime,
            LocationPolicy = _hasLocationPolicy
        };

        var trigger = new Trigger()
        {
            TriggerTime = _timeProvider.GetLocalNow(),
            TriggerType = triggerType
        };

        // This CorrelationId is the value that OnWebSocketLocationUpdateResponse logs when the
        // server answers; RequestId is generated separately.
        var payload = new LocationUpdateRequestPayload
        {
            CorrelationId = Guid.NewGuid().ToString(),
            DeviceStatus = status,
            Trigger = trigger,
            Location = location
        };
        return new LocationUpdateRequest
        {
            RequestId = Guid.NewGuid().ToString(),
            Payload = payload
        };
    }

    /// <inheritdoc />
    public void UpdateWithNewPolicy(LocationTriggers newPolicy)
    {
        // Only the fact that a policy exists is kept; the contents of the policy are not used
        // here.
        _hasLocationPolicy = true;
    }

    /// <inheritdoc />
    public void Reset()
    {
        _hasLocationPolicy = false;
    }
}
