/*
 * Captures a unit status change at the moment it is requested: the unit, its assigned incident,
 * the status it is leaving and the categorized status the update asks for. All properties keep
 * what was read in the constructor.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Statuses;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Statuses;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public class CadUnitStatusTransactionValue : ICadUnitStatusTransactionValue
{
    public CadUnitStatusTransactionValue(ICadContextInternal context, ICadUnit cadUnit, UnitStatusUpdate updateInfo)
    {
        Unit = cadUnit;
        AssignedIncident = cadUnit.AssignedIncidents?.AssignedIncident?.Incident;
        UpdateInfo = updateInfo;

        // FromStatus stays null when the unit has no current status; ToStatus is looked up from
        // the requested status key.
        FromStatus = cadUnit.Status is not null
            ? new CategorizedUnitStatus(cadUnit.Status, cadUnit.StatusCategory)
            : null;

        ToStatus = context.CodedValueSource.GetCategorizedUnitStatus(updateInfo.StatusKey);
    }

    public ICadUnit Unit { get; }
    public ICadIncident? AssignedIncident { get; }
    public ICategorizedUnitStatus? FromStatus { get; }
    public ICategorizedUnitStatus? ToStatus { get; }
    public UnitStatusUpdate UpdateInfo { get; }
}
