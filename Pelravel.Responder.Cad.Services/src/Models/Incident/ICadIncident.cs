/*
 * Full incident model: identity, priority, code-table values, nature, location, hazards, assigned
 * units, comments, people, vehicles, dispositions and previous incidents, plus flags for how it
 * relates to the current unit and what the user may do. It is filterable, subscribable and
 * summarised, and pending edits go through its Transactions object.
 */
using Pelravel.Responder.Cad.Services.Models.Hazards;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Cad.Services.UnitLocations;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using System;

namespace Pelravel.Responder.Cad.Services.Models.Incident;

public interface ICadIncident : ICadSummarisedEntity, IFilterable
{
    bool IsActive { get; }
    bool IsSubscribedOrCurrent { get; }
    string? IncidentNumber { get; }
    string? ReportNumber { get; }
    string? ETag { get; }
    DateTimeOffset? Created { get; }
    ICadIncidentPriority Priority { get; }
    Code? Agency { get; }
    Code? Status { get; }
    Code? Beat { get; }
    Code? Area { get; }
    IRFV2? CurrentIrf { get; }
    DateTimeOffset? WhenStatusDeclared { get; }
    ICadPremiseHazards Hazards { get; }
    ICadIncidentNature Nature { get; }
    ICadIncidentLocation Location { get; }
    IIconDefinition? Icon { get; }
    ICadIncidentAssignedUnits AssignedUnits { get; }
    ICadIncidentPreviousIncidents PreviousIncidents { get; }
    /// <summary>
    /// IncidentDispatchKey pairs an incident id with an optional dispatch id; the plain IncidentId
    /// is also exposed on its own.
    /// </summary>
    ICadIncidentKey IncidentDispatchKey { get; }
    string IncidentId { get; }
    ICadIncidentComments Comments { get; }
    ICadIncidentInvolvedPeople InvolvedPeople { get; }
    ICadIncidentInvolvedVehicles InvolvedVehicles { get; }
    ICadIncidentDispositions Dispositions { get; }
    bool IsAssignedToCurrent { get; }
    bool IsStackedForCurrent { get; }
    bool IsInMonitoredAreas { get; }
    bool IsMyIncident { get; }
    bool IsPreviousIncident { get; }
    bool CanEdit { get; }
    bool CanComment { get; }
    bool CanSelfAssign { get; }

    /// <summary>
    /// Produces an IncidentTypeUpdate DTO for editing, separate from the form-based DTOs.
    /// </summary>
    IncidentTypeUpdate ToIncidentEditDto();
    bool HasReportNumber();
    IPendingIncidentTransactions Transactions { get; }

    CadIncidentRelationship Relationship { get; }
}
