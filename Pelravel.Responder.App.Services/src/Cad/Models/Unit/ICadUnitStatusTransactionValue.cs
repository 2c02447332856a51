/*
 * Unit status change transaction value: the from and to statuses, the UnitStatusUpdate payload,
 * and an incident that may be null.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Statuses;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Cad.Models.Unit;

public interface ICadUnitStatusTransactionValue : ICadUnitTransactionValue
{
    ICadIncident? AssignedIncident { get; }
    ICategorizedUnitStatus FromStatus { get; }
    ICategorizedUnitStatus ToStatus { get; }
    UnitStatusUpdate UpdateInfo { get; }
}
