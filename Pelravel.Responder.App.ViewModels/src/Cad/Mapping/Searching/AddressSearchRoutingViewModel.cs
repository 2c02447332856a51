/*
 * Directions page. On navigation it reads the "Details" address, starts a route to its location
 * through the routing controller and exposes that controller's current route. It refreshes the
 * route on every StateChange, on the UI thread. If the address has no location, it navigates back
 * instead. Destroy unsubscribes and clears the route, but does not end it.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.Mapping.ViewModels.Properties;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Cad.Mapping.Searching
{
    public class AddressSearchRoutingViewModel : BaseAddressSearchViewModel
    {
        private IMapRoutingViewModel _currentRoute;

        public AddressSearchRoutingViewModel(ILogger<AddressSearchRoutingViewModel> logger, IUiContext uiContext) : base(logger, uiContext) { }

        public override string Title => Resources.Map_Directions;

        /// <summary>
        /// The current route
        /// </summary>
        public IMapRoutingViewModel CurrentRoute
        {
            get => _currentRoute;
            private set => SetProperty(ref _currentRoute, value);
        }

        /// <inheritdoc/>
        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            // The subscription comes before ShowDirections, so state changes raised while the
            // route starts are also caught.
            MapContext.Controller.RoutingController.StateChange += RoutingControllerOnStateChange;
            var details = p.Get<AddressFieldValueViewModel>("Details");
            ShowDirections(details);
        }

        private void ShowDirections(AddressFieldValueViewModel model)
        {
            if (model.Location is { } location)
            {
                // The request pairs the address's FullAddress text with its coordinates.
                var request = new NavigationRequest(model.FullAddress, location);

                MapContext.Controller.RoutingController.StartRoute(request);
                // The route is read right away; later changes arrive through
                // RoutingControllerOnStateChange.
                CurrentRoute = MapContext.Controller.RoutingController.CurrentRoute;
            }
            else
            {
                // Without a location no route can be requested, so the page steps back.
                GoBack();
            }
        }

        private void RoutingControllerOnStateChange(object sender, EventArgs e)
        {
            // StateChange can fire off the UI thread, so the read of CurrentRoute is dispatched
            // there.
            _ = _uiContext.DispatchService.InvokeAsync(UpdateCurrentRoute);
        }

        private void UpdateCurrentRoute()
        {
            CurrentRoute = MapContext.Controller.RoutingController.CurrentRoute;
        }

        /// <inheritdoc/>
        public override void Destroy()
        {
            base.Destroy();
            // The route is not ended here. The detail page's OnNavigatedBack or the root's Destroy
            // does that.
            MapContext.Controller.RoutingController.StateChange -= RoutingControllerOnStateChange;
            CurrentRoute = null;
        }
    }
}
