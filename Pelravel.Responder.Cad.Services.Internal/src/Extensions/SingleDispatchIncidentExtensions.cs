/*
 * Builds a CadIncidentKey from a single-dispatch incident's key and its dispatch's key, passing
 * null for any missing part.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Extensions;

public static class SingleDispatchIncidentExtensions
{
    public static CadIncidentKey GetIncidentKey(this SingleDispatchIncident incident) =>
        new(incident?.Key, incident?.Dispatch?.Key);
}
