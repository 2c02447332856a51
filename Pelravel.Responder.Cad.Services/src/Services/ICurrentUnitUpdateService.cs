/*
 * Runs updates for the current unit against the gateway: status changes, assignment to an
 * incident, and self-initiated incidents. Each attempt exposes its transaction type, an
 * in-progress flag, an error flag and detailed error text. A single event fires when this pending
 * transaction changes. Three transaction value properties, one for each kind of update, hold that
 * update's details.
 */
using System;
using System.Threading.Tasks;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Services;

/// <summary>
/// None of the update methods accepts a cancellation token, so callers cannot cancel an update
/// through this interface.
/// </summary>
public interface ICurrentUnitUpdateService
{
    /// <summary>
    /// Event raised when the progress of the update transaction changes
    /// </summary>
    public event EventHandler CurrentUnitPendingTransactionChanged;
    
    /// <summary>
    /// The current type of transaction that is being attempted
    /// </summary>
    public CadUnitPendingTransactionType CurrentTransactionType { get; }
    
    /// <summary>
    /// Flag to indicate if the update manager is currently attempting an
    /// update
    /// </summary>
    public bool IsUpdateInProgress { get; }
    
    /// <summary>
    /// Flag to indicate if there was an error encountered while
    /// attempting the update
    /// </summary>
    public bool HasError { get; }

    /// <summary>
    /// A detailed message for any error that occurred during the update attempt
    /// </summary>
    public string DetailedError { get; }

    /// <summary>
    /// The information regarding a unit status update transaction
    /// </summary>
    public ICadUnitStatusTransactionValue CadUnitStatusTransactionValue { get; }
    
    /// <summary>
    /// The information regarding a unit assignment transaction
    /// </summary>
    public ICadUnitAssignToIncidentTransactionValue CadUnitAssignToIncidentTransactionValue { get; }

    /// <summary>
    /// The information regarding a self-initiate transaction
    /// </summary>
    public ICadUnitSelfInitiateTransactionValue CadUnitSelfInitiateTransactionValue { get; }

    /// <summary>
    /// Attempts to update the gateway of the unit's new status
    /// </summary>
    /// <param name="updateInfo">The update information for the unit status change</param>
    /// <returns>an awaitable task</returns>
    public Task UpdateUnitStatusAsync(UnitStatusUpdate updateInfo);

    /// <summary>
    /// Its details surface through CadUnitAssignToIncidentTransactionValue; like the other update
    /// methods, it returns a task to await for completion.
    /// </summary>
    public Task AssignToIncidentAsync(ICadIncident incident);
    
    /// <summary>
    /// Takes the same create request type as the incident creation service, and its details surface
    /// through CadUnitSelfInitiateTransactionValue.
    /// </summary>
    public Task SelfInitiateIncidentAsync(CreateIncidentRequestWithSearch request);
}
