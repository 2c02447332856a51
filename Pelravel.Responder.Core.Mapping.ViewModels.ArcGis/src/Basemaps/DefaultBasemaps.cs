/*
 * Lists the three built-in basemaps that the provider appends after service and package basemaps:
 * Streets for light mode, StreetsNight for dark mode and Imagery for both modes.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;

public static class DefaultBasemaps
{
    /// <summary>
    /// Each property below builds a new instance on every read, so every enumeration yields new
    /// objects. The provider keeps a single set by copying the sequence into its list once.
    /// </summary>
    public static IEnumerable<BaseMapViewModel> Defaults
    {
        get
        {
            yield return Streets;
            yield return StreetsNight;
            yield return Imagery;
        }
    }

    public static BaseMapViewModel Streets =>
        new BaseMapViewModel { Model = DefaultBasemap.Streets, TileType = MapTileType.Street, DisplayMode = MapDisplayMode.Light };

    public static BaseMapViewModel StreetsNight =>
        new BaseMapViewModel { Model = DefaultBasemap.StreetsNight, TileType = MapTileType.Street, DisplayMode = MapDisplayMode.Dark };

    public static BaseMapViewModel Imagery =>
        new BaseMapViewModel { Model = DefaultBasemap.Imagery, TileType = MapTileType.Imagery, DisplayMode = MapDisplayMode.Both };
}
