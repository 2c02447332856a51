/*
 * What the permission checks need to know about one incident: whether it is one of my unit's
 * incidents, whether it belongs to my unit's agency or to an agency of the same type, and whether
 * it is closed. Every answer is read from the incident and the identity service when asked, and
 * the same answers are added to a log scope.
 */
using Pelravel.Responder.App.Services.Cad.Extensions;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public class CadIncidentInfo(ICadIdentityService identityService, ICadIncident incident) : ICadIncidentInfo
{
    public bool IsMyIncident => incident.IsMyIncident;

    public bool IsMyAgency => incident.Agency?.Id is { } agencyKey && agencyKey == identityService.GetUnitAgencyKey();

    public bool IsSameAgencyType =>
        incident.Agency?.GetAgencyTypeKey() is { } agencyTypeKey && agencyTypeKey == identityService.GetUnitAgencyTypeKey();

    public bool IsClosed => incident.IsClosed;

    public ILogScope AddIncidentInfoProperties(ILogScope scope) => scope
        .AddProperty(nameof(IsMyIncident), IsMyIncident)
        .AddProperty(nameof(IsMyAgency), IsMyAgency)
        .AddProperty(nameof(IsSameAgencyType), IsSameAgencyType)
        .AddProperty(nameof(IsClosed), IsClosed);
}
