/*
 * Keeps a routing side panel in step with the map's routing controller. Initialize stores the map
 * context, subscribes to the controller's state changes and reads the current route once. Each
 * state change is sent through the UI dispatcher, where the route is read again and the panel
 * closes itself if the route is gone. Closing ends the route and publishes a message asking the
 * tab host to close this detail. Initialize must run before any other member, because every path
 * goes through the stored map context.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Messages;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Models;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System;
using System.Threading;

namespace Pelravel.Responder.App.ViewModels.Cad.Mapping.Routing
{
   public class MapRoutingViewModel : BaseLoggingViewModel, IParameterizedViewModel<IMapContext>, ITabDetail, IDestructible
   {
      private LoggingActionCommand _closeCommand;

      private IMapContext _mapContext;
      private IMapRoutingViewModel _currentRoute;

      public MapRoutingViewModel(ILogger<MapRoutingViewModel> logger, IUiContext uiContext) : base(logger, uiContext) { }

      public IMapRoutingViewModel CurrentRoute
      {
         get => _currentRoute;
         private set => SetProperty(ref _currentRoute, value);
      }

      public void Initialize(IMapContext mapContext)
      {
         _mapContext = mapContext;
         _mapContext.Controller.RoutingController.StateChange += RoutingControllerOnStateChange;
         UpdateCurrentRoute();
      }

      /// <summary>
      /// Created on first access and cached, so bindings always receive the same command instance.
      /// </summary>
      public LoggingActionCommand CloseCommand => _closeCommand ??= CreateCommand(UserAction.CloseRoutingPanel, Close);

      /// <summary>
      /// Ends the route before publishing the close message; this runs both from the close command
      /// and when UpdateCurrentRoute finds no route.
      /// </summary>
      public void Close()
      {
         _mapContext.Controller.RoutingController.EndRoute();
         _uiContext.Messenger.Publish(CloseTabDetailMessage.CloseTab(this));
      }


      private void RoutingControllerOnStateChange(object sender, EventArgs e)
      {
         // Ensure these events are handled on the UI thread
         _uiContext.DispatchService.InvokeAsync(UpdateCurrentRoute
                                              , CancellationToken.None);
      }

      /// <summary>
      /// Called once from Initialize and afterwards through the dispatcher on every routing state
      /// change.
      /// </summary>
      private void UpdateCurrentRoute()
      {
         // This assumes that when we are closing the route (before the end of the route) then that should be handled by the UI (the close routing panel button) instead of this
         CurrentRoute = _mapContext.Controller.RoutingController.CurrentRoute;
         if (CurrentRoute == null)
         {
            // The route has likely ended
            Close();
         }
      }

      private bool IsNavigating() => _mapContext.Controller.RoutingController.CurrentRoute?.State == RoutingState.Navigating;

      /// <summary>
      /// Unsubscribes first, so a later state change cannot run UpdateCurrentRoute and call Close
      /// on this already closed panel.
      /// </summary>
      public void OnDetailsClosed()
      {
         Destroy();

         // If navigation is in progress at the time the map is closed then don't close the route
         // The routing process will be shut down when the UI is closed
         if (!IsNavigating())
         {
            _mapContext.Controller.RoutingController.EndRoute();
         }
      }

      public void Destroy()
      {
         _mapContext.Controller.RoutingController.StateChange -= RoutingControllerOnStateChange;
      }
   }
}
