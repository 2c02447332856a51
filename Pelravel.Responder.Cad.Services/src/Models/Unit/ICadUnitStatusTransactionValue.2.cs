/*
 * A unit transaction value for a status change, holding the categorized status before and after,
 * the update info that was sent and the incident assigned to the unit.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Statuses;
using Pelravel.Responder.Core.GatewayClients.Generated;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Models.Unit
{
    public interface ICadUnitStatusTransactionValue : ICadUnitTransactionValue
    {
        ICadIncident AssignedIncident { get; }
        ICategorizedUnitStatus FromStatus { get; }
        ICategorizedUnitStatus ToStatus { get; }
        UnitStatusUpdate UpdateInfo { get; }
    }
}
