/*
 * A basemap tagged with the display mode and tile type it belongs to, over the basemap model it
 * reads through.
 */
using Pelravel.Responder.Core.Mapping.Services.Basemap;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;

public interface IBaseMapViewModel : IBasemap
{
    MapDisplayMode DisplayMode { get; }

    MapTileType TileType { get; }

    IBasemap Model { get; }
}
