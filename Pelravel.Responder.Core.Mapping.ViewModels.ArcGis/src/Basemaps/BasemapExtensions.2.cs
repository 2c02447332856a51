/*
 * Translates a basemap's EsriId string into the ArcGIS Runtime BasemapStyle enum, which
 * BasemapFactory uses to build built-in styles.
 */
using Esri.ArcGISRuntime.Mapping;
using Pelravel.Responder.Core.Mapping.Services.Basemap;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;

public static class BasemapExtensions
{
    public static BasemapStyle ToBasemapStyle(this IBasemap basemap)
    {
        // Matching is exact and case-sensitive: "arcgis-streets-night" yields
        // BasemapStyle.ArcGISStreetsNight, while "ArcGIS-Streets-Night" or any id without an arm
        // falls to the discard and throws ArgumentException naming the id. A null EsriId also
        // reaches the discard. Supporting a new style means adding an arm here; BasemapController
        // logs the exception when building a selection fails.
        return basemap.EsriId switch
        {
            "arcgis-streets" => BasemapStyle.ArcGISStreets,
            "arcgis-imagery" => BasemapStyle.ArcGISImagery,
            "osm-streets" => BasemapStyle.OSMStreets,
            "arcgis-streets-night" => BasemapStyle.ArcGISStreetsNight,
            "arcgis-streets-relief" => BasemapStyle.ArcGISStreetsRelief,
            "arcgis-terrain" => BasemapStyle.ArcGISTerrain,
            "arcgis-navigation" => BasemapStyle.ArcGISNavigation,
            "arcgis-navigation-night" => BasemapStyle.ArcGISNavigationNight,
            "arcgis-topographic" => BasemapStyle.ArcGISTopographic,
            "arcgis-community" => BasemapStyle.ArcGISCommunity,
            "arcgis-imagery-standard" => BasemapStyle.ArcGISImageryStandard,
            "osm-streets-relief" => BasemapStyle.OSMStreetsRelief,
            "osm-standard" => BasemapStyle.OSMStandard,
            "osm-standard-relief" => BasemapStyle.OSMStandardRelief,
            "osm-light-gray" => BasemapStyle.OSMLightGray,
            "osm-dark-gray" => BasemapStyle.OSMDarkGray,
            "arcgis-charted-territory" => BasemapStyle.ArcGISChartedTerritory,
            "arcgis-light-gray" => BasemapStyle.ArcGISLightGray,
            "arcgis-dark-gray" => BasemapStyle.ArcGISDarkGray,
            "arcgis-colored-pencil" => BasemapStyle.ArcGISColoredPencil,
            "arcgis-midcentury" => BasemapStyle.ArcGISMidcentury,
            "arcgis-modern-antique" => BasemapStyle.ArcGISModernAntique,
            "arcgis-nova" => BasemapStyle.ArcGISNova,
            "arcgis-oceans" => BasemapStyle.ArcGISOceans,
            "arcgis-newspaper" => BasemapStyle.ArcGISNewspaper,
            _ => throw new ArgumentException("Unknown map style " + basemap.EsriId)
        };
    }
}
