/*
 * Builds a fixed list of basemap view models once, at construction. It then answers which entries
 * fit a display mode and which entry to select after a change. The list holds, in order, service
 * basemaps, basemaps from a loaded offline package and the three built-in defaults. That order
 * decides what each FirstOrDefault call picks.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Mapping.Services.Offline;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;

public class BasemapProvider : IBasemapProvider
{
    private readonly IReadOnlyCollection<BaseMapViewModel> _availableBasemaps;

    public BasemapProvider(
        IBasemapService basemapService,
        IOfflineMapManager offlineMapManager,
        ISpecService specService)
    {
        var availableBasemaps = new List<BaseMapViewModel>();

        if (basemapService.IsFeatureEnabled)
        {
            // Only supported service basemaps are taken, and only when the feature is enabled. The
            // group is reversed, so the last basemap the service returns comes first.
            availableBasemaps.AddRange(basemapService.GetBasemaps()
                .Where(m => m.IsSupported)
                .Select(ToBaseMapViewModel)
                .Reverse());
        }

        // Package basemaps are offered only when a package is loaded and the spec sets UseBaseMap.
        if (offlineMapManager.LoadedMap != null && specService.AvailableSpec.Gis.MobileMapPackage.UseBaseMap)
        {
            availableBasemaps.AddRange(offlineMapManager.LoadedMap.Basemaps
                .Select(ToBaseMapViewModel)
                .Reverse());
        }

        // The defaults come last, so a service or package entry wins over Imagery when the
        // fallback looks for the first Both entry.
        availableBasemaps.AddRange(DefaultBasemaps.Defaults.ToList());
            
        _availableBasemaps = availableBasemaps;
    }

    public IReadOnlyCollection<IBaseMapViewModel> GetBaseMapsForMode(MapDisplayMode mode)
    {
        // Entries marked Both appear in every mode. For example, in Dark mode the defaults give
        // StreetsNight and Imagery but not Streets.
        return _availableBasemaps.Where(x => Equals(x.DisplayMode, mode) || x.DisplayMode == MapDisplayMode.Both).ToList();
    }

    public IBaseMapViewModel GetSelectedBaseMapForMode(IBaseMapViewModel current, MapDisplayMode mode)
    {
        // With no current selection, the first entry made for the mode wins, then the first Both
        // entry. The result is null if the list has neither.
        if (current == null)
        {
            var selected = _availableBasemaps.FirstOrDefault(x => x.DisplayMode == mode);
                
            return selected ?? _availableBasemaps.FirstOrDefault(x => x.DisplayMode == MapDisplayMode.Both);
        }
        if (current.TileType.IsLightDarkSwitchable())
        {
            // The entry with the same tile type in the new mode is taken. If none exists, the
            // first Both entry is used.
            var selected = _availableBasemaps.FirstOrDefault(x => x.TileType == current.TileType && x.DisplayMode == mode);

            return selected ?? _availableBasemaps.FirstOrDefault(x => x.DisplayMode == MapDisplayMode.Both);
        }
        else
        {
            // A selection whose tile type is not switchable is kept, whatever the mode.
            return current;
        }
    }

    /// <summary>
    /// Service and package basemaps get the Unknown tile type and Both, so they are listed in
    /// either mode.
    /// </summary>
    private static BaseMapViewModel ToBaseMapViewModel(IBasemap basemap)
    {
        return new BaseMapViewModel
        {
            TileType = MapTileType.Unknown,
            DisplayMode = MapDisplayMode.Both,
            Model = basemap
        };
    }
}
