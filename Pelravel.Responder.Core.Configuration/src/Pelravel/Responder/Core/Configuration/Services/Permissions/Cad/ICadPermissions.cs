/*
 * Holds the user's CAD rights: an overall switch, self-initiation, agencies keyed by string for
 * the user's own sessions, and a check of one operation against an incident's details.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;

namespace Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;

public interface ICadPermissions
{
    /// <summary>
    /// No operations can be performed on CAD incidents if this value is <see langword="false"/>
    /// </summary>
    bool IsCadAllowed { get; }

    /// <summary>
    /// The user can start their own session if this value is <see langword="true"/>
    /// </summary>
    bool CanSelfInitiate { get; }

    /// <summary>
    /// Agencies available to this user for performing their own CAD sessions
    /// </summary>
    IReadOnlyDictionary<string, CadAgency> AllowedAgencies { get; }

    /// <summary>
    /// Permission setting for linking queries to CAD incidents.
    /// </summary>
    LinkQueriesToCadIncidentsPermission LinkQueries { get; }

    /// <returns>
    /// <see langword="true"/> if this user is allowed to view the CAD incident
    /// and perform the requested operation, <see langword="false"/> otherwise.
    /// </returns>
    bool IsOperationAvailable(
        CadIncidentOperation operation,
        ICadIncidentInfo incidentInfo
    );
}
