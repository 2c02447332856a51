/*
 * Translates an IBasemap's EsriId string into the Esri BasemapStyle enum, so that a basemap can be
 * built from a built-in style. Matching is exact and case-sensitive. Any id outside the listed
 * names, including null or empty, falls to the default case and throws ArgumentException.
 */
using System;
using Esri.ArcGISRuntime.Mapping;
using Pelravel.Responder.Core.Mapping.Services.Basemap;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;

public static class BasemapExtensions
{
    /// <summary>
    /// BasemapFactory calls this for every model whose EsriId is not empty, and passes the returned
    /// style to the Basemap constructor.
    /// </summary>
    public static BasemapStyle ToBasemapStyle(this IBasemap basemap)
    {
        // Each case pairs one id with one style; for example, "arcgis-streets-night" gives
        // ArcGISStreetsNight. An id with no case here cannot be built as a style basemap.
        switch (basemap.EsriId)
        {
            case "arcgis-streets":
                return BasemapStyle.ArcGISStreets;
            case "arcgis-imagery":
                return BasemapStyle.ArcGISImagery;
            case "arcgis-streets-night":
                return BasemapStyle.ArcGISStreetsNight;
            case "arcgis-streets-relief":
                return BasemapStyle.ArcGISStreetsRelief;
            case "arcgis-terrain":
                return BasemapStyle.ArcGISTerrain;
            case "arcgis-navigation":
                return BasemapStyle.ArcGISNavigation;
            case "arcgis-navigation-night":
                return BasemapStyle.ArcGISNavigationNight;
            case "arcgis-topographic":
                return BasemapStyle.ArcGISTopographic;
            case "arcgis-community":
                return BasemapStyle.ArcGISCommunity;
            case "arcgis-imagery-standard":
                return BasemapStyle.ArcGISImageryStandard;
            // The osm- ids select the OpenStreetMap styles of the same enum.
            case "osm-streets":
                return BasemapStyle.OSMStreets;
            case "osm-streets-relief":
                return BasemapStyle.OSMStreetsRelief;
            case "osm-standard":
                return BasemapStyle.OSMStandard;
            case "osm-standard-relief":
                return BasemapStyle.OSMStandardRelief;
            case "osm-light-gray":
                return BasemapStyle.OSMLightGray;
            case "osm-dark-gray":
                return BasemapStyle.OSMDarkGray;
            case "arcgis-charted-territory":
                return BasemapStyle.ArcGISChartedTerritory;
            case "arcgis-light-gray":
                return BasemapStyle.ArcGISLightGray;
            case "arcgis-dark-gray":
                return BasemapStyle.ArcGISDarkGray;
            case "arcgis-colored-pencil":
                return BasemapStyle.ArcGISColoredPencil;
            case "arcgis-midcentury":
                return BasemapStyle.ArcGISMidcentury;
            case "arcgis-modern-antique":
                return BasemapStyle.ArcGISModernAntique;
            case "arcgis-nova":
                return BasemapStyle.ArcGISNova;
            case "arcgis-oceans":
                return BasemapStyle.ArcGISOceans;
            case "arcgis-newspaper":
                return BasemapStyle.ArcGISNewspaper;
            // The message carries the unmatched id. When the basemap is built from
            // OnSelectedBasemapChanged, that method's catch block logs this exception.
            default:
                throw new ArgumentException($"Unknown map style {basemap.EsriId}");
        }
    }
}
