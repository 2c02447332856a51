/*
 * Owns at most one route view model at a time and relays its state to listeners. StartRoute tears
 * down any current route, then creates a new view model through the factory with the map
 * controller, subscribes to it and starts planning. EndRoute unsubscribes from the view model,
 * destroys it and clears it. Both raise a property change for CurrentRoute and StateChange, and
 * the view model's own state changes are relayed as StateChange. Initialize also creates the
 * routing action, which Destroy releases.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing
{
   public class MapRoutingController : BaseChildController, IMapRoutingControllerInternal
   {
      private readonly IParameterizedFactory _parameterizedFactory;

      public event EventHandler StateChange;

      private IMapRoutingViewModelInternal _currentRoute;
      private MapRoutingAction _routingAction;

      public MapRoutingController(
         ILogger<MapRoutingController> logger,
         IUiContext uiContext,
         IParameterizedFactory parameterizedFactory
      )
         : base(logger, uiContext)
      {
         _parameterizedFactory = parameterizedFactory;
      }

      public override void Initialize(IMapControllerInternal controller)
      {
         base.Initialize(controller);

         _routingAction = _parameterizedFactory.Create<MapRoutingAction, IMapControllerInternal>(controller);
      }

      public IMapRoutingAction RoutingAction => _routingAction;

      public IMapRoutingViewModel CurrentRoute => _currentRoute;

      public void StartRoute(NavigationRequest navigationRequest)
      {
         EndRoute();

         _logger.LogInformation("Mapping: Starting route navigation");

         _currentRoute = _parameterizedFactory.Create<IMapRoutingViewModelInternal, IMapControllerInternal>(Controller);
         _currentRoute.EndRouteRequested += CurrentRouteOnEndRouteRequested;
         _currentRoute.StateChanged += CurrentRouteOnStateChanged;

         // Planning is not awaited, so CurrentRoute is published while it is still planning; later
         // progress arrives through StateChanged.
         _currentRoute.PlanRouteAsync(navigationRequest);

         RaisePropertyChanged(nameof(CurrentRoute));
         StateChange?.Invoke(this, EventArgs.Empty);
      }

      public void EndRoute()
      {
         // With no route this does nothing and raises no events, so StartRoute can call it
         // unconditionally.
         if (_currentRoute == null)
         {
            return;
         }

         _logger.LogInformation("Mapping: Ending route navigation");

         // The handlers are removed and the field is cleared, so the destroyed view model no
         // longer reaches this controller or its listeners.
         _currentRoute.EndRouteRequested -= CurrentRouteOnEndRouteRequested;
         _currentRoute.StateChanged -= CurrentRouteOnStateChanged;
         _currentRoute?.Destroy();
         _currentRoute = null;

         RaisePropertyChanged(nameof(CurrentRoute));
         StateChange?.Invoke(this, EventArgs.Empty);
      }

      /// <summary>
      /// The view model's end command only raises this event; the teardown happens here.
      /// </summary>
      private void CurrentRouteOnEndRouteRequested(object sender, EventArgs e)
      {
         EndRoute();
      }

      private void CurrentRouteOnStateChanged(object sender, EventArgs e)
      {
         StateChange?.Invoke(this, EventArgs.Empty);
      }

      public override void Destroy()
      {
         base.Destroy();

         EndRoute();
         _routingAction?.Destroy();
      }
   }
}
