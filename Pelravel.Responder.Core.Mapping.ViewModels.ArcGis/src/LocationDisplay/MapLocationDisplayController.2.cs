/*
 * Child map controller that owns the location data source and connects it to the map view's
 * location display once the view exists. The enabled flag is kept locally and copied to the
 * display when the view initialises and on each change after that. Destroying the controller also
 * destroys the data source.
 */
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.LocationDisplay;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.LocationDisplay;

public class MapLocationDisplayController : BaseChildController, IMapLocationDisplayController
{
    private bool _isEnabled;
    
    public MapLocationDisplayController(IMapLocationService mapLocationService)
    {
        LocationService = mapLocationService;
        LocationDataSourceInternal = new MapLocationDataSource(mapLocationService);
        _isEnabled = true;
    }

    #region Public Properties

    public IMapLocationService LocationService { get; }
    
    #endregion

    #region Internal Properties

    internal MapLocationDataSource LocationDataSourceInternal { get;  }

    #endregion
    
    #region Public Properties

    public bool IsEnabled
    {
        get => _isEnabled;
        set
        {
            // Only a real change is forwarded, and before the map view exists the value is held
            // and applied in OnMapViewInitialised.
            if (SetProperty(ref _isEnabled, value))
            {
                OnIsEnabledChanged();
            }
        }
    }

    #endregion

    #region Protected Members
    
    protected override void OnMapViewInitialised()
    {
        base.OnMapViewInitialised();
        MapView.LocationDisplay.DataSource = LocationDataSourceInternal;
        MapView.LocationDisplay.IsEnabled = IsEnabled;
    }

    #endregion
    
    #region Private Methods

    private void OnIsEnabledChanged()
    {
        if (MapView != null)
        {
            MapView.LocationDisplay.IsEnabled = IsEnabled;
        }
    }

    #endregion
    public override void Destroy()
    {
        base.Destroy();
        LocationDataSourceInternal?.Destroy();
    }
}
