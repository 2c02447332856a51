/*
 * Defines the built-in Esri style basemaps. Each one carries an EsriId that BasemapFactory turns
 * into a BasemapStyle, a pack URI thumbnail from the views assembly and a localized display name.
 */
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.ViewModels.Properties;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;

public class DefaultBasemap : IBasemap
{
    /// <summary>
    /// The private constructor limits instances to the static properties below, and every instance
    /// counts as supported.
    /// </summary>
    private DefaultBasemap()
    {
        IsSupported = true;
    }
    
    public string EsriId { get; init; }
    
    public string ThumbnailUrl { get; init; }
    
    public string DisplayName { get; init; }
        
    public bool IsSupported { get; init; }

    public static DefaultBasemap Streets => new()
    {
        EsriId = "arcgis-streets",
        ThumbnailUrl = "pack://application:,,,/Pelravel.Responder.Core.Mapping.Views;component/Resources/Tiles/MapTiles_Streets.png",
        DisplayName = Resources.Map_StreetsBasemap
    };

    /// <summary>
    /// StreetsNight reuses the Streets display name, so a basemap preference saved by that name
    /// selects Streets in light mode and StreetsNight in dark mode.
    /// </summary>
    public static DefaultBasemap StreetsNight => new()
    {
        EsriId = "arcgis-streets-night",
        ThumbnailUrl = "pack://application:,,,/Pelravel.Responder.Core.Mapping.Views;component/Resources/Tiles/MapTiles_StreetsNight.png",
        DisplayName = Resources.Map_StreetsBasemap
    };

    public static DefaultBasemap Imagery => new()
    {
        EsriId = "arcgis-imagery",
        ThumbnailUrl = "pack://application:,,,/Pelravel.Responder.Core.Mapping.Views;component/Resources/Tiles/MapTiles_Imagery.png",
        DisplayName = Resources.Map_ImageryBasemap
    };
}
