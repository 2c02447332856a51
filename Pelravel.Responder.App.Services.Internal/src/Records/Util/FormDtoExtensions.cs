/*
 * Small accessors: one reads the form name from a form DTO's meta, and the other turns a created
 * location's latitude and longitude into a GeoCoordinate.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.App.Services.Internal.Records.Util;

public static class FormDtoExtensions
{
    public static string? GetFormName(this FormV3 formDto)
    {
        return formDto.Meta.FormName;
    }

    public static GeoCoordinate ToLocationValue(this CreatedLocation dtoLocation)
    {
        return new GeoCoordinate(dtoLocation.Latitude, dtoLocation.Longitude);
    }
}
