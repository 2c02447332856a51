/*
 * Captures a unit status change at the moment it is constructed: the unit, its current assigned
 * incident, the status it is moving from, the status it is moving to, and the raw update. All
 * values are fixed at construction and do not follow later changes to the unit.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Statuses;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Statuses;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

public class CadUnitStatusTransactionValue : ICadUnitStatusTransactionValue
{
    public CadUnitStatusTransactionValue(ICadContextInternal context, ICadUnit cadUnit, UnitStatusUpdate updateInfo)
    {
        Unit            = cadUnit;
        // Null if the unit has no assigned incidents or no primary assignment.
        AssignedIncident = cadUnit.AssignedIncidents?.AssignedIncident?.Incident;
        UpdateInfo      = updateInfo;
        // A unit with no current status gets a null FromStatus instead of a categorized status
        // with empty values.
        FromStatus      = cadUnit.Status != null ? new CategorizedUnitStatus(cadUnit.Status, cadUnit.StatusCategory) : null;
        // The target status is resolved from the update's StatusKey through the context's coded
        // value source.
        ToStatus        = context.CodedValueSource.GetCategorizedUnitStatus(updateInfo.StatusKey);
    }

    public ICadUnit Unit { get; }

    public ICadIncident AssignedIncident { get; }

    public ICategorizedUnitStatus FromStatus { get; }

    public ICategorizedUnitStatus ToStatus { get; }

    public UnitStatusUpdate UpdateInfo { get; }
}
