/*
 * Keeps the editable state of one address field: the text parts, an optional coordinate, the
 * verification flags, and the jurisdiction and CAD keys. Edits through the public text setters
 * invalidate the coordinate, the mark and the verified flag. Loaded values and GIS results instead
 * go through UpdateFromFields, which writes the backing fields directly and raises neither
 * AddressChanged nor LocationChanged. Choosing a suggestion or a map point starts a request on the
 * verification service. Its callback is handed to the dispatch service and ends in
 * UpdateFromVerifyResult or UpdateFromLookupResult, which clear IsVerifying. ToValue turns the
 * current state back into an AddressValue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Shared.FieldTypes.Layout;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public class AddressFieldValueViewModel : ViewModelBase, IDestructible
{
    /// <summary>
    /// Raised by real text edits, by a chosen suggestion, and after a verify or lookup result has
    /// been applied; UpdateFromValue and ClearAllFields do not raise it.
    /// </summary>
    public event EventHandler AddressChanged;

    /// <summary>
    /// Raised only from the Location setter, so coordinates written through UpdateFromFields change
    /// Location without this event.
    /// </summary>
    public event EventHandler LocationChanged;

    public AddressFieldValueViewModel(IGisServiceAddressVerification addressVerification,
        IUiDispatchService dispatchService)
    {
        _addressVerification = addressVerification;
        _dispatchService = dispatchService;
    }

    public string StreetFullText
    {
        get { return _streetFullText; }
        // Any real change to this or the other four public address texts goes through
        // SetAddressProperty, which drops the coordinate, the mark and the verified flag.
        set { SetAddressProperty(ref _streetFullText, value); }
    }

    public string City
    {
        get { return _city; }
        set { SetAddressProperty(ref _city, value); }
    }

    public string State
    {
        get { return _state; }
        set { SetAddressProperty(ref _state, value); }
    }

    public string Zip
    {
        get { return _zip; }
        set { SetAddressProperty(ref _zip, value); }
    }

    public string LocationName
    {
        get { return _locationName; }
        set { SetAddressProperty(ref _locationName, value); }
    }

    public string LocationMark
    {
        get { return _locationMark; }
        // Private; it is cleared on a text edit and otherwise filled only through
        // UpdateFromFields.
        private set { SetProperty(ref _locationMark, value); }
    }

    public GeoCoordinate? Location
    {
        get { return _location; }
        private set
        {
            // SetProperty returns false for an equal value, so assigning the same coordinate
            // raises neither the summary change nor LocationChanged.
            if (SetProperty(ref _location, value))
            {
                RaisePropertyChanged(nameof(LocationSummary));

                LocationChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public bool IsVerified
    {
        get { return _isVerified; }
        private set
        {
            if (SetProperty(ref _isVerified, value))
            {
                RaisePropertyChanged(nameof(LocationSummary));
            }
        }
    }

    public bool IsVerifying
    {
        get { return _isVerifying; }
        private set
        {
            if (SetProperty(ref _isVerifying, value))
            {
                RaisePropertyChanged(nameof(LocationSummary));
            }
        }
    }

    public string LocationSummary
    {
        get
        {
            // While a request is pending, the verifying text is shown even if FullAddress already
            // holds the suggested address; afterwards FullAddress is shown, or the no-address text
            // when it is null or empty.
            if (IsVerifying)
            {
                return Resources.DataModel_AddressVerifying;
            }

            if (!string.IsNullOrEmpty(FullAddress))
            {
                return FullAddress;
            }

            return Resources.DataModel_NoSelectedAddress;
        }
    }

    public AddressFieldTypeProximity? Proximity
    {
        get { return _proximity; }
        set { SetProperty(ref _proximity, value); }
    }

    /// <summary>
    /// Set only by UpdateFromValue from the field configuration, and sent with every map-point
    /// lookup request.
    /// </summary>
    public GisLocationRequestLookupType LocationRequestLookupType
    {
        get { return _locationRequestLookupType; }
        private set { SetProperty(ref _locationRequestLookupType, value); }
    }

    public string CadAgencyKey
    {
        get { return _cadAgencyKey; }
        set { SetProperty(ref _cadAgencyKey, value); }
    }

    /// <summary>
    /// Read by both GIS requests; the suggestion path reads the backing field, which holds the same
    /// value.
    /// </summary>
    public bool LookupBoundaries
    {
        get { return _lookupBoundaries; }
        set { SetProperty(ref _lookupBoundaries, value); }
    }

    public string Jurisdiction
    {
        get { return _jurisdiction; }
        set { SetProperty(ref _jurisdiction, value); }
    }

    public string ReportingDistrict
    {
        get { return _reportingDistrict; }
        set { SetProperty(ref _reportingDistrict, value); }
    }

    public string CadAreaKey
    {
        get { return _cadAreaKey; }
        set { SetProperty(ref _cadAreaKey, value); }
    }

    public string CadBeatKey
    {
        get { return _cadBeatKey; }
        set { SetProperty(ref _cadBeatKey, value); }
    }

    public string CadSectorKey
    {
        get { return _cadSectorKey; }
        set { SetProperty(ref _cadSectorKey, value); }
    }

    public string FullAddress
    {
        // Computed on each read, so code that changes the parts raises FullAddress itself.
        get { return TextUtil.ConcatenateWithSeparator(", ", LocationName, StreetFullText, City, State, Zip); }
    }

    /// <summary>
    /// A coordinate alone counts, so a dropped map point with no text is valid.
    /// </summary>
    public bool HasValidAddress => Location.HasValue || IsAddressPopulated();

    private void SetAddressProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
    {
        // An equal value does nothing; a real change means the old coordinate, mark and
        // verification no longer describe the text.
        if (!SetProperty(ref storage, value, propertyName))
        {
            return;
        }

        // Clearing through the setter raises LocationChanged when a coordinate was present.
        Location = null;
        LocationMark = null;
        IsVerified = false;

        RaisePropertyChanged(nameof(FullAddress));
        RaisePropertyChanged(nameof(LocationSummary));

        AddressChanged?.Invoke(this, EventArgs.Empty);
    }

    public void UpdateFromSuggestResult(IGisSuggestAddressResult result)
    {
        // A null suggestion is ignored and the current address is left untouched.
        if (result == null)
        {
            return;
        }

        // Keys from the previous address are reset, with the area key falling back to the default
        // from UpdateFromValue, until verification supplies new ones.
        Jurisdiction = null;
        ReportingDistrict = null;
        CadAreaKey = _defaultCadAreaKey;
        CadBeatKey = null;
        CadSectorKey = null;

        // Writes the text and the verified flag directly and nulls the coordinate without
        // LocationChanged.
        UpdateFromAddressBase(result);
        AddressChanged?.Invoke(this, EventArgs.Empty);
        // Started after AddressChanged, so listeners see the unverified suggestion first.
        FireAndForgetVerify(result);
    }

    public void UpdateFromMapLocation(GeoCoordinate? location)
    {
        // A null location clears every field and starts no lookup; a value sets placeholder street
        // text built from the point.
        UpdateFromLocation(location);

        if (location.HasValue)
        {
            FireAndForgetLookupLocation(location.Value);
        }
    }

    public void UpdateFromValue(IAddressField addressField)
    {
        // Stored first because the area key below and every later key reset fall back to it.
        _defaultCadAreaKey = addressField.CadAreaKey;

        LocationRequestLookupType = addressField.LookupType.ToGisAddressLookupType();
        Proximity = addressField.Proximity;
        LookupBoundaries = addressField.LookupBoundaries;
        CadAgencyKey = addressField.CadAgencyKey;

        AddressValue value = addressField.Value;
        Jurisdiction = value?.Jurisdiction;
        ReportingDistrict = value?.ReportingDistrict;
        // With no saved value or no saved area key, the configured default is used; a null value
        // gives CadAreaKey equal to addressField.CadAreaKey.
        CadAreaKey = value?.CadAreaKey ?? _defaultCadAreaKey;
        CadBeatKey = value?.CadBeatKey;
        CadSectorKey = value?.CadSectorKey;

        // Written directly, so there is no invalidation and no event; a null value leaves all text
        // null, the flag false and no coordinate.
        UpdateFromFields(value?.StreetFullText, value?.City, value?.State, value?.Zip,
            value?.LocationName, value?.LocationMark, value?.IsVerified, value?.Location);
    }

    public void ClearAllFields()
    {
        // The pending service request is cancelled before the fields are reset.
        _addressVerification.Cancel();

        Jurisdiction = null;
        ReportingDistrict = null;
        CadAreaKey = _defaultCadAreaKey;
        CadBeatKey = null;
        CadSectorKey = null;

        // Six nulls plus the defaults reset the text and the coordinate; the null flag becomes
        // false.
        UpdateFromFields(null, null, null, null, null, null);
        // Cleared here so the summary leaves the verifying text without waiting for a result
        // handler.
        IsVerifying = false;
    }

    private void UpdateFromVerifyResult(IGisVerifyAddressResult result)
    {
        if (result != null)
        {
            // A null result keeps the suggestion's text and keys, and only the coordinate and the
            // busy flag change below.
            UpdateFromAddressResult(result);
        }

        // Must follow UpdateFromAddressResult, which writes _location to null. Both latitude and
        // longitude are needed, so a result with only one gives no coordinate. The setter raises
        // LocationChanged.
        Location = result == null || (!result.Lat.HasValue || !result.Lng.HasValue)
            ? null
            : new GeoCoordinate(result.Lat.GetValueOrDefault(), result.Lng.GetValueOrDefault());

        IsVerifying = false;

        AddressChanged?.Invoke(this, EventArgs.Empty);
    }

    private void UpdateFromLookupResult(IGisVerifyAddressResult result, GeoCoordinate location)
    {
        if (result != null)
        {
            UpdateFromAddressResult(result);
            // The dropped point is restored after UpdateFromAddressResult nulled it, rather than
            // any coordinate from the result.
            Location = location;
        }
        else
        {
            // Without a result, the placeholder text built from the point is kept together with
            // the point.
            UpdateFromLocation(location);
        }

        IsVerifying = false;

        AddressChanged?.Invoke(this, EventArgs.Empty);
    }

    private void UpdateFromAddressResult(IGisVerifyAddressResult result)
    {
        Jurisdiction = result?.Jurisdiction;
        ReportingDistrict = result?.ReportingDistrict;

        // The null-conditional chain gives null for a null result. Otherwise the first boundary,
        // if any, supplies all three keys, and with none the keys keep their earlier values.
        IGisCadBoundary areaBoundary = result?.AddressCadBoundaries.FirstOrDefault();
        if (areaBoundary != null)
        {
            CadAreaKey = areaBoundary.AreaKey;
            CadBeatKey = areaBoundary.BeatKey;
            CadSectorKey = areaBoundary.SectorKey;
        }

        // Runs last, so the text, the flag and the null coordinate from the result overwrite the
        // fields.
        UpdateFromAddressBase(result);
    }

    private void UpdateFromAddressBase(IGisAddressResultBase result)
    {
        string streetFullText = result?.Address;
        string city = result?.City;
        string state = result?.State;
        string zip = result?.ZipCode;
        string locationName = result?.LocationName;
        string locationMark = result?.LocationMark;
        bool? isVerified = result?.IsVerified;

        UpdateFromFields(streetFullText, city, state, zip, locationName, locationMark, isVerified);
    }

    private void UpdateFromLocation(GeoCoordinate? location)
    {
        if (!location.HasValue)
        {
            ClearAllFields();
            return;
        }

        Jurisdiction = null;
        ReportingDistrict = null;
        CadAreaKey = _defaultCadAreaKey;
        CadBeatKey = null;
        CadSectorKey = null;

        // Only the street text is set; the other parts become null, the flag false, and the
        // coordinate is stored directly.
        UpdateFromFields(AddressValue.FormatForStreetFullText(location.Value), null, null, null, null, null,
            location: location.Value);
    }

    /// <summary>
    /// Backing fields are set under their property names, so bindings update while the public
    /// setters' side effects are skipped.
    /// </summary>
    private void UpdateFromFields(string streetFullText, string city, string state, string zip,
        string locationName, string locationMark, bool? isVerified = null, GeoCoordinate? location = null)
    {
        SetProperty(ref _streetFullText, streetFullText, nameof(StreetFullText));
        SetProperty(ref _city, city, nameof(City));
        SetProperty(ref _state, state, nameof(State));
        SetProperty(ref _zip, zip, nameof(Zip));
        SetProperty(ref _locationName, locationName, nameof(LocationName));
        SetProperty(ref _locationMark, locationMark, nameof(LocationMark));

        SetProperty(ref _location, location, nameof(Location));
        // A missing verification flag counts as not verified.
        SetProperty(ref _isVerified, isVerified ?? false, nameof(IsVerified));

        // Raised explicitly because these two properties are computed from the fields.
        RaisePropertyChanged(nameof(FullAddress));
        RaisePropertyChanged(nameof(LocationSummary));
    }

    public AddressValue ToValue()
    {
        // If any of the six text parts is non-empty, the full value with keys is returned;
        // otherwise a coordinate alone gives a location-only value, and with neither the result is
        // null.
        if (IsAddressPopulated())
        {
            return new AddressValue(StreetFullText, City, State, Zip, LocationName, LocationMark, IsVerified,
                Location, Jurisdiction, ReportingDistrict, CadAreaKey, CadBeatKey, CadSectorKey);
        }

        return Location != null ? new AddressValue(Location.Value) : null;
    }

    private bool IsAddressPopulated()
    {
        return AreAnyFieldsPopulated(StreetFullText, City, State, Zip,
            LocationName, LocationMark);
    }

    private bool AreAnyFieldsPopulated(params string[] fields)
    {
        // Null and empty count as missing; whitespace-only text counts as populated.
        return fields.Any(x => !string.IsNullOrEmpty(x));
    }

    #region GIS Calls

    private void FireAndForgetVerify(IGisSuggestAddressResult suggest)
    {
        // Set before the request so the summary shows progress until a result handler clears it.
        IsVerifying = true;
        Location = null;

        // The callback hands the result to the dispatch service instead of applying it inside the
        // service callback.
        _addressVerification.VerifySuggestAddressAsync(suggest, _lookupBoundaries,
            result =>
            {
                _dispatchService.InvokeAsync(() => UpdateFromVerifyResult(result));
            }, CadAgencyKey);
    }

    private void FireAndForgetLookupLocation(GeoCoordinate location)
    {
        IsVerifying = true;
        // The dropped point is shown at once through the setter while the address text is looked
        // up.
        Location = location;

        // Carries the configured lookup type, the boundaries flag and the agency key.
        GisLookupRequest request = new(location.Latitude, location.Longitude, LookupBoundaries,
            LocationRequestLookupType, CadAgencyKey);
        _addressVerification.LookupAddressForLocationAsync(request, result =>
        {
            // The captured point is passed along so that UpdateFromLookupResult can keep it.
            _dispatchService.InvokeAsync(() => UpdateFromLookupResult(result, location));
        });
    }

    #endregion

    public void Destroy()
    {
        // Only the verification service is disposed; event subscribers are not removed.
        _addressVerification?.Dispose();
    }

    #region Fields

    private readonly IGisServiceAddressVerification _addressVerification;
    private readonly IUiDispatchService _dispatchService;

    /// <summary>
    /// Null until UpdateFromValue runs; every reset of CadAreaKey uses it.
    /// </summary>
    private string _defaultCadAreaKey;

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
    private bool _lookupBoundaries;
    private string _reportingDistrict;
    private string _jurisdiction;
    private string _cadAgencyKey;
    private string _cadAreaKey;
    private string _cadBeatKey;
    private string _cadSectorKey;

    #endregion
}
