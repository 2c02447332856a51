/*
 * Shows one address picked during search. It places a marker on its own graphics layer, centres
 * the map on the address, shows the distance from the device's last known position and offers
 * directions. OnNavigatedTo builds the layer, takes the "Details" model, subscribes to the model's
 * location changes and the device's location updates, then refreshes once. Both events push their
 * refresh onto the UI dispatcher. Destroy removes both subscriptions and the layer.
 */
using System;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.Services.Permissions;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Cad.Mapping.Searching
{
    public class AddressSearchDetailViewModel : BaseAddressSearchViewModel
    {
        private readonly ILocationService _locationService;
        private readonly IMappingPermissions _mappingPermissions;

        private ActionCommandBase _showDirectionsCommand;

        /// <summary>
        /// Set once per navigation from the "Details" parameter and shared with the search page
        /// that passed it.
        /// </summary>
        private AddressFieldValueViewModel _model;
        /// <summary>
        /// Null whenever the address location or the device's last known location is unknown.
        /// </summary>
        private double? _distance;
        /// <summary>
        /// Both the layer and the marker are created in InitialiseMapLayer and are null until
        /// OnNavigatedTo runs.
        /// </summary>
        private IMapGraphicsLayer _layer;
        private IMapGraphic _mapItemAddress;

        public AddressSearchDetailViewModel(ILogger<AddressSearchDetailViewModel> logger, IUiContext uiContext, ILocationService locationService, IMappingPermissions mappingPermissions) : base(logger, uiContext)
        {
            _locationService = locationService;
            _mappingPermissions = mappingPermissions;
        }

        public override string Title => Resources.Cad_AddressDetails;

        public AddressFieldValueViewModel Model
        {
            get => _model;
            private set
            {
                if (SetProperty(ref _model, value))
                {
                    // IsValidLocation is derived from Model, so bindings on it must be refreshed
                    // when Model is replaced.
                    RaisePropertyChanged(nameof(IsValidLocation));
                }
            }
        }

        public double? Distance
        {
            get => _distance;
            private set => SetProperty(ref _distance, value);
        }

        /// <summary>
        /// Also raised again from ModelOnLocationChanged, because the model's location can change
        /// without Model itself being replaced.
        /// </summary>
        public bool IsValidLocation => Model?.Location != null;

        /// <summary>
        /// Created on first read. Its CanExecute state is queried again after each model location
        /// change.
        /// </summary>
        public ICommand ShowDirectionsCommand => _showDirectionsCommand ??= CreateCommand(UserAction.AddressSearchDetailDirections, ShowDirections, CanShowDirections);

        /// <summary>
        /// Indicate whether the routing ui should be available.
        /// </summary>
        public bool IsRoutingAvailable => _mappingPermissions.IsMapRoutingAvailable();

        /// <inheritdoc/>
        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            // base.OnNavigatedTo has to run first, because it sets MapContext, which the layer
            // setup uses. The layer has to exist before UpdateMapAddress writes to the marker.
            InitialiseMapLayer();
            // The "Details" parameter is required, since the next line dereferences Model.
            Model = p.Get<AddressFieldValueViewModel>("Details");
            Model.LocationChanged += ModelOnLocationChanged;
            _locationService.LocationUpdated += LocationServiceOnLocationUpdated;
            UpdateMapAddress();
            UpdateDistanceLabel();
        }

        /// <inheritdoc/>
        public override void OnNavigatedBack(IRegion region)
        {
            base.OnNavigatedBack(region);
            // Leaving by back navigation ends any route started from the directions page.
            MapContext?.Controller?.RoutingController?.EndRoute();
        }

        private void LocationServiceOnLocationUpdated(object sender, ILocation e)
        {
            // Location updates can arrive off the UI thread. The returned task is discarded, so
            // the update does not wait for the refresh.
            _ = _uiContext.DispatchService.InvokeAsync(UpdateDistanceLabel);
        }

        private void ModelOnLocationChanged(object sender, EventArgs e)
        {
            _ = _uiContext.DispatchService.InvokeAsync(() =>
            {
                UpdateMapAddress();
                UpdateDistanceLabel();
                RaisePropertyChanged(nameof(IsValidLocation));
                _showDirectionsCommand?.RaiseCanExecuteChanged();
            });
        }

        private void UpdateDistanceLabel()
        {
            // Example: with an address location and a last known device location, Distance becomes
            // the result of DistanceInMeters between them. If either one is missing, the code
            // falls through and Distance is set to null.
            if (Model.Location is {} addressLocation)
            {
                var lastKnownLocation = _locationService.GetLastKnownLocation();

                if (lastKnownLocation != null)
                {
                    Distance = addressLocation.DistanceInMeters(lastKnownLocation.GeoCoordinate);
                    return;
                }
            }

            Distance = null;
        }

        private bool CanShowDirections()
        {
            return IsValidLocation;
        }

        private void ShowDirections()
        {
            // Repeats the CanExecute test, so running the command directly while no location is
            // set does nothing.
            if (IsValidLocation)
            {
                // Hands the same Model to the routing page, which reads it as its "Details"
                // parameter.
                _uiContext.NavigationService.NavigateAddressSearchRouting(MapContext, Model);
            }
        }

        private void UpdateMapAddress()
        {
            if (Model.Location is { } coordinates)
            {
                // The same marker is moved rather than re-added, and the map centres again on
                // every location change.
                _mapItemAddress.Location = coordinates;
                _mapItemAddress.IsVisible = true;
                MapContext.Controller.ViewpointController.SetMapCenter(new[] { coordinates });
            }
            else
            {
                // The location is cleared and the marker hidden, so no stale position stays on the
                // map.
                _mapItemAddress.Location = null;
                _mapItemAddress.IsVisible = false;
            }
        }

        private void InitialiseMapLayer()
        {
            _layer = MapContext.Controller.GraphicsLayerController.AddLayer("AddressSearch");
            // The marker is added without a location. UpdateMapAddress sets its location and
            // visibility later.
            _mapItemAddress = _layer.AddGraphic(null, CommonMapIcons.LocationIcon());
        }

        private void DestroyMapLayer()
        {
            MapContext?.Controller.GraphicsLayerController.RemoveLayer(_layer);
        }

        public override void Destroy()
        {
            base.Destroy();
            _locationService.LocationUpdated -= LocationServiceOnLocationUpdated;

            // The model is null if Destroy runs before OnNavigatedTo assigned it.
            if (_model != null)
            {
                _model.LocationChanged -= ModelOnLocationChanged;
            }

            DestroyMapLayer();
        }
    }
}
