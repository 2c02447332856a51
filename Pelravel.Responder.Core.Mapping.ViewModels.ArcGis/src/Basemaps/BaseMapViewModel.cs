/*
 * Wraps an IBasemap with the tile type and display mode that the provider uses for filtering and
 * switching. The id, name, thumbnail and support flag are read through from the model.
 */
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;

public class BaseMapViewModel : BaseViewModel, IBaseMapViewModel
{
    public string EsriId => Model.EsriId;

    public string ThumbnailUrl => Model.ThumbnailUrl;

    public string DisplayName => Model.DisplayName;

    public bool IsSupported => Model.IsSupported;

    public MapTileType TileType { get; init; }
    
    public MapDisplayMode DisplayMode { get; init; }
    
    public IBasemap Model { get; init; }
}
