/*
 * Updates the logged-in unit: status changes, assignment to an incident and self-initiated
 * incidents. Each kind of operation has its own transaction value. CurrentTransactionType,
 * IsUpdateInProgress, HasError and DetailedError describe the shared state, and
 * CurrentUnitPendingTransactionChanged tells listeners to re-read them.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Cad.Services;

public interface ICurrentUnitUpdateService
{
    /// <summary>
    /// Raised when the pending transaction value changes
    /// </summary>
    event EventHandler CurrentUnitPendingTransactionChanged;

    /// <summary>
    /// The type of transaction in progress, or None if no transaction is in progress
    /// </summary>
    CadUnitPendingTransactionType CurrentTransactionType { get; }

    /// <summary>
    /// Indicates whether a unit update is in progress
    /// </summary>
    bool IsUpdateInProgress { get; }

    /// <summary>
    /// Indicates an error occurred updating our unit
    /// </summary>
    bool HasError { get; }

    /// <summary>
    /// The combined exception messages of the error that occurred, if we are in an error state
    /// </summary>
    string DetailedError { get; }

    /// <summary>
    /// One transaction value per operation kind; CurrentTransactionType tells which one is
    /// relevant.
    /// </summary>
    ICadUnitStatusTransactionValue CadUnitStatusTransactionValue { get; }
    ICadUnitAssignToIncidentTransactionValue CadUnitAssignToIncidentTransactionValue { get; }
    ICadUnitSelfInitiateTransactionValue CadUnitSelfInitiateTransactionValue { get; }

    /// <summary>
    /// Each call starts one transaction of the matching type.
    /// </summary>
    Task UpdateUnitStatusAsync(UnitStatusUpdate updateInfo);
    Task AssignToIncidentAsync(ICadIncident incident);
    Task SelfInitiateIncidentAsync(CreateIncidentRequestWithSearch request);
}
