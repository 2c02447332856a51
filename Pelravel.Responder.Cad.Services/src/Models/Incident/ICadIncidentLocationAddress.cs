/*
 * Filterable incident address: full text, a required description, floor, building, cross street,
 * common place, a verified flag and an optional coordinate. GetDto returns the streaming Address
 * DTO, the same type the address form works on.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.Cad.Services.Models.Incident
{
    public interface ICadIncidentLocationAddress : IFilterable
    {
        string? FullText { get; }
        string Description { get; }
        string? Floor { get; }
        string? Building { get; }
        string? CrossStreet { get; }
        bool IsVerified { get; }
        GeoCoordinate? Location { get; }
        string? CommonPlace { get; }
        Address GetDto();
    }
}
