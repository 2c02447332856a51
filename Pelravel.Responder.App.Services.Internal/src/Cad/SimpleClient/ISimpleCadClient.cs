/*
 * Declares the asynchronous calls the app makes to the dispatch service: reading the unit, its
 * active plans and provisioning, opening and closing a session, and changing incidents, units,
 * subjects, vehicles and monitored areas. Every call takes a cancellation token, and nearly every
 * call that changes something returns a plain string rather than a typed result. Calls that act on
 * an incident identify it by an ICadIncidentKey, so a caller needs that key before it can comment
 * on, dispatch to or edit an incident.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.App.Services.Internal.Cad.SimpleClient
{
    public interface ISimpleCadClient
    {
        Task<Unit> GetMyUnitAsync(CancellationToken cancellationToken);
        /// <summary>
        /// Booking on passes the user parameters together with the removePreviousSession flag, so
        /// the caller decides how an existing session is treated in the same call.
        /// </summary>
        Task<string> BookOnAsync(CadBookOnUserParams userParams, bool removePreviousSession,
            CancellationToken cancellationToken);
        Task<ActivePlans> GetActivePlansAsync(CancellationToken cancellationToken);
        Task<CADProvisioningV2> GetProvisioningAsync(CancellationToken cancellationToken);
        Task<SessionStatusAndContents> GetCurrentSessionAsync(CancellationToken cancellationToken);
        /// <summary>
        /// Closing a session needs that session's id, and keepUnitActive is sent with it.
        /// </summary>
        Task<string> BookOffAsync(string sessionId, bool keepUnitActive, CancellationToken cancellationToken);
        Task<string> AddIncidentCommentAsync(ICadIncidentKey incidentKey, AddCommentParams comment, CancellationToken cancellationToken);
        Task<string> UpdateUnitStatusAsync(string unitId, UnitStatusUpdate updateInfo, CancellationToken cancellationToken);
        Task<string> DispatchUnitToIncidentAsync(ICadIncidentKey incidentKey, string unitId, CancellationToken cancellationToken);
        /// <summary>
        /// Unlike the other calls that change something, this one returns only completion. It takes
        /// the whole set of monitor area keys in one call.
        /// </summary>
        Task SetMonitorAreasAsync(ICollection<string> monitorAreaKeys, CancellationToken cancellationToken);
        /// <summary>
        /// This is asynchronous despite lacking the Async suffix. It returns the generated number
        /// for the given incident as a string.
        /// </summary>
        Task<string> GenerateReportNumber(ICadIncidentKey incidentKey, CancellationToken cancellationToken);
        Task<string> CreateIncidentAsync(CreateIncidentRequest request, CancellationToken cancellationToken);
        Task<string> UpdateIncidentTypeAsync(ICadIncidentKey incidentKey, IncidentTypeUpdate body, CancellationToken cancellationToken);
        Task<string> UpdateIncidentAddressAsync(ICadIncidentKey incidentKey, Core.GatewayClients.Generated.Cad.Address body, CancellationToken cancellationToken);
        Task<string> AddSubjectAsync(ICadIncidentKey incidentKey, Subject body, CancellationToken cancellationToken);
        Task<string> UpdateSubjectAsync(ICadIncidentKey incidentKey, Subject body, CancellationToken cancellationToken);
        Task<string> DeleteSubjectAsync(ICadIncidentKey incidentKey, string subjectId, CancellationToken cancellationToken);
        Task<string> AddVehicleAsync(ICadIncidentKey incidentKey, InvolvedVehicle body, CancellationToken cancellationToken);
        Task<string> UpdateVehicleAsync(ICadIncidentKey incidentKey, InvolvedVehicle body, CancellationToken cancellationToken);
        Task<string> DeleteVehicleAsync(ICadIncidentKey incidentKey, string vehicleId, CancellationToken cancellationToken);
    }
}
