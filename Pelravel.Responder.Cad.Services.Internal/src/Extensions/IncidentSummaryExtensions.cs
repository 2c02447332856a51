/*
 * Builds a CadIncidentKey from an incident summary's handle key and dispatch key, passing null for
 * either part when the summary or its handle is null.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Extensions;

public static class IncidentSummaryExtensions
{
    public static CadIncidentKey GetIncidentKey(this Core.GatewayClients.Generated.Cad.IncidentSummary incident) =>
        new(incident?.IncidentHandle?.Key, incident?.IncidentHandle?.DispatchKey);
}
