/*
 * The routing controller as the map controller creates and destroys it: a child controller that
 * receives the internal map controller.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing;

/// <summary>
/// Extension of <see cref="IMapRoutingController"/>.
/// </summary>
public interface IMapRoutingControllerInternal : IMapRoutingController, IBaseChildControllerInternal
{
}
