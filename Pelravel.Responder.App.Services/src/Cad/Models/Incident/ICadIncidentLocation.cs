/*
 * An incident location with key, type, address, jurisdiction and display text, convertible through
 * GetDto to the streaming Location type.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentLocation : IFilterable
{
    string Key { get; }
    string Type { get; }
    ICadIncidentLocationAddress Address { get; }
    ICadIncidentLocationJurisdiction Jurisdiction { get; }
    string DisplayText { get; }

    Location GetDto();
}
