/*
 * Supplies basemaps per display mode and chooses which one to select for a mode, given the current
 * one.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;

public interface IBasemapProvider
{
    IReadOnlyCollection<IBaseMapViewModel> GetBaseMapsForMode(MapDisplayMode mode);

    IBaseMapViewModel GetSelectedBaseMapForMode(IBaseMapViewModel current, MapDisplayMode mode);
}
