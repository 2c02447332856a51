/*
 * Static helpers for unit map data: one turns an Address_2 DTO into a GeoCoordinate, and two icon
 * definitions are built on first use and kept in static fields for every later caller.
 */
using System.Globalization;
using Pelravel.Responder.Cad.Services.UnitLocations;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

public static class CadUnitExtensions
{
    /// <summary>
    /// Filled by the DefaultIcon getter on first read. The ??= check is not locked, so two threads
    /// reading it at the same time can each build an icon, and one of them wins.
    /// </summary>
    private static IIconDefinition s_defaultIcon;
    private static IIconDefinition s_defaultPersonIcon;
    
    //------------------------------------------------------------
    #region Properties
    //------------------------------------------------------------

    public static IIconDefinition DefaultIcon
    {
        get
        {
            // Every read after the first returns the same instance.
            return s_defaultIcon ??= CreateDefaultIcon();
        }
    }

    public static IIconDefinition DefaultPersonIcon
    {
        get
        {
            return s_defaultPersonIcon ??= CreateDefaultPersonIcon();
        }
    }

    #endregion
    //------------------------------------------------------------
    #region Methods
    //------------------------------------------------------------

    public static GeoCoordinate? ToGeoCoordinate(this Address_2 address)
    {
        if (address is not null)
        {
            // The TryParse results are ignored. A value that fails to parse leaves the out
            // variable at 0, so Latitude "abc" with Longitude "12.5" gives (0, 12.5), and a null
            // string also gives 0. InvariantCulture means the decimal separator is always '.'.
            double.TryParse(address.Latitude, NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude);
            double.TryParse(address.Longitude, NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude);

            // Null is returned only for a null address. Unparsable coordinates still produce a
            // coordinate.
            return new GeoCoordinate(latitude, longitude);
        }

        return null;
    }

    /// <summary>
    /// Both default icons share the same border, colours and badge settings and differ only in the
    /// icon name.
    /// </summary>
    private static IIconDefinition CreateDefaultIcon()
    {
        return new IconDefinition("ic_in_app_incident_police",
                                  "#000000",
                                  IconBorderShape.Circle,
                                  "#a6abaf",
                                  false,
                                  null,
                                  false,
                                  IconBadgeShape.None,
                                  null,
                                  false);
    }

    private static IIconDefinition CreateDefaultPersonIcon()
    {
        return new IconDefinition("ic_record_person",
                                  "#000000",
                                  IconBorderShape.Circle,
                                  "#a6abaf",
                                  false,
                                  null,
                                  false,
                                  IconBadgeShape.None,
                                  null,
                                  false);
    }

    #endregion
}
