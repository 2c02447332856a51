/*
 * Provides shared helpers for unit map data: turning an address DTO into a coordinate, and two
 * default icons that are built on first use and then reused.
 */
using System.Globalization;
using Pelravel.Responder.Cad.Services.UnitLocations;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

public static class CadUnitExtensions
{
    private static IIconDefinition s_defaultIcon;
    /// <summary>
    /// The ??= operator builds the icon on first access and keeps it in the static field for later
    /// calls.
    /// </summary>
    public static IIconDefinition DefaultIcon => s_defaultIcon ??= CreateDefaultIcon();
    
    private static IIconDefinition s_defaultPersonIcon;
    public static IIconDefinition DefaultPersonIcon => s_defaultPersonIcon ??= CreateDefaultPersonIcon();

    public static GeoCoordinate? ToGeoCoordinate(this Address_2 address)
    {
        // A null address gives null. A latitude or longitude that fails to parse becomes 0 instead
        // of throwing, so the pair "abc" and "12.5" yields (0, 12.5).
        return address != null
            ? new GeoCoordinate(double.TryParse(address.Latitude, NumberStyles.Float, CultureInfo.InvariantCulture, out var lat) ? lat : 0, double.TryParse(address.Longitude, NumberStyles.Float, CultureInfo.InvariantCulture, out var lon) ? lon : 0)
            : null;
    }

    private static IIconDefinition CreateDefaultIcon()
    {
        return new IconDefinition("ic_in_app_incident_police", "#000000", IconBorderShape.ROUND, "#a6abaf", false, null, false, IconBadgeShape.Hexagon, null, false);
    }

    private static IIconDefinition CreateDefaultPersonIcon()
    {
        return new IconDefinition("ic_record_person", "#000000", IconBorderShape.ROUND, "#a6abaf", false, null, false, IconBadgeShape.Hexagon, null, false);
    }
}
