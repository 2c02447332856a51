/*
 * The interface members of the logging wrappers that no piece of them holds: each is handed to the
 * wrapped generated client unlogged, as the code-tables wrapper hands on its notifications.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Distribution;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Logging;

public partial class LoggingCadClient
{
    /// <summary>
    /// Returns the inner client's task itself instead of awaiting it, so no state machine is built
    /// here, and any exception or faulted task reaches the caller exactly as the inner client
    /// produced it, with no scope or entry from the wrapper.
    /// </summary>
    public Task<SwaggerResponse<AsyncCorrelation>> ResumeRegisterAttachmentAsync(string agencyId, string user, ResumeRegisterAttachmentRequest body, CancellationToken cancellationToken) =>
        _child.ResumeRegisterAttachmentAsync(agencyId, user, body, cancellationToken);

    /// <summary>
    /// All five arguments, including the nullable limitRecentIncidents, are passed on as given, and
    /// any check on them is left to the inner client.
    /// </summary>
    public Task<SwaggerResponse<CombinedResponse>> GetCombinedDataAsync(string customer_ID, string deviceId, string user, int? limitRecentIncidents, CancellationToken cancellationToken) =>
        _child.GetCombinedDataAsync(customer_ID, deviceId, user, limitRecentIncidents, cancellationToken);
}

public partial class LoggingDistributionClient
{
    /// <summary>
    /// Unlike the Cad members, these return the response model itself rather than a SwaggerResponse
    /// wrapper, matching the inner client's signatures.
    /// </summary>
    public Task<EvidenceFilesResponse> GetEvidenceFilesAsync(string continuation_token, CancellationToken cancellationToken) =>
        _child.GetEvidenceFilesAsync(continuation_token, cancellationToken);

    public Task<EvidenceFilesResponse> GetEvidenceFileChangesAsync(string start_index, string continuation_token, string deviceId, string appInstallId, CancellationToken cancellationToken) =>
        _child.GetEvidenceFileChangesAsync(start_index, continuation_token, deviceId, appInstallId, cancellationToken);

    public Task<EvidenceFile> GetEvidenceFileAsync(Guid attachmentId, CancellationToken cancellationToken) =>
        _child.GetEvidenceFileAsync(attachmentId, cancellationToken);

    /// <summary>
    /// An upsert passes through the same way as the reads, so writes to this service get no entry
    /// from the wrapper either.
    /// </summary>
    public Task<EvidenceFile> UpsertPendingEvidenceFileAsync(PendingEvidenceFile body, CancellationToken cancellationToken) =>
        _child.UpsertPendingEvidenceFileAsync(body, cancellationToken);
}

public partial class LoggingEvidenceClient
{
    /// <summary>
    /// LoggingEvidenceClient's overload without a token calls this method with
    /// CancellationToken.None, so both forms of the cached metadata read end here unlogged, unlike
    /// the logged FetchFileMetadataAsync.
    /// </summary>
    public Task<EvidenceFileDto> FetchCachedMetadataAsync(string id, string agency, CancellationToken cancellationToken) =>
        _child.FetchCachedMetadataAsync(id, agency, cancellationToken);
}

public partial class LoggingLocationClient
{
    /// <summary>
    /// The overloads without a token call the inner client's own overload without a token, not this
    /// wrapper's token overload, so the inner client decides what that form does about
    /// cancellation.
    /// </summary>
    public Task ImmediateLocationRequestAsync(ImmediateLocationRequest body) => _child.ImmediateLocationRequestAsync(body);

    public Task ImmediateLocationRequestAsync(ImmediateLocationRequest body, CancellationToken cancellationToken) =>
        _child.ImmediateLocationRequestAsync(body, cancellationToken);

    public Task<EventNotification> GetEventNotificationAsync(string eventId) => _child.GetEventNotificationAsync(eventId);

    public Task<EventNotification> GetEventNotificationAsync(string eventId, CancellationToken cancellationToken) =>
        _child.GetEventNotificationAsync(eventId, cancellationToken);

    public Task AddEventNotificationAsync(EventNotificationRequest body) => _child.AddEventNotificationAsync(body);

    public Task AddEventNotificationAsync(EventNotificationRequest body, CancellationToken cancellationToken) =>
        _child.AddEventNotificationAsync(body, cancellationToken);

    public Task<LocationTriggers> GetLocationTriggersAsync(string deviceId) => _child.GetLocationTriggersAsync(deviceId);

    /// <summary>
    /// The token is passed on, so cancelling it reaches the inner request, but nothing here
    /// observes or logs the cancellation.
    /// </summary>
    public Task<LocationTriggers> GetLocationTriggersAsync(string deviceId, CancellationToken cancellationToken) =>
        _child.GetLocationTriggersAsync(deviceId, cancellationToken);

    public Task AddLocationTriggersAsync(LocationTriggersRequest body) => _child.AddLocationTriggersAsync(body);

    public Task AddLocationTriggersAsync(LocationTriggersRequest body, CancellationToken cancellationToken) =>
        _child.AddLocationTriggersAsync(body, cancellationToken);
}

public partial class LoggingLoginClient
{
    public Task<CADPermissions> CadPermissionRequestAsync(CadPermissionsRequest body) => _child.CadPermissionRequestAsync(body);

    public Task<CADPermissions> CadPermissionRequestAsync(CadPermissionsRequest body, CancellationToken cancellationToken) =>
        _child.CadPermissionRequestAsync(body, cancellationToken);
}

public partial class LoggingNotesClient
{
    /// <summary>
    /// As with the location and login members, each overload maps one to one to the matching inner
    /// overload, so adding a parameter to either form means changing only that form here.
    /// </summary>
    public Task<SwaggerResponse<Note>> UpdateCaseNumbersAsync(string id, CaseNumberOperation body) => _child.UpdateCaseNumbersAsync(id, body);

    public Task<SwaggerResponse<Note>> UpdateCaseNumbersAsync(string id, CaseNumberOperation body, CancellationToken cancellationToken) =>
        _child.UpdateCaseNumbersAsync(id, body, cancellationToken);
}
