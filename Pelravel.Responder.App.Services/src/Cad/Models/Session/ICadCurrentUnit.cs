/*
 * The session's current unit: a call sign, plus an optional ICadUnit and an optional UnitHandle.
 */
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Cad.Models.Session;

public interface ICadCurrentUnit
{
    string CallSign { get; }
    ICadUnit? Unit { get; }
    UnitHandle? Handle { get; }
}
