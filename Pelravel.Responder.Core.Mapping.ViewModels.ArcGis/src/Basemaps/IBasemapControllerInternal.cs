/*
 * The basemap controller as the map controller creates and destroys it: a child controller that
 * receives the internal map controller. Graphics layers read its selected basemap for their labels.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;

/// <summary>
/// Extension of <see cref="IBasemapController"/>.
/// </summary>
public interface IBasemapControllerInternal : IBasemapController, IBaseChildControllerInternal
{
}
