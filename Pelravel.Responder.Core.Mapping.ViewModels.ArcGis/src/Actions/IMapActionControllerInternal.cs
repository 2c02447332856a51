/*
 * The map action controller as the map controller creates and destroys it: a child controller
 * that receives the internal map controller.
 */
using Pelravel.Responder.Core.Mapping.ViewModels.Actions;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Actions;

/// <summary>
/// Extension of <see cref="IMapActionController"/>.
/// </summary>
public interface IMapActionControllerInternal : IMapActionController, IBaseChildControllerInternal
{
}
