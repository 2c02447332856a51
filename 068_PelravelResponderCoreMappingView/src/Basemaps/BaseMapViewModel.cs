/*
 * Wraps an IBasemap with the tile type and display mode that the provider uses for filtering and
 * switching. The name and thumbnail are read through from the model.
 */
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;

public class BaseMapViewModel : BaseViewModel, IBaseMapViewModel
{
    public string ThumbnailUrl => Model.ThumbnailUrl;

    public string DisplayName => Model.DisplayName;

    public MapTileType TileType { get; init; }
    
    public MapDisplayMode DisplayMode { get; init; }
    
    public IBasemap Model { get; init; }
}
