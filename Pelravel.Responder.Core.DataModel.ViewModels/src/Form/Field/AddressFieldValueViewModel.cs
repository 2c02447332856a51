/*
 * Holds the editable address that the dialog tabs share: street, city, state, ZIP, location name
 * and mark, coordinate, verification flags, and the jurisdiction and CAD keys. Public address
 * setters go through SetAddressProperty, which treats any edit as invalidating the coordinate, the
 * mark and the verification. Internal updates go through UpdateFromFields, which writes the
 * backing fields directly and skips that invalidation. Choosing a suggestion or a map point starts
 * a fire-and-forget call on the verification service, and its callback is routed through the UI
 * dispatch service to UpdateFromVerifyResult or UpdateFromLookupResult. IsVerifying stays true
 * until that callback runs. ToValue turns the state back into an AddressValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
  /// <summary>
  /// View model for an address field value.
  /// </summary>
  public class AddressFieldValueViewModel : BaseViewModel, IDestructible
  {
    private readonly IGisServiceAddressVerification _addressVerification;
    private readonly IUiDispatchService             _dispatchService;

    private string _streetFullText;
    private string _city;
    private string _state;
    private string _zip;
    private string _locationName;
    private string _locationMark;
    private GeoCoordinate? _location;
    private bool _isVerified;
    private bool _isVerifying;
    private AddressFieldTypeProximity? _proximity;
    private GisLocationRequestLookupType _locationRequestLookupType;
    /// <summary>
    /// Read directly by the verify call and by UpdateFromAddressResult, in addition to the
    /// LookupBoundaries property.
    /// </summary>
    private bool _lookupBoundaries;
    private string _reportingDistrict;
    private string _jurisdiction;
    private string _cadAgencyKey;
    private string _cadAreaKey;
    private string _cadBeatKey;
    private string _cadSectorKey;

    /// <summary>
    /// Raised when the user changes the address by input.
    /// </summary>
    public event EventHandler AddressChanged;

    /// <summary>
    /// Raised when the user changes the location by input.
    /// </summary>
    public event EventHandler LocationChanged;

    /// <summary>
    /// Default constructor.
    /// </summary>
    /// <param name="addressVerification">The <see cref="IGisServiceAddressVerification"/> to use</param>
    /// <param name="dispatchService">The <see cref="IUiDispatchService"/> to use</param>
    public AddressFieldValueViewModel(IGisServiceAddressVerification addressVerification,
                                      IUiDispatchService dispatchService)
    {
      _addressVerification = addressVerification;
      _dispatchService     = dispatchService;
    }

    /// <summary>
    /// The street address value.
    /// </summary>
    public string StreetFullText
    {
      get => _streetFullText;
      set => SetAddressProperty(ref _streetFullText, value);
    }

    /// <summary>
    /// The city value.
    /// </summary>
    public string City
    {
      get => _city;
      set => SetAddressProperty(ref _city, value);
    }

    /// <summary>
    /// The state value.
    /// </summary>
    public string State
    {
      get => _state;
      set => SetAddressProperty(ref _state, value);
    }

    /// <summary>
    /// The ZIP value.
    /// </summary>
    public string Zip
    {
      get => _zip;
      set => SetAddressProperty(ref _zip, value);
    }

    /// <summary>
    /// The location name value.
    /// </summary>
    public string LocationName
    {
      get => _locationName;
      set => SetAddressProperty(ref _locationName, value);
    }

    /// <summary>
    /// The location mark value.
    /// </summary>
    public string LocationMark
    {
      get => _locationMark;
      private set => SetProperty(ref _locationMark, value);
    }

    /// <summary>
    /// The location.
    /// </summary>
    public GeoCoordinate? Location
    {
      get => _location;
      private set
      {
        // LocationChanged fires only through this setter; UpdateFromFields writes _location
        // directly and never raises it.
        if (SetProperty(ref _location, value))
        {
          RaisePropertyChanged(nameof(LocationSummary));
          LocationChanged?.Invoke(this, EventArgs.Empty);
        }
      }
    }

    /// <summary>
    /// True if the address if verified; otherwise, false.
    /// </summary>
    public bool IsVerified
    {
      get => _isVerified;
      private set
      {
        if (SetProperty(ref _isVerified, value))
          RaisePropertyChanged(nameof(LocationSummary));
      }
    }

    /// <summary>
    /// True if the address is being verified; otherwise, false.
    /// </summary>
    public bool IsVerifying
    {
      get => _isVerifying;
      private set
      {
        if (SetProperty(ref _isVerifying, value))
          RaisePropertyChanged(nameof(LocationSummary));
      }
    }

    /// <summary>
    /// The text to display for a summary of the location.
    /// </summary>
    public string LocationSummary
    {
      get
      {
        // While a verification or lookup is pending, the progress text replaces any address.
        if (IsVerifying)
          return Resources.DataModel_AddressVerifying;

        // When FullAddress is null or empty, the summary falls back to the no-address text.
        return !String.IsNullOrEmpty(FullAddress) ? FullAddress : Resources.DataModel_NoSelectedAddress;
      }
    }

    /// <summary>
    /// The proximity used to calculate the address.
    /// </summary>
    public AddressFieldTypeProximity? Proximity
    {
      get => _proximity;
      set => SetProperty(ref _proximity, value);
    }

    /// <summary>
    /// The request lookup type used to calculate the address.
    /// </summary>
    public GisLocationRequestLookupType LocationRequestLookupType
    {
      get => _locationRequestLookupType;
      private set => SetProperty(ref _locationRequestLookupType, value);
    }

    /// <summary>
    /// GIS CAD agency key used for filtering lookup results.
    /// </summary>
    public string CadAgencyKey
    {
      get => _cadAgencyKey;
      set => SetProperty(ref _cadAgencyKey, value);
    }

    /// <summary>
    /// True if jurisdictional boundaries should be looked up; otherwise, false.
    /// </summary>
    public bool LookupBoundaries
    {
      get => _lookupBoundaries;
      set => SetProperty(ref _lookupBoundaries, value);
    }

    /// <summary>
    /// The jurisdiction.
    /// </summary>
    public string Jurisdiction
    {
      get => _jurisdiction;
      set => SetProperty(ref _jurisdiction, value);
    }

    /// <summary>
    /// The reporting district.
    /// </summary>
    public string ReportingDistrict
    {
      get => _reportingDistrict;
      set => SetProperty(ref _reportingDistrict, value);
    }

    /// <summary>
    /// The CAD area key.
    /// </summary>
    public string CadAreaKey
    {
      get => _cadAreaKey;
      set => SetProperty(ref _cadAreaKey, value);
    }

    /// <summary>
    /// The CAD beat key.
    /// </summary>
    public string CadBeatKey
    {
      get => _cadBeatKey;
      set => SetProperty(ref _cadBeatKey, value);
    }

    /// <summary>
    /// The CAD sector key.
    /// </summary>
    public string CadSectorKey
    {
      get => _cadSectorKey;
      set => SetProperty(ref _cadSectorKey, value);
    }

    /// <summary>
    /// Assigning an identical value changes nothing; any real change clears Location,
    /// LocationMark and IsVerified and raises AddressChanged.
    /// </summary>
    private void SetAddressProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
    {
      if (!SetProperty(ref storage, value, propertyName))
        return;
      // Going through the Location setter raises LocationChanged if a coordinate was present.
      Location       = null;
      LocationMark   = null;
      IsVerified     = false;

      RaisePropertyChanged(nameof(FullAddress));
      RaisePropertyChanged(nameof(LocationSummary));

      AddressChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Update this view model from a GIS suggestion result.
    /// </summary>
    /// <param name="result">The <see cref="IGisSuggestAddressResult"/></param>
    public void UpdateFromSuggestResult(IGisSuggestAddressResult result)
    {
      // A null suggestion is ignored, which lets the search tab clear its selection without wiping
      // the address.
      if (result == null)
        return;

      // Keys from the previous address are dropped so they can't survive into the new one before
      // verification fills them in.
      Jurisdiction        = null;
      ReportingDistrict   = null;
      CadAreaKey          = null;
      CadBeatKey          = null;
      CadSectorKey        = null;

      // UpdateFromAddressBase writes the fields directly and passes no coordinate, so _location
      // becomes null without the edit invalidation or LocationChanged.
      UpdateFromAddressBase(result);
      AddressChanged?.Invoke(this, EventArgs.Empty);

      FireAndForgetVerify(result);
    }

    /// <summary>
    /// Update this view model from a map location.
    /// </summary>
    /// <param name="location">The <see cref="GeoCoordinate"/></param>
    public void UpdateFromMapLocation(GeoCoordinate? location)
    {
      // A coordinate produces placeholder street text built from the point; a null location clears
      // every field instead and starts no lookup.
      UpdateFromLocation(location);

      if (location.HasValue)
        FireAndForgetLookupLocation(location.Value);
    }

    /// <summary>
    /// Update this view model from a value field.
    /// </summary>
    /// <param name="addressField">The <see cref="IAddressField"/> to copy from</param>
    public void UpdateFromValue(IAddressField addressField)
    {
      // Field configuration is copied first because the later verify and lookup requests read the
      // lookup type, boundaries flag and agency key from these properties.
      LocationRequestLookupType  = addressField.LookupType.ToGisAddressLookupType();
      Proximity                  = addressField.Proximity;
      LookupBoundaries           = addressField.LookupBoundaries;
      CadAgencyKey               = addressField.CadAgencyKey;

      UpdateFromValue(addressField.Value);
    }

    /// <summary>
    /// Update this view model from an address value.
    /// </summary>
    /// <param name="value">The <see cref="AddressValue"/> to copy from</param>
    public void UpdateFromValue(AddressValue value)
    {
      // Stop verifying, in case a verification is in progress.
      CancelVerifications();

      // The three CAD keys, Jurisdiction and ReportingDistrict come from the value;
      // CadBoundaries keeps whatever it held.
      Jurisdiction      = value?.Jurisdiction;
      ReportingDistrict = value?.ReportingDistrict;
      CadAreaKey   = value?.CadAreaKey;
      CadBeatKey   = value?.CadBeatKey;
      CadSectorKey = value?.CadSectorKey;

      // A null value passes null everywhere, leaving every field empty, verification false and no
      // coordinate.
      UpdateFromFields(value?.StreetFullText, value?.City, value?.State, value?.Zip,
                       value?.LocationName, value?.LocationMark,
                       value?.IsVerified, value?.Location);

      AddressChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Clear all fields.
    /// </summary>
    public void ClearAllFields()
    {
      // UpdateFromFields with no arguments resets every address field to null and IsVerified to
      // false.
      CancelVerifications();

      Jurisdiction      = null;
      ReportingDistrict = null;
      CadAreaKey        = null;
      CadBeatKey        = null;
      CadSectorKey      = null;

      UpdateFromFields();

      IsVerifying = false;
    }

    private void UpdateFromVerifyResult(IGisVerifyAddressResult result)
    {
      if (result != null)
        UpdateFromAddressResult(result);

      // This runs after UpdateFromAddressResult because that call resets _location to null;
      // assigning through the setter here also raises LocationChanged. Both coordinates are
      // needed; if either is missing, no location is stored.
      Location = result != null && (result.Lat.HasValue && result.Lng.HasValue)
               ? new GeoCoordinate(result.Lat.GetValueOrDefault(), result.Lng.GetValueOrDefault())
               : null;

      IsVerifying = false;
      // Raised after IsVerifying is cleared, so listeners see the final verified state.
      AddressChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// On success, the address text comes from the result but the coordinate stays the exact point
    /// the user dropped; on a null result, only the placeholder text built from the point is kept.
    /// </summary>
    private void UpdateFromLookupResult(IGisVerifyAddressResult result, GeoCoordinate location)
    {
      if (result != null)
      {
        UpdateFromAddressResult(result);
        // Must follow UpdateFromAddressResult, which resets _location to null.
        Location = location;
      }
      else
        UpdateFromLocation(location);

      IsVerifying = false;
      AddressChanged?.Invoke(this, EventArgs.Empty);
    }

    private void UpdateFromAddressResult(IGisVerifyAddressResult result)
    {
      Jurisdiction       = result?.Jurisdiction;
      ReportingDistrict  = result?.ReportingDistrict;

      IReadOnlyCollection<IGisCadBoundary> boundaries = result?.AddressCadBoundaries;

      // Only one result, so assume it is the correct one - pre-select it.
      IGisCadBoundary boundary = ((boundaries != null) && (boundaries.Count == 1)) ? boundaries.Single() : null;
      // With exactly one boundary, its keys are taken as the answer; with none or several and
      // lookup enabled, the list is offered for the user to choose and the keys are cleared; with
      // lookup disabled, the keys and CadBoundaries are left unchanged.
      if (boundary != null)
      {
        CadAreaKey            = boundary.AreaKey;
        CadBeatKey            = boundary.BeatKey;
        CadSectorKey          = boundary.SectorKey;
        CadBoundaries         = null;
      }
      else if (_lookupBoundaries)
      {
        // If the user selects one of these then it will be updated above.
        CadBoundaries         = boundaries;
        CadAreaKey            = null;
        CadBeatKey            = null;
        CadSectorKey          = null;
      }

      // Runs last and overwrites the text fields, IsVerified and (to null) the coordinate.
      UpdateFromAddressBase(result);
    }

    private void UpdateFromAddressBase(IGisAddressResultBase result)
    {
      // No coordinate is passed, so the stored location is always reset to null here.
      UpdateFromFields(result?.Address, result?.City, result?.State, result?.ZipCode,
                       result?.LocationName, result?.LocationMark, result?.IsVerified);
    }

    private void UpdateFromLocation(GeoCoordinate? location)
    {
      if (location.HasValue)
      {
        Jurisdiction      = null;
        ReportingDistrict = null;
        CadAreaKey        = null;
        CadBeatKey        = null;
        CadSectorKey      = null;

        // All other text fields are left null and the point is marked unverified.
        UpdateFromFields(streetFullText: AddressValue.FormatForStreetFullText(location.Value),
                         isVerified: false,
                         location: location);
      }
      else
        ClearAllFields();
    }

    private void UpdateFromFields(string streetFullText = null, string city = null, string state = null,
                                  string zip = null, string locationName = null, string locationMark = null,
                                  bool? isVerified = null, GeoCoordinate? location = null)
    {
      // Direct field writes bypass SetAddressProperty and the Location setter, so nothing is
      // invalidated and neither AddressChanged nor LocationChanged fires; callers raise
      // AddressChanged themselves where needed.
      SetProperty(ref _streetFullText, streetFullText, nameof(StreetFullText));
      SetProperty(ref _city, city, nameof(City));
      SetProperty(ref _state, state, nameof(State));
      SetProperty(ref _zip, zip, nameof(Zip));
      SetProperty(ref _locationName, locationName, nameof(LocationName));
      SetProperty(ref _locationMark, locationMark, nameof(LocationMark));
      SetProperty(ref _location, location, nameof(Location));
      // A missing verification flag counts as not verified.
      SetProperty(ref _isVerified, isVerified ?? false, nameof(IsVerified));

      // FullAddress and LocationSummary are computed, so they are raised explicitly after the
      // fields change.
      RaisePropertyChanged(nameof(FullAddress));
      RaisePropertyChanged(nameof(LocationSummary));
    }

    /// <summary>
    /// Create an <see cref="AddressValue"/> from the fields on this view model.
    /// </summary>
    /// <returns>The <see cref="AddressValue"/> created, or null if no address information has been populated</returns>
    public AddressValue ToValue()
    {
      // If any of the six text fields has text, the full value with jurisdiction and CAD keys is
      // returned; if not, a coordinate alone gives a location-only value; with neither, the result
      // is null.
      if (IsAddressPopulated())
      {
        return new AddressValue(StreetFullText, City, State, Zip, LocationName, LocationMark,
                                IsVerified, Location, Jurisdiction, ReportingDistrict,
                                CadAreaKey, CadBeatKey, CadSectorKey);
      }

      return Location.HasValue ? new AddressValue(Location.Value) : null;
    }

    private bool IsAddressPopulated()
    {
      return AreAnyFieldsPopulated(StreetFullText, City, State, Zip, LocationName, LocationMark);
    }

    private bool AreAnyFieldsPopulated(params string[] fields)
    {
      // Null and empty strings count as missing, but whitespace-only text counts as populated.
      return fields.Any(x => !String.IsNullOrEmpty(x));
    }

    private void CancelVerifications()
    {
      // The service's pending request is cancelled, and the busy flag is cleared so the summary
      // stops showing progress.
      _addressVerification.Cancel();
      IsVerifying = false;
    }

    /// <summary>
    /// The full address of this view model.
    /// </summary>
    public string FullAddress => TextUtil.ConcatenateWithSeparator(", ", LocationName, StreetFullText, City, State, Zip);

    /// <summary>
    /// True if there is a valid address; otherwise, false.
    /// </summary>
    public bool HasValidAddress => Location.HasValue || IsAddressPopulated();

    /// <summary>
    /// GIS jurisdictional boundaries.
    /// </summary>
    public IReadOnlyCollection<IGisCadBoundary> CadBoundaries { get; private set; }

    /// <summary>
    /// Check if lookup boundaries is enabled, the value has a valid address, and has not already
    /// been given CAD metadata.
    /// </summary>
    public bool RequiresJurisdictionCheck => LookupBoundaries && HasValidAddress && (CadAreaKey == null) && (CadAgencyKey != null);

    private void FireAndForgetVerify(IGisSuggestAddressResult suggest)
    {
      // The old coordinate is dropped at once so the preview does not keep pointing at the
      // previous address while verification runs.
      IsVerifying = true;
      Location = null;

      // The callback is handed to the UI dispatch service rather than applied directly, and it
      // carries the current boundary flag and agency key.
      _addressVerification.VerifySuggestAddressAsync(suggest, _lookupBoundaries, result => _dispatchService.InvokeAsync(() => UpdateFromVerifyResult(result)), CadAgencyKey);
    }

    private void FireAndForgetLookupLocation(GeoCoordinate location)
    {
      IsVerifying = true;
      // The dropped point is shown at once, which raises LocationChanged, while the lookup fills
      // in the address text.
      Location    = location;

      var request = new GisLookupRequest(location.Latitude, location.Longitude, LookupBoundaries, LocationRequestLookupType, CadAgencyKey);
      // The captured location, not the result's coordinates, is passed on, so the pin stays where
      // the user placed it.
      _addressVerification.LookupAddressForLocationAsync(request, result => _dispatchService.InvokeAsync(() => UpdateFromLookupResult(result, location)));
    }

    /// <inheritdoc/>
    public void Destroy()
    {
      // Only the verification service is disposed; no event subscriptions are removed here.
      _addressVerification?.Dispose();
    }
  }
}
