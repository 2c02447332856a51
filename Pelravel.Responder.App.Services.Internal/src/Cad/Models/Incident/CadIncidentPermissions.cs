/*
 * Answers what the user may do on one incident by asking the feature service whether each CAD
 * operation is available for this incident's info. CanSearch is decided differently: the incident
 * must be open and the search feature enabled. As a readonly struct holding only the two services,
 * it computes every answer on each read and caches nothing.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;

public readonly struct CadIncidentPermissions(
    IFeatureService featureService,
    ICadIncidentInfo incidentInfo)
    : ICadIncidentPermissions
{
    private readonly IFeatureService _featureService = featureService;
    private readonly ICadIncidentInfo _incidentInfo = incidentInfo;
    
    public bool CanEdit => IsOperationAvailable(CadIncidentOperation.Edit);
    public bool CanComment => IsOperationAvailable(CadIncidentOperation.Comment);
    public bool CanSelfAssign => IsOperationAvailable(CadIncidentOperation.SelfAssign);
    public bool CanSearch => !_incidentInfo.IsClosed && _featureService.IsSearchEnabled();

    private bool IsOperationAvailable(CadIncidentOperation operation)
    {
        return _featureService.IsCadOperationAvailable(operation, _incidentInfo);
    }
}
