/*
 * Incident location with an optional key, an address, a jurisdiction given as beat, area and
 * sector keys, and conversion to the streaming Location DTO.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.Cad.Services.Models.Incident
{
    public interface ICadIncidentLocation : IFilterable
    {
        string? Key { get; }
        ICadIncidentLocationAddress Address { get; }
        ICadIncidentLocationJurisdiction Jurisdiction { get; }
        Location GetDto();
    }
}
