/*
 * Keeps the map's basemap in step with three inputs: the light or dark display mode, the user's
 * saved basemap name and direct assignment of SelectedBasemap. A mode change reloads the list from
 * the provider and asks it for a matching entry. A preference change looks up the saved name among
 * the entries for the current mode. Every real change of SelectedBasemap goes through
 * OnSelectedBasemapChanged, which builds an Esri Basemap through the factory, puts it on Map and
 * saves its name back as the preference. The event handlers attached in the constructor are
 * detached in Destroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Esri.ArcGISRuntime.Mapping;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Basemaps;

public class BasemapController : BaseChildController, IBasemapControllerInternal
{
    private readonly IBasemapProvider _basemapProvider;
    private readonly IBasemapFactory _basemapFactory;
    private readonly ILightDarkModeViewModel _lightDarkModeViewModel;
    private readonly IUserPreferencesService _userPreferencesService;

    private IReadOnlyCollection<IBaseMapViewModel> _availableBasemaps;
    /// <summary>
    /// Null until a selection is made; a null value is never applied to the map.
    /// </summary>
    private IBaseMapViewModel _selectedBaseMap;

    public event EventHandler SelectedBaseMapChanged;

    public event EventHandler AvailableBaseMapsChanged;

    public BasemapController(ILogger<BasemapController> logger,
        IUiContext uiContext,
        IBasemapProvider basemapProvider,
        IBasemapFactory basemapFactory,
        ILightDarkModeViewModel lightDarkModeViewModel,
        IUserPreferencesService userPreferencesService) : base(logger, uiContext)
    {
        _basemapProvider = basemapProvider;
        _basemapFactory = basemapFactory;
        _lightDarkModeViewModel = lightDarkModeViewModel;
        _userPreferencesService = userPreferencesService;

        // Through these handlers the mode view model and the preferences service hold a reference
        // to this controller until Destroy detaches them.
        _lightDarkModeViewModel.ModeChanged += LightDarkModeViewModelOnModeChanged;
        _userPreferencesService.BasemapPreferenceUpdated += MapPreferencesServiceOnBasemapPreferenceUpdated;
    }

    public override void Initialize(IMapControllerInternal controller)
    {
        base.Initialize(controller);
        Basemaps = _basemapProvider.GetBaseMapsForMode(DisplayMode);
        // Setting SelectedBasemap here runs OnSelectedBasemapChanged, so the first basemap is
        // built and placed on Map during initialization.
        UpdateSelectedBasemapFromPreferences();
    }

    public IReadOnlyCollection<IBaseMapViewModel> Basemaps
    {
        get => _availableBasemaps;
        private set
        {
            // AvailableBaseMapsChanged fires only when SetProperty reports a change.
            if (SetProperty(ref _availableBasemaps, value))
            {
                AvailableBaseMapsChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public IBaseMapViewModel SelectedBasemap
    {
        get => _selectedBaseMap;
        set
        {
            // Assigning the view model that is already selected does not rebuild the basemap.
            if (SetProperty(ref _selectedBaseMap, value))
            {
                OnSelectedBasemapChanged();
            }
        }
    }

    public MapDisplayMode DisplayMode
    {
        // Any state other than light mode gives Dark, so Both is never returned here.
        get => _lightDarkModeViewModel.IsLightModeSelected ? MapDisplayMode.Light : MapDisplayMode.Dark;
    }

    private void LightDarkModeViewModelOnModeChanged(object sender, EventArgs e)
    {
        UpdateBaseMaps();
    }

    private void MapPreferencesServiceOnBasemapPreferenceUpdated(object sender, EventArgs e)
    {
        UpdateSelectedBasemapFromPreferences();
    }

    private void UpdateBaseMaps()
    {
        _logger.LogInformation("Mapping: Updating base maps");
        Basemaps = _basemapProvider.GetBaseMapsForMode(DisplayMode);
        // The list is replaced before the selection changes. The provider keeps a selection whose
        // tile type is not switchable, and otherwise moves to the entry of the same tile type in
        // the new mode.
        SelectedBasemap = _basemapProvider.GetSelectedBaseMapForMode(SelectedBasemap, DisplayMode);
    }

    private void UpdateSelectedBasemapFromPreferences()
    {
        var savedBasemapName = _userPreferencesService.GetMapPreferences().BasemapName;
        // Matching is by DisplayName, and the first match wins. The light Streets and dark
        // StreetsNight defaults share one display name, and the mode filter keeps only one of
        // them, so a saved Streets name selects the variant for the current mode.
        var savedBasemap =
            _basemapProvider.GetBaseMapsForMode(DisplayMode).FirstOrDefault(x => x.DisplayName == savedBasemapName);
        // Without a saved match the provider's rule applies. For a null current selection, that
        // rule takes the first entry for the mode, then the first entry for Both.
        SelectedBasemap = savedBasemap ?? _basemapProvider.GetSelectedBaseMapForMode(SelectedBasemap, DisplayMode);
    }

    private void OnSelectedBasemapChanged()
    {
        var baseMap = SelectedBasemap;
        
        // A null selection leaves the basemap already on the map unchanged.
        if (baseMap == null)
            return;
        
        using var scope = _logger.BeginUserActionScope(UserAction.MapSelectBasemap, scope =>
        {
            scope.AddProperty("mapSelectedBasemap", baseMap.DisplayName);
        });
        
        try
        {
            _logger.LogStartUserAction("Mapping: Updating selected basemap");
            // The old basemap is captured before the reset so its load can be cancelled once the
            // new one is in place.
            var prev = Map.Basemap;
            ResetBaseMap();
            var basemap = _basemapFactory.CreateBasemap(baseMap);
            Map.Basemap = basemap;
            // The name is saved, and SelectedBaseMapChanged raised, only when building and
            // assigning the new basemap threw no exception.
            _userPreferencesService.UpdateBasemapPreference(baseMap.DisplayName);
            _logger.LogEndUserActionSuccess("Mapping: Success updating basemap");
            SelectedBaseMapChanged?.Invoke(this, EventArgs.Empty);
            if (prev == null)
                return;
            prev.CancelLoad();
        }
        catch (Exception ex)
        {
            // The exception is logged and not rethrown, so a failed build never reaches the code
            // that set SelectedBasemap.
            _logger.LogEndUserActionFailure(ex, "Mapping: Error updating basemap");
        }
    }

    /// <summary>
    /// In ArcGIS Runtime a scale of 0 means no limit, so this lifts any minimum or maximum scale
    /// before the new basemap is assigned.
    /// </summary>
    private void ResetBaseMap()
    {
        Map.Basemap = null;
        Map.MinScale = 0;
        Map.MaxScale = 0;
    }

    public override void Destroy()
    {
        base.Destroy();
        _lightDarkModeViewModel.ModeChanged -= LightDarkModeViewModelOnModeChanged;
        _userPreferencesService.BasemapPreferenceUpdated -= MapPreferencesServiceOnBasemapPreferenceUpdated;
    }
}
