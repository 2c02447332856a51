/*
 * Stand-in for the ArcGIS Runtime map engine, which no package serves here: the built-in basemap
 * styles the program offers.
 */
namespace Esri.ArcGISRuntime.Mapping;

public enum BasemapStyle
{
    ArcGISImagery,
    ArcGISImageryStandard,
    ArcGISStreets,
    ArcGISStreetsNight,
    ArcGISStreetsRelief,
    ArcGISNavigation,
    ArcGISNavigationNight,
    ArcGISTerrain,
    ArcGISTopographic,
    ArcGISCommunity,
    ArcGISChartedTerritory,
    ArcGISLightGray,
    ArcGISDarkGray,
    ArcGISColoredPencil,
    ArcGISMidcentury,
    ArcGISModernAntique,
    ArcGISNova,
    ArcGISOceans,
    ArcGISNewspaper,
    OSMStandard,
    OSMStandardRelief,
    OSMStreets,
    OSMStreetsRelief,
    OSMLightGray,
    OSMDarkGray
}
