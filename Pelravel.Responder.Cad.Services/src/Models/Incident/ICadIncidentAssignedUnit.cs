/*
 * One unit's assignment on an incident: primary flag, call sign, agency key and alias, status and
 * category codes with the time the status was declared, and the linked unit model, which may be
 * null. ContentChanged reports changes to this entry.
 */
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using System;

namespace Pelravel.Responder.Cad.Services.Models.Incident;

public interface ICadIncidentAssignedUnit : IFilterable
{
    event EventHandler? ContentChanged;
    bool IsPrimary { get; }
    string CallSign { get; }
    string? AgencyKey { get; }
    string? AgencyAlias { get; }
    DateTimeOffset? WhenStatusDeclared { get; }
    Code? Status { get; }
    Code? StatusCategory { get; }
    Code? Agency { get; }
    ICadUnit? Unit { get; }
}
