/*
 * Decides which incident actions the user may take by asking the feature service about each
 * operation, passing the incident's agency and ownership flags.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident;

public readonly struct CadIncidentPermissions : ICadIncidentPermissions
{
    private readonly IFeatureService _featureService;
    private readonly ICadIncident _incident;

    public CadIncidentPermissions(IFeatureService featureService, ICadIncident incident)
    {
        _featureService = featureService;
        _incident = incident;
    }

    public bool CanEdit => IsOperationAvailable(CadIncidentOperation.Edit);

    public bool CanComment => IsOperationAvailable(CadIncidentOperation.Comment);

    public bool CanSelfAssign => IsOperationAvailable(CadIncidentOperation.SelfAssignClearPanicContinue);

    /// <summary>
    /// The flags are read from the incident on every call, so the results follow changes to the
    /// incident rather than being fixed at construction.
    /// </summary>
    private bool IsOperationAvailable(CadIncidentOperation operation)
    {
        return _featureService.IsCadOperationAvailable(operation, _incident.IsInMyAgency, _incident.IsMyIncident);
    }
}
