/*
 * Exposes the basemaps a user can choose from and the one currently selected, which may be null.
 */
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Basemaps
{
    public interface IBasemapController
    {
        public IReadOnlyCollection<IBasemap> Basemaps { get; }

        public IBasemap? SelectedBasemap { get; set; }
    }
}
