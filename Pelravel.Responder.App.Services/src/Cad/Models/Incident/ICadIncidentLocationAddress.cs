/*
 * Filterable address of an incident location, holding free text, place parts, a verification flag
 * and an optional coordinate. DisplayText and FullText are separate properties, and GetDto
 * converts the address into the streaming Address type.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentLocationAddress : IFilterable
{
    string FullText { get; }
    string Description { get; }
    string Floor { get; }
    string Building { get; }
    string CrossStreet { get; }
    bool IsVerified { get; }
    /// <summary>
    /// Location may be null, so map or routing code must handle an address without a point.
    /// </summary>
    GeoCoordinate? Location { get; }
    string DisplayText { get; }
    string State { get; }
    string City { get; }
    string Zip { get; }
    string CommonPlace { get; }

    Address GetDto();
}
