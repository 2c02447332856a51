/*
 * Exposes the available basemaps and the selected one, which can be set to switch basemaps.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;

public interface IBasemapController
{
    IReadOnlyCollection<IBaseMapViewModel> Basemaps { get; }
    
    IBaseMapViewModel SelectedBasemap { get; set; }
}
