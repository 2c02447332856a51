/*
 * Builds a CadIncidentKey from a summary's handle key and dispatch key. A null summary or handle
 * gives a key with both parts null.
 */
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Extensions;

public static class IncidentSummaryExtensions
{
    public static CadIncidentKey GetIncidentKey(this IncidentSummary? incident)
    {
        return new CadIncidentKey(
            incident?.IncidentHandle?.Key,
            incident?.IncidentHandle?.DispatchKey);
    }
}
