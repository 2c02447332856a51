/*
 * Holds one basemap entry for the IBasemap interface, with every property set only through object
 * initialisers, as BasemapProvider does for both service and built-in maps.
 */
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;
using Pelravel.Responder.Core.Mapping.ViewModels.Tiles;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;

public class BaseMapViewModel : ViewModelBase, IBasemap
{
    public string EsriId { get; init; }
    public string ThumbnailUrl { get; init; }
    public string DisplayName { get; init; }
    public MapTileType TileType { get; init; }
    public MapDisplayMode DisplayMode { get; init; }
    public bool IsSupported { get; init; }
    /// <summary>
    /// Left null for the built-in default basemaps, which set no DTO.
    /// </summary>
    public BasemapDto FullDto { get; init; }
}
