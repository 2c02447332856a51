using System;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing
{
    /// <summary>
    /// Extension of <see cref="IMapRoutingViewModel"/>.
    /// </summary>
    public interface IMapRoutingViewModelInternal : IMapRoutingViewModel, IParameterized<IMapControllerInternal>,
        IDestructible
    {
        /// <summary>
        /// Raised when the End Route button has been clicked.
        /// </summary>
        event EventHandler EndRouteRequested;

        /// <summary>
        /// Calculate and display the route.
        /// </summary>
        /// <param name="navigationRequest">The request to plan a route for.</param>
        /// <returns>A <see cref="Task"/> to await.</returns>
        Task PlanRouteAsync(NavigationRequest navigationRequest);
    }
}
