/*
 * Gateway client for CAD operations. It covers booking on and off and fetching provisioning, the
 * current session and the caller's own unit. It also carries incident comments, unit status,
 * dispatching, monitor areas, report numbers, incident creation and edits, and involved subject
 * and vehicle changes. Every call is asynchronous and cancellable. Nearly all return a string,
 * which callers receive unchanged; SetMonitorAreasAsync returns no value.
 */
using Pelravel.Responder.Cad.Services.Internal.Auth.Session;
using Pelravel.Responder.Cad.Services.Models;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Subscriptions;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.SimpleClient;

public interface ISimpleCadClient
{
    /// <summary>
    /// removePreviousSession has no default, so every caller must decide it explicitly.
    /// </summary>
    Task<string> BookOnAsync(CadBookOnUserParams userParams, bool removePreviousSession, CancellationToken cancellationToken);
    Task<string> BookOffAsync(string sessionId, bool keepUnitActive, CancellationToken cancellationToken);

    Task<CADProvisioningV2> GetProvisioningAsync(CancellationToken cancellationToken);
    Task<SessionStatusAndContents> GetCurrentSessionAsync(CancellationToken cancellationToken);
    Task<Unit> GetMyUnitAsync(CancellationToken cancellationToken);

    /// <summary>
    /// Calls against an existing incident identify it with an ICadIncidentKey rather than a plain
    /// string.
    /// </summary>
    Task<string> AddIncidentCommentAsync(ICadIncidentKey incidentKey, AddCommentParams comment, CancellationToken cancellationToken);
    Task<string> UpdateUnitStatusAsync(string unitId, UnitStatusUpdate updateInfo, CancellationToken cancellationToken);
    Task<string> DispatchUnitToIncidentAsync(ICadIncidentKey incidentKey, string unitId, CancellationToken cancellationToken);
    /// <summary>
    /// Takes a collection of monitor area keys and, unlike the other commands, returns no string.
    /// </summary>
    Task SetMonitorAreasAsync(ICollection<string> monitorAreaKeys, CancellationToken cancellationToken);
    /// <summary>
    /// The name has no Async suffix, but the method is still asynchronous and returns
    /// Task&lt;string&gt;.
    /// </summary>
    Task<string> GenerateReportNumber(ICadIncidentKey incidentKey, CancellationToken cancellationToken);

    /// <summary>
    /// The only incident call without an incident key, as the request describes an incident that
    /// does not yet exist.
    /// </summary>
    Task<string> CreateIncidentAsync(CreateIncidentRequest request, CancellationToken cancellationToken);
    Task<string> UpdateIncidentTypeAsync(ICadIncidentKey incidentKey, IncidentTypeUpdate body, CancellationToken cancellationToken);
    Task<string> UpdateIncidentAddressAsync(ICadIncidentKey incidentKey, Address body, CancellationToken cancellationToken);

    Task<string> AddSubjectAsync(ICadIncidentKey incidentKey, Subject body, CancellationToken cancellationToken);
    Task<string> UpdateSubjectAsync(ICadIncidentKey incidentKey, Subject body, CancellationToken cancellationToken);
    /// <summary>
    /// Subjects and vehicles are deleted by their own string id, while adds and updates send the
    /// full body.
    /// </summary>
    Task<string> DeleteSubjectAsync(ICadIncidentKey incidentKey, string subjectId, CancellationToken cancellationToken);
    Task<string> AddVehicleAsync(ICadIncidentKey incidentKey, InvolvedVehicle body, CancellationToken cancellationToken);
    Task<string> UpdateVehicleAsync(ICadIncidentKey incidentKey, InvolvedVehicle body, CancellationToken cancellationToken);
    Task<string> DeleteVehicleAsync(ICadIncidentKey incidentKey, string vehicleId,  CancellationToken cancellationToken);
}
