/*
 * Builds the list of basemaps offered to the map and picks one that suits a display mode. The
 * constructor reads supported basemaps from the service when the feature is on, and falls back to
 * three built-in ArcGIS maps when it is off or yields nothing. Every service basemap is marked
 * Custom and Auto, so it qualifies for every mode. The two query methods then filter that fixed
 * list by display mode and tile type.
 */
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.Tiles;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;

public class BasemapProvider : IBasemapProvider
{
    /// <summary>
    /// Never null or empty after construction, and every possible content holds at least one Auto
    /// entry.
    /// </summary>
    private readonly IReadOnlyCollection<BaseMapViewModel> _availableBasemaps;

    public BasemapProvider(IBasemapService basemapService)
    {
        if (basemapService.IsFeatureEnabled)
        {
            // The service order is reversed, so the last basemap the service returns comes first.
            _availableBasemaps = basemapService.GetBasemaps()
                .Where(m => m.IsSupported).Select(ToBaseMapViewModel)
                .Reverse().ToList();
        }

        // Null means the feature is disabled; Count 0 means no basemap was supported.
        if (_availableBasemaps is null || _availableBasemaps.Count is 0)
            _availableBasemaps = GetDefaultBaseMaps().ToList();
    }

    /// <summary>
    /// Auto entries match any mode, so with service basemaps this returns the whole list.
    /// </summary>
    public IReadOnlyCollection<IBasemap> GetBaseMapsForMode(MapDisplayMode mode)
    {
        return
            [.. _availableBasemaps
                .Where(x => Equals(x.DisplayMode, mode) 
                    || x.DisplayMode == MapDisplayMode.Auto)];
    }

    public IBasemap GetSelectedBaseMapForMode(IBasemap current, MapDisplayMode mode)
    {
        if (current is BaseMapViewModel vm)
        {
            // A custom selection stays unchanged whatever the mode.
            if (vm.TileType is MapTileType.Custom)
                return current;

            // With defaults, Primary in Dark skips streets (Bright) and returns streets night;
            // Satellite in Bright reaches imagery because it is Auto.
            var ret = _availableBasemaps
                .FirstOrDefault(x => (x.TileType == vm.TileType 
                    && x.DisplayMode == mode) || x.DisplayMode == MapDisplayMode.Auto);
            return ret;
        }

        // With defaults, Bright gives streets, Dark gives streets night, and any other mode falls
        // through to imagery.
        return _availableBasemaps
            .FirstOrDefault(x => x.DisplayMode == mode 
                || x.DisplayMode == MapDisplayMode.Auto);
    }

    /// <summary>
    /// Tile type and display mode from the source are replaced, so converted maps are always Custom
    /// and Auto.
    /// </summary>
    private BaseMapViewModel ToBaseMapViewModel(IBasemap basemap) => new()
    {
        EsriId = basemap.EsriId,
        ThumbnailUrl = basemap.ThumbnailUrl,
        DisplayName = basemap.DisplayName,
        TileType = MapTileType.Custom,
        DisplayMode = MapDisplayMode.Auto,
        IsSupported = basemap.IsSupported,
        FullDto = basemap.FullDto,
    };

    /// <summary>
    /// Order matters: the selection methods take the first match, so the mode-specific entries
    /// precede the Auto one.
    /// </summary>
    private static IEnumerable<BaseMapViewModel> GetDefaultBaseMaps()
    {
        yield return new()
        {
            EsriId = "arcgis-streets",
            ThumbnailUrl = "pack://application:,,,/Pelravel.Responder.Core.Mapping.Views;component/Resources/Tiles/MapTiles_Streets.png",
            DisplayName = "Arcgis streets",
            TileType = MapTileType.Primary,
            DisplayMode = MapDisplayMode.Bright,
            IsSupported = true,
        };
        yield return new()
        {
            EsriId = "arcgis-streets-night",
            ThumbnailUrl = "pack://application:,,,/Pelravel.Responder.Core.Mapping.Views;component/Resources/Tiles/MapTiles_StreetsNight.png",
            DisplayName = "Arcgis streets night",
            TileType = MapTileType.Primary,
            DisplayMode = MapDisplayMode.Dark,
            IsSupported = true,
        };
        yield return new()
        {
            EsriId = "arcgis-imagery",
            ThumbnailUrl = "pack://application:,,,/Pelravel.Responder.Core.Mapping.Views;component/Resources/Tiles/MapTiles_Imagery.png",
            DisplayName = "Arcgis imagery",
            TileType = MapTileType.Satellite,
            DisplayMode = MapDisplayMode.Auto,
            IsSupported = true,
        };
    }
}
