/*
 * Full unit model: agency and unit ids, call sign, status codes with the time the status was
 * declared, next status, last comment, area keys, assigned incidents, capabilities, equipment,
 * personnel and people, plus flags for the current unit and monitored areas. It is summarised,
 * subscribable, located and filterable.
 */
using Pelravel.Responder.Cad.Services.Models.Hazards;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Cad.Services.Models.Statuses;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Models.Unit;

public interface ICadUnit : ICadSummarisedEntity, ICadLocationEntity, IFilterable
{
    string AgencyKey { get; }
    string UnitId { get; }
    string? CallSign { get; }
    string? Description { get; }
    string? ETag { get; }
    Code? Status { get; }
    Code? StatusCategory { get; }
    Code? Agency { get; }
    ICategorizedUnitStatus? NextStatus { get; }
    DateTimeOffset? WhenStatusDeclared { get; }
    string? LastUnitComment { get; }
    IReadOnlyCollection<string> AreaKeys { get; }
    bool IsCurrent { get; }
    ICadUnitAssignedIncidents AssignedIncidents { get; }
    IReadOnlyCollection<ICadUnitCapability> Capabilities { get; }
    IReadOnlyCollection<ICadUnitEquipment> Equipment { get; }
    IReadOnlyCollection<ICadUnitPersonnel> Personnel { get; }
    ICadUnitPeople People { get; }
    /// <summary>
    /// Unlike the other members declared here, this one has a setter, so callers can change whether
    /// the unit counts as assigned alongside the current unit.
    /// </summary>
    bool IsAssignedWithCurrent { get; set; }
    bool IsInMonitoredAreas { get; }
}
