/*
 * The booked unit for a session: call sign, unit model and gateway UnitHandle.
 */
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Models.Session;

public interface ICadCurrentUnit
{
    string CallSign { get; }
    ICadUnit Unit { get; }
    UnitHandle Handle { get; }
}
