/*
 * Single access point for the internal current session, the keyed incident and unit collections,
 * and the current CAD user.
 */
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Cad.Services.Models.Responses;
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Cad.Services.Models.SubscriptionInfo;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Collection;

public interface ICadRepository
{
    ICadCurrentSessionInternal CurrentSession { get; }

    ICadEntityCollection<Incident.CadIncident, string> Incidents { get; }

    ICadEntityCollection<Unit.CadUnit, string> Units { get; }

    /// <summary>
    /// Nullable, unlike the other members, so callers must handle there being no user.
    /// </summary>
    ICadCurrentUser? CurrentCadUser { get; }
}
