/*
 * Supplies shared default map icons, each created on first access and then reused, and converts a
 * DTO address with text coordinates into a GeoCoordinate.
 */
using System.Globalization;
using Pelravel.Responder.App.Services.Cad.UnitLocations;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

public static class CadUnitExtensions
{
    private static IIconDefinition s_defaultIcon;

    public static IIconDefinition DefaultIcon => s_defaultIcon ??= CreateDefaultIcon();

    private static IIconDefinition s_defaultPersonIcon;

    public static IIconDefinition DefaultPersonIcon => s_defaultPersonIcon ??= CreateDefaultPersonIcon();

    /// <summary>
    /// A null address gives null, and text that does not parse leaves that coordinate at 0, so
    /// "abc" and "12.5" give (0, 12.5).
    /// </summary>
    public static GeoCoordinate? ToGeoCoordinate(this Address_2 address)
    {
        if (address is not null)
        {
            double.TryParse(address.Latitude, NumberStyles.Float, CultureInfo.InvariantCulture, out double lat);
            double.TryParse(address.Longitude, NumberStyles.Float, CultureInfo.InvariantCulture, out double lon);

            return new GeoCoordinate(lat, lon);
        }

        return null;
    }

    /// <summary>
    /// Both defaults share one border and badge style and differ only in the glyph name.
    /// </summary>
    private static IIconDefinition CreateDefaultIcon()
    {
        return new IconDefinition("ic_in_app_incident_police", "#000000",
            IconBorderShape.Circle, "#a6abaf", false, null, false, IconBadgeShape.Circle, null, false);
    }

    private static IIconDefinition CreateDefaultPersonIcon()
    {
        return new IconDefinition("ic_record_person", "#000000",
            IconBorderShape.Circle, "#a6abaf", false, null, false, IconBadgeShape.Circle, null, false);
    }
}
