/*
 * Supplies the basemaps offered in a given map display mode, and picks which one to select in that
 * mode given the current choice, which may be null.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.ViewModels.Tiles;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Basemaps
{
    public interface IBasemapProvider
    {
        IReadOnlyCollection<IBasemap> GetBaseMapsForMode(MapDisplayMode mode);

        IBasemap? GetSelectedBaseMapForMode(IBasemap? current, MapDisplayMode mode);
    }
}
