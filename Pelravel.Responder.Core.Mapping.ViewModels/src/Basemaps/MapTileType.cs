/*
 * Kind of basemap tiles; Unknown is the default value.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;

public enum MapTileType
{
    Unknown,
    Street,
    Imagery
}
