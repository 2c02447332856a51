/*
 * Presents an address field's value in a flyout, keeps a distance in metres from the device's last
 * known position to that address, and lets the user open or close it as a tab detail or ask for
 * directions. The constructor subscribes to location-service updates, and Initialize stores the
 * model and subscribes to its location changes. Both events queue a distance recalculation on the
 * dispatch service. OnDetailsClosed detaches both handlers and reads the model, so Initialize has
 * to run before it. The three commands are built lazily on first access.
 */
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.Mapping.ViewModels.Routing;
using System;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Cad.ViewModels;

public class AddressFlyoutViewModel :
    ViewModelBase,
    IParameterizedViewModel<AddressFieldValueViewModel>,
    ITabDetail
{
    private readonly IUiContext _context;
    private readonly ILocationService _locationService;
    /// <summary>
    /// Stays null until ShowDirectionsCommand is first read, which is why the location-change
    /// handler uses a null-conditional call on it.
    /// </summary>
    private ActionCommand _showDetailsCommand;
    private ActionCommand _closeDetailsCommand;
    private ActionCommand _showDirectionsCommand;
    private AddressFieldValueViewModel _model;
    /// <summary>
    /// Null whenever the address has no location or no last known position exists.
    /// </summary>
    private double? _distance;

    public AddressFlyoutViewModel(IUiContext context, ILocationService locationService)
    {
        _context = context;
        _locationService = locationService;
        // Stays attached until OnDetailsClosed. The handler ignores the event's location and asks
        // the service for the last known one.
        _locationService.LocationUpdated += LocationServiceOnLocationUpdated; ;
    }

    public void Initialize(AddressFieldValueViewModel model)
    {
        Model = model;
        Model.LocationChanged += ModelOnLocationChanged;
    }
   
    public AddressFieldValueViewModel Model
    {
        get => _model;
        private set
        {
            // SetProperty returns true only when the value changed, so IsValidLocation is
            // re-announced only then.
            if (SetProperty(ref _model, value))
            {
                RaisePropertyChanged(nameof(IsValidLocation));
            }
        }
    }

    public double? Distance
    {
        get => _distance;
        set => SetProperty(ref _distance, value);
    }

    public bool IsValidLocation => Model?.Location != null;

    public ActionCommand ShowDetailsCommand => _showDetailsCommand ?? (_showDetailsCommand = new ActionCommand(ShowDetails));

    public ActionCommand CloseDetailsCommand => _closeDetailsCommand ?? (_closeDetailsCommand = new ActionCommand(CloseDetails));

    public ActionCommand ShowDirectionsCommand => _showDirectionsCommand ?? (_showDirectionsCommand = new ActionCommand(ShowDirections, CanShowDirections));

    public void ShowDetails()
    {
        _context.Messenger.Publish(OpenTabDetailMessage.OpenTab(this));
    }

    public void CloseDetails()
    {
        _context.Messenger.Publish(CloseTabDetailMessage.CloseTab(this));
    }

    private void LocationServiceOnLocationUpdated(object sender, ILocation e)
    {
        // Runs the recalculation through the dispatch service rather than on the thread that
        // raised the event.
        _context.DispatchService.InvokeAsync(UpdateDistanceLabel);
    }

    private void ModelOnLocationChanged(object sender, EventArgs e)
    {
        _context.DispatchService.InvokeAsync(() =>
        {
            UpdateDistanceLabel();
            RaisePropertyChanged(nameof(IsValidLocation));
            // Makes bound controls re-query CanShowDirections, so directions enable or disable
            // with the new location.
            _showDirectionsCommand?.RaiseCanExecuteChanged();
        });
    }

    private void UpdateDistanceLabel()
    {
        // If the address has a coordinate and a last position is known, Distance becomes the
        // metres between them. If either is missing, it falls to null.
        if (Model.Location is { } geoCoord && _locationService.GetLastKnownLocation() is { } currentLocation)
        {
            Distance = geoCoord.DistanceInMeters(currentLocation.GeoCoordinate);
        }
        else
        {
            Distance = null;
        }
    }

    public void OnDetailsClosed()
    {
        _locationService.LocationUpdated -= LocationServiceOnLocationUpdated;
        // Uses the model set by Initialize.
        _model.LocationChanged -= ModelOnLocationChanged;
    }

    private bool CanShowDirections()
    {
        return IsValidLocation;
    }

    private void ShowDirections()
    {
        // Checked again at execution time, because the location can change after CanExecute was
        // last evaluated.
        if (IsValidLocation)
        {
            var request = new NavigationRequest(_model.FullAddress, _model.Location.Value);
            _context.Messenger.Publish(new RequestNavigationMessage { Request = request });
        }
    }
}
