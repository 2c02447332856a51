using System;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Core.Mapping.Services.Routing;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing
{
    /// <summary>
    /// Extension of <see cref="IMapTrackingViewModel"/>.
    /// </summary>
    public interface IMapTrackingViewModelInternal: IMapTrackingViewModel, IParameterized<IMapControllerInternal>,
        IDestructible
    {
        /// <summary>
        /// Raised when the End Route button has been clicked.
        /// </summary>
        event EventHandler EndTrackingRequested;

        /// <summary>
        /// Start following the route.
        /// </summary>
        /// <param name="router">The router to use.</param>
        /// <param name="graphics">Graphics for the route.</param>
        void StartNavigating(IRouter router, MapRouteGraphics graphics);
    }
}
