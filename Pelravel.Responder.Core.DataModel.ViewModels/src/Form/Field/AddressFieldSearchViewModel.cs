/*
 * Drives the Search tab of the address dialog. Each edit to Street or City starts a
 * fire-and-forget suggestion search, and its callback fills Results, HasError and IsSearching.
 * Picking a result pushes that suggestion into the shared value view model, which starts
 * verification, and then raises SelectionChanged. When the value changes from another tab,
 * AddressChanged reloads Street and City from it. While this tab is hidden, a flag defers that
 * reload until the tab is shown again, and text the user typed is never overwritten. Initialize
 * must run before members that read Value are used.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.Util;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
  /// <summary>
  /// View model for an address field search sub-view.
  /// </summary>
  public class AddressFieldSearchViewModel : AddressFieldInputViewModelBase
  {
    private readonly ILogger<AddressFieldSearchViewModel> _logger;
    private readonly IGisServiceAddressSearch _addressSearch;
    private readonly ISpecService              _specService;
    private bool                               _hasError;
    private bool                               _isSearching;
    /// <summary>
    /// Set when the value changed while this tab was not selected; it is read and cleared in
    /// OnIsSelectedChanged.
    /// </summary>
    private bool                               _requiresRefresh;
    /// <summary>
    /// True once the user has typed Street or City since the last reset; while true,
    /// UpdateFromValue leaves the typed text alone.
    /// </summary>
    private bool                               _hasManualEntry;
    private string                             _street;
    private string                             _city;
    private IReadOnlyCollection<AddressResultViewModel> _results;
    private AddressResultViewModel             _selectedResult;

    /// <summary>
    /// Raised when the <see cref="SelectedResult"/> changes.
    /// </summary>
    public event EventHandler SelectionChanged;

    /// <summary>
    /// Default constructor.
    /// </summary>
    /// <param name="logger">The <see cref="ILogger"/> to use</param>
    /// <param name="addressSearch">The address search service to use</param>
    /// <param name="specService">The <see cref="ISpecService"/> to use</param>
    public AddressFieldSearchViewModel(ILogger<AddressFieldSearchViewModel> logger,
                                       IGisServiceAddressSearch addressSearch,
                                       ISpecService specService)
      : base(Resources.DataModel_Search, "IconSearch", 1)
    {
      _logger        = logger;
      _addressSearch = addressSearch;
      _specService   = specService;
    }

    /// <summary>
    /// The user input for the address street.
    /// </summary>
    public string Street
    {
      get => _street;
      set
      {
        // SetProperty returns true only when the text actually differs, so assigning the same
        // street again starts no new search.
        if (SetProperty(ref _street, value))
          OnSearchInputChanged();
      }
    }

    /// <summary>
    /// The user input for the address city.
    /// </summary>
    public string City
    {
      get => _city;
      set
      {
        if (SetProperty(ref _city, value))
          OnSearchInputChanged();
      }
    }

    /// <summary>
    /// True if there is an error trying to get results; otherwise, false.
    /// </summary>
    public bool HasError
    {
      get => _hasError;
      private set => SetProperty(ref _hasError, value);
    }

    /// <summary>
    /// True if there searching for results; otherwise, false.
    /// </summary>
    public bool IsSearching
    {
      get => _isSearching;
      private set => SetProperty(ref _isSearching, value);
    }

    /// <summary>
    /// True if the city should be displayed; otherwise, false.
    /// </summary>
    public bool IsCityVisible
    {
      get
      {
        // Read on every get, so the answer follows the currently available spec; City is only
        // shown, and only passed to each result, when the GIS data source is the geocoder that
        // takes a city.
        GisSpec gis = _specService.AvailableSpec.Gis;
        return gis != null && gis.DataSource == DataSource.UtahGeocoder;
      }
    }

    /// <summary>
    /// Null until Initialize has supplied a Value, so any request built before then carries no
    /// proximity.
    /// </summary>
    private AddressFieldTypeProximity? Proximity => Value?.Proximity;

    /// <summary>
    /// The available results.
    /// </summary>
    public IReadOnlyCollection<AddressResultViewModel> Results
    {
      get => _results;
      private set
      {
        if (SetProperty(ref _results, value))
          RaisePropertyChanged(nameof(NoAddresses));
      }
    }

    /// <summary>
    /// The currently selected result.
    /// </summary>
    public AddressResultViewModel SelectedResult
    {
      get => _selectedResult;
      set
      {
        if (SetProperty(ref _selectedResult, value))
          OnSelectedResultChanged();
      }
    }

    private void OnSelectedResultChanged()
    {
      // Value has no null check here, so Initialize must have run; UpdateFromSuggestResult ignores
      // null, so clearing the selection leaves the address intact but still raises
      // SelectionChanged.
      Value.UpdateFromSuggestResult(SelectedResult?.Result);
      SelectionChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// True if there are no addresses available; otherwise, false.
    /// </summary>
    public bool NoAddresses => (Results == null) || (Results.Count == 0);

    /// <inheritdoc/>
    public override void Initialize(AddressFieldValueViewModel value, AddressFieldDialogParameter parameter = null)
    {
      base.Initialize(value, parameter);

      // Subscribed only after base.Initialize, which supplies Value; Destroy removes the handler.
      Value.AddressChanged += ValueOnAddressChanged;

      // Loads the value's existing street and city; a search starts only if either differs from
      // the current text, so an empty value leaves both null and starts nothing.
      UpdateFromValue();
    }

    /// <inheritdoc/>
    public override void ValueCleared()
    {
      base.ValueCleared();

      // Cancel any address search.
      CancelSearch();

      UpdateFromValue();
    }

    /// <inheritdoc/>
    public override void SettingCurrentLocation()
    {
      base.SettingCurrentLocation();

      // Cancel any address search.
      CancelSearch();
    }

    private void CancelSearch()
    {
      _addressSearch.Cancel();

      // Reset the state of the search.
      IsSearching         = false;
      HasError            = false;
      Results             = new List<AddressResultViewModel>();
      // Backing fields are written directly rather than through the Street and City setters, so
      // clearing them neither sets the manual-entry flag nor starts a new search.
      SetProperty(ref _street, string.Empty, nameof(Street));
      SetProperty(ref _city, string.Empty, nameof(City));
      _hasManualEntry     = false;
    }

    /// <inheritdoc/>
    protected override void OnIsSelectedChanged()
    {
      base.OnIsSelectedChanged();

      if (IsSelected)
      {
        // Each time the tab is shown, earlier typing stops blocking updates from the value.
        _hasManualEntry = false;

        // Only refresh if the value was changed since this search form was last displayed
        if (_requiresRefresh)
        {
          // The selection is dropped before reloading, so a stale result no longer appears
          // selected against the new value.
          SelectedResult = null;
          UpdateFromValue();
        }
      }
      else
        _requiresRefresh = false;
    }

    private void UpdateFromValue()
    {
      if (_hasManualEntry)
        return;

      // Both results are kept in locals so that both SetProperty calls always run; writing `a ||
      // b` inline would skip the city update whenever the street changed.
      bool streetChanged = SetProperty(ref _street, Value.StreetFullText, nameof(Street));
      bool cityChanged = SetProperty(ref _city, Value.City, nameof(City));
      if (streetChanged || cityChanged)
        FireAndForgetSearchForSuggestions();
    }

    private void OnSearchInputChanged()
    {
      // Any keystroke marks the text as the user's own, so later value changes will not replace
      // it.
      _hasManualEntry = true;
      FireAndForgetSearchForSuggestions();
    }

    private void FireAndForgetSearchForSuggestions()
    {
      IsSearching = true;
      // The request captures Street and City as they are now, while the callback below reads them
      // again when it runs, so the result view models get the latest text.
      var request = new GisAddressRequest(Street, City, Proximity);
      _addressSearch.GetSuggestedAddressesAsync(request, result =>
                                                         {
                                                           Results = result.Suggestions.Select(x => new AddressResultViewModel(x, Street, IsCityVisible ? City : null)).ToList();
                                                           HasError = result.HasError;
                                                           IsSearching = false;
                                                         });
    }

    /// <summary>
    /// When the tab is hidden, the reload is only flagged; when it is visible, the value is
    /// reloaded at once unless the user has typed.
    /// </summary>
    private void ValueOnAddressChanged(object sender, EventArgs e)
    {
      if (!IsSelected)
        _requiresRefresh = true;
      else if (!_hasManualEntry)
        UpdateFromValue();
    }

    /// <inheritdoc/>
    public override void Destroy()
    {
      // The search service is disposed and the value's event unhooked before the base class tears
      // down the rest.
      _addressSearch?.Dispose();
      if (Value != null)
        Value.AddressChanged -= ValueOnAddressChanged;

      base.Destroy();
    }
  }
}
