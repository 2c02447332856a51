/*
 * Keeps the map's basemap in line with the light/dark display mode and with the selected entry.
 * Initialize and each later ModeChanged event reload the current mode's list from the provider,
 * then ask it which entry to select, passing the current one so a choice can carry across modes.
 * Assigning a different SelectedBasemap has the factory build an ArcGIS basemap, which is put on
 * the Map. Destroy removes the mode handler.
 */
using Esri.ArcGISRuntime.Mapping;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Core.Mapping.ViewModels.Tiles;
using Pelravel.Responder.Infrastructure.ViewModels.DarkMode;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;

public class BasemapController : BaseChildController, IBasemapController
{
    private readonly ILogger<BasemapController> _logger;
    private readonly IBasemapProvider _basemapProvider;
    private readonly IBasemapFactory _basemapFactory;
    private readonly ILightDarkModeViewModel _lightDarkModeViewModel;
    
    private IBasemap _selectedBasemap;
    private IReadOnlyCollection<IBasemap> _basemaps;
    
    public BasemapController(
        ILogger<BasemapController> logger,
        IBasemapProvider basemapProvider,
        IBasemapFactory basemapFactory,
        ILightDarkModeViewModel lightDarkModeViewModel)
    {
        _logger = logger;
        _basemapProvider = basemapProvider;
        _basemapFactory = basemapFactory;
        _lightDarkModeViewModel = lightDarkModeViewModel;
        _lightDarkModeViewModel.ModeChanged += LightDarkModeViewModelOnModeChanged;
    }

    public override void Initialize(MapController controller)
    {
        // The base call comes first; UpdateBaseMaps may then change SelectedBasemap, whose handler
        // writes to Map.
        base.Initialize(controller);
        UpdateBaseMaps();
    }

    public IReadOnlyCollection<IBasemap> Basemaps
    {
        get => _basemaps;
        private set => SetProperty(ref _basemaps, value);
    }

    public IBasemap SelectedBasemap
    {
        get => _selectedBasemap;
        set
        {
            // The rebuild happens only when SetProperty reports a new value, so reassigning the
            // already-selected basemap does not reload the map.
            if (SetProperty(ref _selectedBasemap, value))
            {
                OnSelectedBasemapChanged();
            }
        }
    }
    
    /// <summary>
    /// Light mode maps to Day; any other state maps to Night.
    /// </summary>
    public MapDisplayMode DisplayMode => _lightDarkModeViewModel.IsLightModeSelected
        ? MapDisplayMode.Day : MapDisplayMode.Night;

    private void LightDarkModeViewModelOnModeChanged(object sender, EventArgs e)
    {
        UpdateBaseMaps();
    }

    private void UpdateBaseMaps()
    {
        _logger.LogInformation("Mapping: Updating base maps");
        // The list is replaced before the selection, so the new selection can be looked up among
        // the new mode's entries; the provider receives the previous selection together with the
        // new mode to decide what to select.
        Basemaps = _basemapProvider.GetBaseMapsForMode(DisplayMode);
        SelectedBasemap = _basemapProvider.GetSelectedBaseMapForMode(SelectedBasemap, DisplayMode);
    }

    private void OnSelectedBasemapChanged()
    {
        try
        {
            // A null selection leaves Map.Basemap untouched.
            if (SelectedBasemap != null)
            {
                _logger.LogInformation("Mapping: Updating map basemap");
                // The outgoing basemap's load is cancelled before it is replaced.
                Map.Basemap?.CancelLoad();
                Esri.ArcGISRuntime.Mapping.Basemap arcGisBasemap = _basemapFactory.CreateBasemap(SelectedBasemap);
                Map.Basemap = arcGisBasemap;
                _logger.LogInformation("Mapping: Success updating basemap");
            }
        }
        catch (Exception ex)
        {
            // Errors such as the ArgumentException for an unknown EsriId are logged and not
            // rethrown.
            _logger.LogError(ex, "Mapping: Error updating basemap");
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        _lightDarkModeViewModel.ModeChanged -= LightDarkModeViewModelOnModeChanged;
    }
}
