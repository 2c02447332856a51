/*
 * Plans a route to a requested destination, shows it on the map and can hand it to a tracker for
 * turn-by-turn navigation. Initialize must run first so the graphics overlay is attached to the
 * map controller. PlanRouteAsync moves State through Calculating to Routing or Error. It
 * fills Route and Maneuvers, builds the route graphics and starts a simulation when one is
 * enabled. NavigateRoute creates a tracker that shares the same router and graphics. Ending a
 * route is only signalled through EndRouteRequested, and Destroy cancels planning and releases
 * everything this class created.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Colors;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Routing
{
   public class MapRoutingViewModel : BaseLoggingViewModel, IMapRoutingViewModelInternal
   {
      /// <summary>
      /// Theme colour names resolved through the light/dark mode. The past colours are plain
      /// transparent, so the travelled line and passed markers become invisible.
      /// </summary>
      private const string RouteFill = "accent-light-blue";
      private const string RouteStroke = "stroke-level-4";

      private readonly IRoutingService _routingService;
      private readonly IMapRouteSimulationService _routeSimulationService;
      private readonly ILightDarkModeViewModel _lightDarkMode;

      private readonly IParameterizedFactory _parameterizedFactory;

      private IMapControllerInternal _controller;

      private readonly Esri.ArcGISRuntime.UI.GraphicsOverlay _graphicsOverlay;
      private MapRouteGraphics _routeGraphic;

      public event EventHandler EndRouteRequested;

      public event EventHandler StateChanged;

      private RoutingState _state;
      private IRoute _route;
      private IRouter _router;
      private IReadOnlyList<IRouteManeuver> _maneuvers;

      private ActionCommandBase _navigateRouteCommand;
      private ActionCommandBase _endRouteCommand;

      private IMapTrackingViewModelInternal _tracker;

      /// <summary>
      /// Only the source of the latest planning run is kept.
      /// </summary>
      private CancellationTokenSource _cancellationSource;
      private bool _isDestroyed;

      public MapRoutingViewModel(
         ILogger<MapRoutingViewModel> logger,
         IUiContext uiContext,
         IRoutingService routingService,
         IMapRouteSimulationService routeSimulationService,
         ILightDarkModeViewModel lightDarkMode,
         IParameterizedFactory parameterizedFactory
      )
         : base(logger, uiContext)
      {
         _routingService = routingService;
         _routeSimulationService = routeSimulationService;
         _lightDarkMode = lightDarkMode;
         _parameterizedFactory = parameterizedFactory;

         _graphicsOverlay = new Esri.ArcGISRuntime.UI.GraphicsOverlay();
      }

      public void Initialize(IMapControllerInternal controller)
      {
         _controller = controller;
         // Inserted at index 0, ahead of any overlays the controller already holds.
         _controller.GraphicOverlays.Insert(0, _graphicsOverlay);
      }

      public RoutingState State
      {
         get => _state;
         private set
         {
            // StateChanged fires only when SetProperty reports that the value changed.
            if (SetProperty(ref _state, value))
            {
               StateChanged?.Invoke(this, EventArgs.Empty);
            }
         }
      }

      public IRoute Route
      {
         get => _route;
         private set
         {
            if (SetProperty(ref _route, value))
            {
               // Lets NavigateRouteCommand re-check CanNavigateRoute once a route arrives.
               _navigateRouteCommand?.RaiseCanExecuteChanged();
            }
         }
      }

      public IReadOnlyList<IRouteManeuver> Maneuvers
      {
         get => _maneuvers;
         private set => SetProperty(ref _maneuvers, value);
      }

      public IMapTrackingViewModel Tracker => _tracker;

      public ICommand NavigateRouteCommand =>
         _navigateRouteCommand ?? (_navigateRouteCommand = CreateCommand(UserAction.MapRouteNavigateStart, NavigateRoute, CanNavigateRoute));

      public ICommand EndRouteCommand =>
         _endRouteCommand ?? (_endRouteCommand = CreateCommand(UserAction.MapRouteNavigateEnd, EndRoute));

      public Task PlanRouteAsync(NavigationRequest navigationRequest)
      {
         // Starting a new plan cancels any earlier plan that is still solving.
         var cancellationToken = NewCancellationToken();
         return PlanRouteAsync(navigationRequest, cancellationToken);
      }

      private async Task PlanRouteAsync(NavigationRequest navigationRequest, CancellationToken token)
      {
         State = RoutingState.Calculating;

         _logger.LogInformation("Mapping: Start planning route");

         var stop = new RouteStop(navigationRequest.Destination) {Name = navigationRequest.DestinationName};
         var router = _routingService.CreateRouter(stop);

         var result = await router.SolveAsync(token);

         // A cancelled solve returns quietly and leaves State at Calculating, because a newer plan or
         // Destroy caused the cancellation. Any other error sets Error.
         if (result.IsError)
         {
            if (result.RouteError != RouteError.Cancelled)
            {
               _logger.LogInformation("Mapping: Error planning route");
               State = RoutingState.Error;
            }

            router.Dispose();
            return;
         }

         _logger.LogInformation("Mapping: Success planning route");

         // A route from an earlier plan is released and taken off the map before the new one.
         _router?.Dispose();
         _route?.Dispose();
         _routeGraphic?.Destroy();
         _graphicsOverlay.Graphics.Clear();

         // _router is set before Route, so when Route's setter raises CanExecuteChanged,
         // CanNavigateRoute already sees both values.
         _router = router;
         Route = result.Route;

         StartTrackingRouteIfEnabled(result.Route);

         // The first maneuver is left out of the list; for example, five maneuvers give a list of
         // four.
         Maneuvers = result.Route.Maneuvers.Skip(1).ToList();

         // The transparent past colours mean that, once tracking feeds travelled geometry in, the
         // travelled line and passed markers are hidden.
         _routeGraphic = new MapRouteGraphics(
            Route,
            new DynamicColorResource(_lightDarkMode, RouteFill),
            new DynamicColorResource(_lightDarkMode, RouteStroke),
            new DynamicColorResource(Color.Transparent),
            new DynamicColorResource(Color.Transparent)
         );

         // AddRange enumerates all four graphics, including the travelled line, which has no
         // geometry yet.
         _graphicsOverlay.Graphics.AddRange(_routeGraphic);

         State = RoutingState.Routing;

         //Do not await for the zoom so we return early and the UI can start to Render.
         _ = _controller.ViewpointControllerInternal.SetMapCenterAsync(result.Route.RouteGeometry);
      }

      private bool CanNavigateRoute()
      {
         return _router != null && Route != null;
      }

      public void NavigateRoute()
      {
         // Also checks _isDestroyed, so a command run after teardown creates no tracker.
         if (_router == null || Route == null || _isDestroyed)
         {
            return;
         }

         _logger.LogInformation("Mapping: Start navigating route");

         _tracker?.Destroy();
         _tracker = _parameterizedFactory.Create<IMapTrackingViewModelInternal, IMapControllerInternal>(_controller);
         // The tracker's end request takes the same path as the end command, through
         // EndRouteRequested.
         _tracker.EndTrackingRequested += (_, _) =>
         {
            EndRoute();
         };
         // The tracker receives the router and graphics built during planning, so it works on the
         // same route that is shown on the map.
         _tracker.StartNavigating(_router, _routeGraphic);
         RaisePropertyChanged(nameof(Tracker));

         State = RoutingState.Navigating;
      }

      /// <summary>
      /// Only raises the event; the owner decides to tear this view model down.
      /// </summary>
      public void EndRoute()
      {
         EndRouteRequested?.Invoke(this, EventArgs.Empty);
      }

      private void StartTrackingRouteIfEnabled(IRoute route)
      {
         if (_routeSimulationService.IsRouteSimEnabled)
         {
            _routeSimulationService.StartSimulation(route);
         }
      }

      private CancellationToken NewCancellationToken()
      {
         _cancellationSource?.Cancel();
         _cancellationSource = new CancellationTokenSource();
         return _cancellationSource.Token;
      }

      public void Destroy()
      {
         // Set first so that NavigateRoute refuses any later call.
         _isDestroyed = true;

         if (_cancellationSource != null)
         {
            _cancellationSource.Cancel();
            _cancellationSource.Dispose();
         }

         // StopSimulation is called even when no simulation was started.
         _routeSimulationService.StopSimulation();
         _tracker?.Destroy();

         _router?.Dispose();
         _route?.Dispose();
         _routeGraphic?.Destroy();
         // Removes the overlay added in Initialize, so Initialize must have run before Destroy.
         _controller.GraphicOverlays.Remove(_graphicsOverlay);
      }
   }
}
