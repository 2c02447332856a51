/*
 * Builds the connection request sent to the streaming gateway from snapshots of injected services,
 * read at the moment of the call. CreateRequest wraps a payload under a fresh request id.
 * CreatePayload gathers the distribution start indexes, device and install identity, the current
 * document presence, dispatch subscriptions with etags of incidents and units already held, and
 * existing alerts. Nothing is cached between calls, so every request reflects the state at the
 * time it is built.
 */
using System.Linq;
using Pelravel.Responder.App.Services.Bolo.Services;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Subscriptions;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.DataModel.Services.Presence;
using Pelravel.Responder.Core.Distribution.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.App.Services.Internal.Global.Streaming;

public class ConnectionRequestFactory : IConnectionRequestFactory
{
    /// <summary>
    /// Sent unchanged as the payload's Version in every request.
    /// </summary>
    private const string Version = "9.0.0";

    private readonly IDeviceService _deviceService;
    private readonly IAppInstallInfoService _appInstallInfoService;
    private readonly IDistributionLatestIndexService _distributionIndexService;
    private readonly IIdentitySource _identity;
    private readonly ICadService _cadService;
    private readonly IBoloService _boloService;
    private readonly ICadSubscriptions _cadSubscriptions;
    private readonly IApplicationInfo _applicationInfo;
    private readonly IPresenceService _presenceService;

    public ConnectionRequestFactory(
        IDeviceService deviceService,
        IAppInstallInfoService appInstallInfoService,
        IDistributionLatestIndexService distributionIndexService,
        IIdentitySource identity,
        ICadService cadService,
        ICadSubscriptions cadSubscriptions,
        IApplicationInfo applicationInfo,
        IPresenceService presenceService,
        IBoloService boloService)
    {
        _deviceService = deviceService;
        _appInstallInfoService = appInstallInfoService;
        _distributionIndexService = distributionIndexService;
        _identity = identity;
        _cadService = cadService;
        _cadSubscriptions = cadSubscriptions;
        _applicationInfo = applicationInfo;
        _presenceService = presenceService;
        _boloService = boloService;
    }

    /// <summary>
    /// Each call creates a new RequestId, and CreatePayload creates a separate CorrelationId, so
    /// two requests never share identifiers.
    /// </summary>
    public ConnectionRequest CreateRequest()
    {
        return new ConnectionRequest
        {
            RequestId = Guid.NewGuid().ToString(),
            Payload = CreatePayload()
        };
    }

    private ConnectionRequestPayload CreatePayload()
    {
        return new ConnectionRequestPayload
        {
            CorrelationId = Guid.NewGuid().ToString(),
            Distribution = CreateDistributionConnectionRequestPayloadDistribution(),
            DeviceInfo = CreateDistributionConnectionRequestPayloadDeviceInfo(),
            Version = Version,
            CobaltVersionNumber = _applicationInfo.CobaltIconVersion,
            DocumentPresence = CreateDocumentPresence(),
            Events = CreateCadEventRequest(),
            Bolos = CreateExistingBolos()
        };
    }

    /// <summary>
    /// CurrentDocuments is never null: it holds no entry when the presence service returns no
    /// value, and exactly one entry when it does.
    /// </summary>
    private DocumentPresence2 CreateDocumentPresence()
    {
        return new DocumentPresence2
        {
            CurrentDocuments = _presenceService.GetPresenceForConnectionRequest().ToCurrentDocuments()
        };
    }

    /// <summary>
    /// The gateway gets the latest tenant and user indexes known locally, read at call time, as its
    /// start indexes.
    /// </summary>
    private Distribution CreateDistributionConnectionRequestPayloadDistribution()
    {
        return new Distribution
        {
            TenantStartIndex = _distributionIndexService.LatestTenantIndex,
            UserStartIndex = _distributionIndexService.LatestUserIndex,
        };
    }

    private DeviceInfo2 CreateDistributionConnectionRequestPayloadDeviceInfo()
    {
        return new DeviceInfo2
        {
            DeviceType = DeviceInfo2DeviceType.AndroidPhone,
            DeviceAlias = _deviceService.DeviceInfo.HostInfo.Description,
            DeviceId = _deviceService.DeviceInfo.Id,
            AppInstallId = _appInstallInfoService.AppInstallationInfo.AppInstallId,
            LastOnlineAuthTime = _identity.LastOnlineAuthTime
        };
    }

    /// <summary>
    /// Combines two sources: the subscription ids from ICadSubscriptions, and the incidents and
    /// units already held by ICadService. For example, three current incidents of which one has an
    /// empty ETag yield two Existing entries, while every subscribed incident id is sent regardless
    /// of ETag.
    /// </summary>
    private Events CreateCadEventRequest()
    {
        // Both collections come back through out parameters in one call, so they are read
        // together.
        _cadSubscriptions.GetSubscriptions(out IReadOnlyCollection<ICadIncident> incidents,
            out IReadOnlyCollection<ICadUnit> units);
        return new Events
        {
            Cad = new Core.GatewayClients.Generated.Streaming.Cad
            {
                AdditionalSubscriptions = new CadSubscription
                {
                    IncidentDetails = incidents.Select(x => x.IncidentId).ToList(),
                    UnitDetails = units.Select(x => x.UnitId).ToList()
                },
                Existing = new CadExistingEvents
                {
                    Incidents = _cadService.GetCurrentIncidents()
                        .Where(x => !string.IsNullOrEmpty(x.ETag))
                        .Select(x => CreateIncidentEtag(x))
                        .ToList(),
                    Units = _cadService.GetCurrentUnits()
                        .Where(x => !string.IsNullOrEmpty(x.ETag))
                        .Select(x => CreateUnitEtag(x))
                        .ToList()
                }
            }
        };
    }

    /// <summary>
    /// ToList takes a snapshot of the existing alerts at the moment the request is built.
    /// </summary>
    private Bolos CreateExistingBolos()
    {
        return new Bolos
        {
            Existing = _boloService.GetExistingBolos().ToList()
        };
    }

    /// <summary>
    /// Copies the incident id and the etags of the incident and its sections. CommentsCount is
    /// taken from Comments.Values and is null when Values is null.
    /// </summary>
    private static IncidentEtag CreateIncidentEtag(ICadIncident incident)
    {
        return new IncidentEtag
        {
            Etag = incident.ETag,
            Id = incident.IncidentId,
            CommentsEtag = incident.Comments.Etag,
            CommentsCount = incident.Comments?.Values?.Count,
            PremHazardsEtag = incident.Hazards.Etag,
            PrevIncidentsEtag = incident.PreviousIncidents.Etag,
        };
    }

    private static UnitEtag CreateUnitEtag(ICadUnit unit)
    {
        return new UnitEtag
        {
            Etag = unit.ETag,
            Id = unit.UnitId,
        };
    }
}
