/*
 * Decides whether an incident action (edit, comment or self-assign) is allowed, and exposes the
 * CAD flags, link-query mode and viewable agencies taken from the login response. Each check first
 * applies global rules: CAD must be allowed, the incident must be open, and a user cannot
 * self-assign their own incident. It then chooses one of four permission sets by whether the
 * incident is in the user's agency and whether it is assigned to the user. Every outcome is logged
 * with its reason inside a scope carrying the incident's properties.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Infrastructure.Logging.Logger;

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions;

public class CadPermissions : ICadPermissions
{
    private readonly ILogger<CadPermissions> _logger;
    /// <summary>
    /// The four sets cover my agency or another agency, each split by whether the incident is the
    /// user's own. A null set denies every operation in that case.
    /// </summary>
    private readonly CADIncidentPermissions? _myAgencyAssignedPermissions;
    private readonly CADIncidentPermissions? _myAgencyNotAssignedPermissions;
    private readonly CADIncidentPermissions? _otherAgencyAssignedPermissions;
    private readonly CADIncidentPermissions? _otherAgencyNotAssignedPermissions;

    /// <summary>
    /// Empty permissions: CAD is off, so every operation check stops at the first rule; there are
    /// no agencies, and the other properties keep their defaults.
    /// </summary>
    public CadPermissions(ILogger<CadPermissions> logger)
    {
        _logger = logger;
        logger.LogInformation("Creating empty CAD permissions");

        IsCadAllowed = false;
        AllowedAgencies = new Dictionary<string, CadAgency>();
    }

    /// <summary>
    /// A null argument is tolerated through the null-conditional reads: the flags become false, the
    /// link mode becomes Prohibited, the sets become null and the agency map becomes empty.
    /// </summary>
    public CadPermissions(ILogger<CadPermissions> logger, CADPermissionsV2 cadPermissions)
    {
        _logger = logger;
        logger.LogInformation("Creating CAD permissions, permissions available {HasPermissions}, allow CAD {AllowCad}", cadPermissions is not null, cadPermissions?.AllowCAD);

        IsCadAllowed = cadPermissions?.AllowCAD ?? false;
        CanSelfInitiate = cadPermissions?.AllowSelfInitiate ?? false;
        LinkQueries = ConvertToLinkQueriesPermission(cadPermissions?.LinkQueries);
        _myAgencyAssignedPermissions = cadPermissions?.MyAgencyAssigned;
        _myAgencyNotAssignedPermissions = cadPermissions?.MyAgencyNotAssigned;
        _otherAgencyAssignedPermissions = cadPermissions?.OtherAgencyAssigned;
        _otherAgencyNotAssignedPermissions = cadPermissions?.OtherAgencyNotAssigned;

        // Keyed by agency Key; a duplicate key in the list makes ToDictionary throw
        // ArgumentException.
        AllowedAgencies = cadPermissions?.ViewOtherAgencies?.ToDictionary(x => x.Key, y => new CadAgency {Key = y.Key, Alias = y.Alias, CcAdminName = y.CcAdminName}) ?? new Dictionary<string, CadAgency>();
    }

    public bool IsCadAllowed { get; }
    public bool CanSelfInitiate { get; }
    public IReadOnlyDictionary<string, CadAgency> AllowedAgencies { get; }
    public LinkQueriesToCadIncidentsPermission LinkQueries { get; }

    /// <summary>
    /// The order matters: the global denials run before the agency checks, so a closed incident is
    /// refused even when its permission set would allow the operation.
    /// </summary>
    public bool IsOperationAvailable(CadIncidentOperation operation, ICadIncidentInfo incidentInfo)
    {
        using (_logger.NewScope(s => incidentInfo.AddIncidentInfoProperties(s)))
        {
            if (!IsCadAllowed)
            {
                _logger.LogInformation("CAD operation {CadOperation} not available because CAD access is not permitted", operation);
                return false;
            }

            if (incidentInfo.IsClosed)
            {
                _logger.LogInformation("CAD operation {CadOperation} not available because incident is closed", operation);
                return false;
            }

            // The user's own incident can never be self-assigned, whatever its permission set
            // says.
            if (operation == CadIncidentOperation.SelfAssign)
            {
                if (incidentInfo.IsMyIncident)
                {
                    _logger.LogInformation("CAD operation {CadOperation} not available because self assign to my incident not permitted", operation);
                    return false;
                }
            }
            
            return incidentInfo.IsMyAgency
                ? IsOperationAvailableMyAgency(operation, incidentInfo)
                : IsOperationAvailableOtherAgency(operation, incidentInfo);
        }
    }

    private bool IsOperationAvailableMyAgency(CadIncidentOperation operation, ICadIncidentInfo incidentInfo)
    {
        return incidentInfo.IsMyIncident
            ? IsOperationAvailableInPermissions(operation, _myAgencyAssignedPermissions, "myAgencyAssigned")
            : IsOperationAvailableInPermissions(operation, _myAgencyNotAssignedPermissions, "myAgencyNotAssigned");
    }

    /// <summary>
    /// Incidents of another agency are refused outright when the agency type differs, before any
    /// permission set is consulted.
    /// </summary>
    private bool IsOperationAvailableOtherAgency(CadIncidentOperation operation, ICadIncidentInfo incidentInfo)
    {
        if (!incidentInfo.IsSameAgencyType)
        {
            _logger.LogInformation("CAD operation {CadOperation} not available because agency type does not match", operation);
            return false;
        }

        return incidentInfo.IsMyIncident
            ? IsOperationAvailableInPermissions(operation, _otherAgencyAssignedPermissions, "otherAgencyAssigned")
            : IsOperationAvailableInPermissions(operation, _otherAgencyNotAssignedPermissions, "otherAgencyNotAssigned");
    }

    /// <summary>
    /// permissionsName is used only in the log messages.
    /// </summary>
    private bool IsOperationAvailableInPermissions(CadIncidentOperation operation, CADIncidentPermissions? permissions, string permissionsName)
    {
        if (permissions is null)
        {
            _logger.LogInformation("CAD operation {CadOperation} not available because permissions {PermissionsName} missing", operation, permissionsName);
            return false;
        }

        // An operation value other than these three throws instead of being denied.
        var permission = operation switch
        {
            CadIncidentOperation.Edit => permissions.AllowEdit,
            CadIncidentOperation.Comment => permissions.AllowComment,
            CadIncidentOperation.SelfAssign => permissions.AllowSelfAssign,
            _ => throw new ArgumentOutOfRangeException(nameof(operation), operation, null)
        };

        // A flag that is missing from the set counts as not allowed.
        var available = permission ?? false;
        _logger.LogInformation("CAD operation {CadOperation} {Availability} because specified {PermissionsName} permissions is {Permissions}", operation, available ? "available" : "not available", permissionsName, permission);
        return available;
    }

    /// <summary>
    /// Maps the gateway's link-query enum to the app's own enum; a value it does not know throws.
    /// </summary>
    private static LinkQueriesToCadIncidentsPermission ConvertToLinkQueriesPermission(CADPermissionsV2LinkQueries? linkQueries)
    {
        if (linkQueries is null)
        {
            // Defaults to Prohibited, so if permission for linkQueries is not present, then Prohibited
            return LinkQueriesToCadIncidentsPermission.Prohibited;
        }
        
        return linkQueries switch
        {
            CADPermissionsV2LinkQueries.Never => LinkQueriesToCadIncidentsPermission.Prohibited,
            CADPermissionsV2LinkQueries.CreateOnly => LinkQueriesToCadIncidentsPermission.Allowed,
            CADPermissionsV2LinkQueries.Always => LinkQueriesToCadIncidentsPermission.Required,
            _ => throw new ArgumentOutOfRangeException(nameof(linkQueries), linkQueries, null)
        };
    }
}
