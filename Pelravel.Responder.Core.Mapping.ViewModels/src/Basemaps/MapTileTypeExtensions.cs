using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;

/// <summary> Extension methods for the map tile types </summary>
public static class MapTileTypeExtensions
{
    /// <summary> Returns true if the map tile can switch between a dark and light mode </summary>
    public static bool IsLightDarkSwitchable(this MapTileType tileType) => tileType == MapTileType.Street;
}
