/*
 * Exposes the available basemaps and the selected one, which can be set to switch basemaps, and
 * announces changes of either.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;

public interface IBasemapController
{
    event EventHandler SelectedBaseMapChanged;

    event EventHandler AvailableBaseMapsChanged;

    IReadOnlyCollection<IBaseMapViewModel> Basemaps { get; }
    
    IBaseMapViewModel SelectedBasemap { get; set; }
}
