/*
 * Builds the request objects for the streaming gateway client. A fresh request id wraps a payload
 * that carries the distribution start indexes, device identity, protocol and icon versions, and
 * the CAD events the client wants. The event section combines explicit incident and unit
 * subscriptions with ETag records for the incidents and units the CAD service already holds. Every
 * value is read from the injected services at call time.
 */
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Distribution.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Subscriptions;
using Pelravel.Responder.Cad.Services.Models.Unit;

namespace Pelravel.Responder.App.Services.Internal.Streaming;

public class ConnectionRequestFactory : IConnectionRequestFactory
{
    /// <summary>
    /// Protocol version placed in every payload, separate from the application version.
    /// </summary>
    private const string Version = "4.0.0";

    private readonly IDeviceService _deviceService;
    private readonly IAppInstallInfoService _appInstallInfoService;
    private readonly IDistributionLatestIndexService _distributionIndexService;
    private readonly IIdentitySource _identity;
    private readonly ICadService _cadService;
    private readonly IFeatureService _featureService;
    private readonly ICadSubscriptions _cadSubscriptions;
    private readonly IApplicationInfo _applicationInfo;

    public ConnectionRequestFactory(
        IDeviceService deviceService,
        IAppInstallInfoService appInstallInfoService,
        IDistributionLatestIndexService distributionIndexService,
        IIdentitySource identity,
        ICadService cadService,
        IFeatureService featureService,
        ICadSubscriptions cadSubscriptions,
        IApplicationInfo applicationInfo)
    {
        _deviceService = deviceService;
        _appInstallInfoService = appInstallInfoService;
        _distributionIndexService = distributionIndexService;
        _identity = identity;
        _cadService = cadService;
        _featureService = featureService;
        _cadSubscriptions = cadSubscriptions;
        _applicationInfo = applicationInfo;
    }

    /// <summary>
    /// Each call produces a new RequestId and a new payload with its own CorrelationId, so no two
    /// requests share identifiers.
    /// </summary>
    public ConnectionRequest CreateRequest()
    {
        return new ConnectionRequest
        {
            RequestId = Guid.NewGuid().ToString(),
            Payload = CreatePayload(),
        };
    }

    public ConnectionRequestPayload CreatePayload()
    {
        return new ConnectionRequestPayload
        {
            CorrelationId = Guid.NewGuid().ToString(),
            Distribution = CreateDistributionConnectionRequestPayloadDistribution(),
            DeviceInfo = CreateDistributionConnectionRequestPayloadDeviceInfo(),
            Version = Version,
            CobaltVersionNumber = _applicationInfo.CobaltIconVersion,
            Events = CreateCadEventRequest(),
        };
    }

    /// <summary>
    /// Start indexes are the latest tenant and user indexes held by the distribution index service
    /// at the time of the call.
    /// </summary>
    private Distribution CreateDistributionConnectionRequestPayloadDistribution()
    {
        return new Distribution
        {
            TenantStartIndex = _distributionIndexService.LatestTenantIndex,
            UserStartIndex = _distributionIndexService.LatestUserIndex,
        };
    }

    /// <summary>
    /// Device type is fixed to Laptop. Alias and id come from the current device, and the install
    /// id and last online authentication time are added alongside them.
    /// </summary>
    private DeviceInfo2 CreateDistributionConnectionRequestPayloadDeviceInfo()
    {
        return new DeviceInfo2
        {
            DeviceType = DeviceInfo2DeviceType.Laptop,
            DeviceAlias = _deviceService.Device.Description,
            DeviceId = _deviceService.Device.Id,
            AppInstallId = _appInstallInfoService.AppInstallationInfo.AppInstallId,
            LastOnlineAuthTime = _identity.LastOnlineAuthTime,
        };
    }

    /// <summary>
    /// Rebuilt on every call from the current subscriptions and CAD state.
    /// </summary>
    private Events CreateCadEventRequest()
    {
        // Subscriptions come back through out parameters; only their incident and unit ids are
        // sent.
        _cadSubscriptions.GetSubscriptions(out var incidents, out var units);

        // Incidents and units with a null or empty ETag are left out of the existing events lists.
        var events = new Events
        {
            Cad = new Cad
            {
                AdditionalSubscriptions = new CadSubscription
                {
                    IncidentDetails = incidents.Select(x => x.IncidentId).ToList(),
                    UnitDetails = units.Select(x => x.UnitId).ToList(),
                },
                Existing = new CadExistingEvents
                {
                    Incidents = _cadService.GetCurrentIncidents()
                        .Where(x => !string.IsNullOrEmpty(x.ETag))
                        .Select(CreateIncidentEtag)
                        .ToList(),
                    Units = _cadService.GetCurrentUnits()
                        .Where(x => !string.IsNullOrEmpty(x.ETag))
                        .Select(CreateUnitEtag)
                        .ToList(),
                },
            },
        };

        return events;
    }

    private IncidentEtag CreateIncidentEtag(ICadIncident incident)
    {
        // An address ETag is sent only when the hazards and previous incidents ETags match. With
        // both "a" it is "a"; with "a" and "b" it is null.
        var addressEtag = incident.Hazards.Etag == incident.PreviousIncidents.Etag
            ? incident.Hazards.Etag
            : null;

        // CommentsCount is null when the comments value list is null.
        return new IncidentEtag
        {
            Etag = incident.ETag,
            Id = incident.IncidentId,
            CommentsEtag = incident.Comments.Etag,
            CommentsCount = incident.Comments?.Values?.Count,
            AddressEtag = addressEtag,
        };
    }

    /// <summary>
    /// Units carry only their ETag and id, with no per-section ETags.
    /// </summary>
    private UnitEtag CreateUnitEtag(ICadUnit unit)
    {
        return new UnitEtag
        {
            Etag = unit.ETag,
            Id = unit.UnitId,
        };
    }
}
