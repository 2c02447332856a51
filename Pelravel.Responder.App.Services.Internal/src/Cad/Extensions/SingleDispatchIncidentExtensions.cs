/*
 * Builds a CadIncidentKey from an incident's own key and its dispatch's key. A null incident or
 * dispatch leaves those parts null.
 */
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Extensions;

public static class SingleDispatchIncidentExtensions
{
    public static CadIncidentKey GetIncidentKey(this SingleDispatchIncident? incident)
    {
        return new(incident?.Key, incident?.Dispatch?.Key);
    }
}
