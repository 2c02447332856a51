/*
 * Decides which CAD incident operations the user may perform. A master CAD flag gates everything.
 * Past that gate, whether the incident belongs to the user's agency and whether it is the user's
 * own (the Assigned sets) pick one of four permission sets. Each set grants edit, comment and
 * self-assign separately, and a missing set or flag denies.
 */
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Core.Login.Internal.Models.Permissions;

namespace Pelravel.Responder.Core.Login.Internal.Models.Permissions;

public class CadPermissions : ICadPermissions
{
    private readonly CADIncidentPermissions? _myAgencyAssignedPermissions;
    private readonly CADIncidentPermissions? _myAgencyNotAssignedPermissions;
    private readonly CADIncidentPermissions? _otherAgencyAssignedPermissions;
    private readonly CADIncidentPermissions? _otherAgencyNotAssignedPermissions;

    /// <summary>
    /// The default instance denies everything: CAD is off, self-initiate is false and all four
    /// permission sets are null.
    /// </summary>
    public CadPermissions()
    {
        IsCadAllowed = false;
        AllowedAgencies = new Dictionary<string, CadAgency>();
    }

    /// <summary>
    /// A null input gives the same all-denied state as the parameterless constructor, and each
    /// absent flag or set stays false or null.
    /// </summary>
    public CadPermissions(CADPermissions? cadPermissions)
    {
        IsCadAllowed = cadPermissions?.AllowCAD ?? false;
        CanSelfInitiate = cadPermissions?.AllowSelfInitiate ?? false;
        _myAgencyAssignedPermissions = cadPermissions?.MyAgencyAssigned;
        _myAgencyNotAssignedPermissions = cadPermissions?.MyAgencyNotAssigned;
        _otherAgencyAssignedPermissions = cadPermissions?.OtherAgencyAssigned;
        _otherAgencyNotAssignedPermissions = cadPermissions?.OtherAgencyNotAssigned;
        // Allowed agencies are keyed by agency Key. A duplicate Key makes ToDictionary throw
        // ArgumentException, and a missing list yields an empty dictionary.
        AllowedAgencies = cadPermissions?.ViewOtherAgencies?.ToDictionary(x => x.Key, y => new CadAgency
        {
            Key = y.Key,
            Alias = y.Alias,
            CcAdminName = y.CcAdminName
        }) ?? new Dictionary<string, CadAgency>();
    }

    public bool IsCadAllowed { get; }

    public bool CanSelfInitiate { get; }

    public IReadOnlyDictionary<string, CadAgency> AllowedAgencies { get; }

    /// <summary>
    /// The CAD check comes first, so while CAD is off every operation returns false without
    /// throwing, even an unknown one. For example, isMyAgency false with isMyIncident true reads
    /// its flags from OtherAgencyAssigned.
    /// </summary>
    public bool IsOperationAvailable(CadIncidentOperation operation, bool isMyAgency, bool isMyIncident)
    {
        if (!IsCadAllowed)
        {
            return false;
        }

        if (!isMyAgency)
        {
            return IsOperationAvailableOtherAgency(operation, isMyIncident);
        }

        return IsOperationAvailableMyAgency(operation, isMyIncident);
    }

    private bool IsOperationAvailableMyAgency(CadIncidentOperation operation, bool isMyIncident)
    {
        CADIncidentPermissions? permissions = isMyIncident
            ? _myAgencyAssignedPermissions 
            : _myAgencyNotAssignedPermissions;
        return IsOperationAvailableInPermissions(operation, permissions);
    }

    private bool IsOperationAvailableOtherAgency(CadIncidentOperation operation, bool isMyIncident)
    {
        CADIncidentPermissions? permissions = isMyIncident
            ? _otherAgencyAssignedPermissions
            : _otherAgencyNotAssignedPermissions;
        return IsOperationAvailableInPermissions(operation, permissions);
    }

    /// <summary>
    /// A null set denies each operation. An operation outside the three handled cases throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    private static bool IsOperationAvailableInPermissions(CadIncidentOperation operation, CADIncidentPermissions? permissions)
    {
        return operation switch
        {
            CadIncidentOperation.EditIncident => permissions?.AllowEdit ?? false,
            CadIncidentOperation.CommentOnIncident => permissions?.AllowComment ?? false,
            CadIncidentOperation.SelfAssignToIncident => permissions?.AllowSelfAssign ?? false,
            _ => throw new ArgumentOutOfRangeException(nameof(operation), operation, null)
        };
    }
}
