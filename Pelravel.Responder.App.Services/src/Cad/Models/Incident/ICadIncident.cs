/*
 * Contract for a dispatch incident as the client sees it. It joins the shared entity, summary,
 * subscription, entity-source and filter contracts, and hangs every part of the incident off one
 * object: hazards, nature, location, assigned and historic units, comments, involved people and
 * vehicles, dispositions and previous incidents. Consumers watch ModelChanged for updates and
 * classify the incident through the IsMy flags and Relationship. Edits go through Transactions,
 * and ToIncidentEditDto supplies the incident as an edit payload.
 */
using Pelravel.Responder.App.Services.Cad.Models.Hazards;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.UnitLocations;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services.Permissions.Cad;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncident : ICadSummarisedEntity, ICadEntity, ICadSubscribable, IEntitySource, IFilterable
{
    event EventHandler ModelChanged;
    
    bool IsPopulated { get; }
    bool IsSubscribedOrCurrent { get; }

    string IncidentNumber { get; }
    ICadIncidentReportNumbers ReportNumbers { get; }

    /// <summary>
    /// This etag versions the incident itself; Hazards, Comments and PreviousIncidents each carry
    /// their own etag.
    /// </summary>
    string ETag { get; }

    DateTimeOffset? Created { get; }

    ICadIncidentPriority Priority { get; }

    Code Agency { get; }
    Code Status { get; }
    Code Source { get; }
    string StatusCategory { get; }
    
    Code Beat { get; }
    Code Area { get; }

    IRFV2 CurrentIrf { get; }

    DateTimeOffset? WhenStatusDeclared { get; }

    ICadPremiseHazards Hazards { get; }
    ICadIncidentNature Nature { get; }
    ICadIncidentLocation Location { get; }
    IIconDefinition Icon { get; }
    ICadIncidentAssignedUnits AssignedUnits { get; }
    ICadIncidentUnits Units { get; }
    ICadIncidentPreviousIncidents PreviousIncidents { get; }

    /// <summary>
    /// The dispatch key, IncidentId and IncidentNumber are separate identifiers and are not
    /// interchangeable.
    /// </summary>
    ICadIncidentKey IncidentDispatchKey { get; }

    string IncidentId { get; }

    ICadIncidentComments Comments { get; }

    ICadIncidentInvolvedPeople InvolvedPeople { get; }
    ICadIncidentInvolvedVehicles InvolvedVehicles { get; }

    ICadIncidentDispositions Dispositions { get; }
    
    bool IsMyCurrent { get; }
    bool IsMyStacked { get; }
    bool IsMyIncident { get; }
    bool IsMyRecent { get; }
    bool IsMyRecentOrCurrent { get; }

    ICadIncidentInfo IncidentInfo { get; }
    bool IsPreviousIncident { get; }

    ICadIncidentPermissions Permissions { get; }
    /// <summary>
    /// Sortable counterpart of the IsMy flags; ordering by it puts current before stacked before
    /// other.
    /// </summary>
    CadIncidentRelationship Relationship { get; }

    /// <summary>
    /// Maps the incident into an IncidentTypeUpdate, the payload type for detail edits.
    /// </summary>
    IncidentTypeUpdate ToIncidentEditDto();

    IPendingIncidentTransactions Transactions { get; }

    /// <summary>
    /// Each first-unit milestone time is nullable and may be absent.
    /// </summary>
    DateTimeOffset? WhenFirstUnitArrived { get; }
    DateTimeOffset? WhenFirstUnitEnrouted { get; }
    DateTimeOffset? WhenFirstUnitDispatched { get; }
    DateTimeOffset? WhenFirstUnitAssigned { get; }
    DateTimeOffset? WhenUpdated { get; }
    bool IsClosed { get; }
}
