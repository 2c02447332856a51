/*
 * Maps one composite address value onto many separate JSON paths in a report document. Loading
 * reads each part and builds an AddressValue, and saving writes each part back. An address with
 * nothing filled in is treated as no value at all. The field registers itself in a path dictionary
 * under its online-validation paths and their parent paths, which are computed once and cached.
 * When the configured calculated behaviour is HereAddressDefaultLocationBehaviour, the last
 * calculated address is kept and becomes the field's default value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class AddressField : BaseBoundPrimitiveField<AddressValue, IAddressFieldTypeSpec,
        IAddressPrimitiveBinding>, IInternalAddressField
{
    /// <summary>
    /// Set once in the constructor. It is false when the config is null or uses any other
    /// calculated behaviour, and in that case SetValueFromCalculation never records anything.
    /// </summary>
    private readonly bool _isHereAddressCalculated;
    /// <summary>
    /// Stays null until a calculation delivers an AddressValue while _isHereAddressCalculated is
    /// true. Each later calculation overwrites it, and GetDefaultValue returns it.
    /// </summary>
    private AddressValue _hereCalculatedValue;
    /// <summary>
    /// Null when the config is null or sets no provider, so GetCadJurisdictionManualFields then
    /// returns null.
    /// </summary>
    private readonly Func<IEnumerable<IInternalField>> _cadJurisdictionManualFieldProvider;
    /// <summary>
    /// Built on the first AddSelfToPathDictionary call and never rebuilt, so the converter passed
    /// on later calls has no effect.
    /// </summary>
    private HashSet<string> _paths;

    /// <summary>
    /// The config is read with null-conditional access, so a null config leaves the flag false and
    /// CadAgencyKey and the provider null.
    /// </summary>
    public AddressField(IFieldContext context, IAddressFieldConfig config) : base(context.LoggerFactory.CreateLogger<AddressField>(), context, config, DataType.Address)
    {
        _isHereAddressCalculated = config?.CalculatedValueBehaviour is HereAddressDefaultLocationBehaviour;
        CadAgencyKey = config?.CadAgencyKey;
        _cadJurisdictionManualFieldProvider = config?.CadJurisdictionManualFieldProvider;
    }

    public AddressFieldTypeProximity Proximity => FieldTypeSpec.Proximity;
    public LookupType LookupType => FieldTypeSpec.LookupType;
    public bool LookupBoundaries => FieldTypeSpec.LookupBoundaries;

    /// <summary>
    /// Exact, case-sensitive string comparison against every bound path; a child or parent path
    /// does not count as a match.
    /// </summary>
    public override bool IsBoundToPath(string path)
    {
        return DataBinding.AllPaths.Any(x => x.Equals(path));
    }

    public override void AddSelfToPathDictionary(IDictionary<string, IInternalNode> dictionary)
    {
        // A null list path means the field is not inside a list, so each path is registered as is.
        var listPath = GetListPath();
        if (listPath == null)
        {
            EnsurePathsPopulated(p => p.ToOnlineValidationPath());
            _paths.ForEach(p => dictionary.TryAddIfNonNull(p, this));
        }
        else
        {
            // For every field in the list, the online validation-relevant paths will first provide
            // an 'overall' path for the full person, and then paths for the individual fields that
            // are individually calculated. This is not the case for lists of addresses, which combine
            // all fields to provide a single path. For this reason, we add the path that only the
            // overall field uses, and then combine it with the list path to have a single online
            // validation path for each address list field
            EnsurePathsPopulated(p => p.ToOnlineValidationListChildPath());
            // Every cached child path is prefixed with this list's path, so each list entry gets
            // its own keys.
            _paths.ForEach(p => dictionary.TryAddIfNonNull(p.CombineListPath(listPath), this));
        }
    }

    private void EnsurePathsPopulated(Func<string, string> toOnlineValidationPath)
    {
        if (_paths == null)
        {
            _paths = DataBinding.AllPaths.Select(toOnlineValidationPath).ToHashSet();
            // ToList takes a snapshot because adding to the HashSet while enumerating it would
            // throw. Each path's parent is added so a lookup by the enclosing object also finds
            // this field, and three sibling paths collapse to one parent entry.
            _paths.ToList().ForEach(path => _paths.Add(path.RemoveFinalPathComponent()));
        }
    }

    public string CadAgencyKey { get; }

    public override bool HasBindingMatchingPath(ISet<string> paths, out string matchingPath)
    {
        // Uses LINQ Intersect, so the first match is taken in the enumeration order of the given
        // set. With no overlap, matchingPath is null and the method returns false.
        matchingPath = paths.Intersect(DataBinding.AllPaths).FirstOrDefault();
        return matchingPath != null;
    }

    protected override AddressValue GetLoadedValue(JToken root, IAddressPrimitiveBinding binding)
    {
        var streetFullText = LoadString(root, binding.StreetFullTextPath);
        var city = LoadString(root, binding.CityPath);
        var state = LoadString(root, binding.StatePath);
        var zip = LoadString(root, binding.ZipPath);
        var locationName = LoadString(root, binding.LocationNamePath);
        var locationMark = LoadString(root, binding.LocationMarkPath);
        var latitude = LoadReal(root, binding.LatitudePath);
        var longitude = LoadReal(root, binding.LongitudePath);
        // A missing or null verified flag loads as false rather than null.
        var verified = LoadBoolean(root, binding.VerifiedPath) ?? false;
        var jurisdiction = LoadString(root, binding.JurisdictionPath);
        var reportingDistrict = LoadString(root, binding.ReportingDistrictPath);
        var cadArea = LoadString(root, binding.CadAreaKeyPath);
        var cadBeat = LoadString(root, binding.CadBeatKeyPath);
        var cadSector = LoadString(root, binding.CadSectorKeyPath);

        // Coordinates are kept only as a pair: a stored latitude of 34.05 with no longitude yields
        // a null location, and the latitude is dropped.
        var location = latitude != null && longitude != null
            ? new Infrastructure.LocationServices.Location.GeoCoordinate(latitude!.Value, longitude!.Value)
            : (Infrastructure.LocationServices.Location.GeoCoordinate?) null;

        var value = new AddressValue(streetFullText, city, state, zip, locationName, locationMark, verified, location, jurisdiction, reportingDistrict, cadArea, cadBeat, cadSector);
        return value.IsPopulated ? value : null; // An empty AddressValue object is the same as no AddressValue at all
    }

    protected override void SaveValue(JToken root, IAddressPrimitiveBinding binding)
    {
        // Writes from the current Value, not from any argument. When Value is null, nothing at all
        // is written.
        var val = Value;
        if (val != null)
        {
            SaveString(root, binding.StreetFullTextPath, val.StreetFullText);
            SaveString(root, binding.CityPath, val.City);
            SaveString(root, binding.StatePath, val.State);
            SaveString(root, binding.ZipPath, val.Zip);
            SaveString(root, binding.LocationNamePath, val.LocationName);
            SaveString(root, binding.LocationMarkPath, val.LocationMark);
            SaveBoolean(root, binding.VerifiedPath, val.IsVerified);
            SaveString(root, binding.JurisdictionPath, val.Jurisdiction);
            SaveString(root, binding.ReportingDistrictPath, val.ReportingDistrict);
            SaveString(root, binding.CadAreaKeyPath, val.CadAreaKey);
            SaveString(root, binding.CadSectorKeyPath, val.CadSectorKey);
            SaveString(root, binding.CadBeatKeyPath, val.CadBeatKey);

            // The latitude and longitude paths are written only when a location exists; otherwise
            // they are left untouched.
            if (val.Location is {} location)
            {
                SaveReal(root, binding.LatitudePath, location.Latitude);
                SaveReal(root, binding.LongitudePath, location.Longitude);
            }
        }
    }

    protected override bool SetValueUnsafe(object value, IFormUpdateContext context)
        => base.SetValueUnsafe(value is AddressValue {IsPopulated: false} ? null : value, context);

    protected override string ToDisplayString(AddressValue value) => Value?.ToString(); // Because we display the verified location, and not the address

    /// <summary>
    /// Null unless a calculation was recorded in SetValueFromCalculation.
    /// </summary>
    protected override AddressValue GetDefaultValue() => _hereCalculatedValue;

    /// <summary>
    /// Records the calculated address before delegating, and always returns the base result. A
    /// value that is not an AddressValue is passed on but not recorded.
    /// </summary>
    public override bool SetValueFromCalculation(object value, IFormUpdateContext context)
    {
        if (_isHereAddressCalculated)
        {
            // Record the value the Here Maps service calculated for us. We want to be able to use raw
            // values that we've calculated if there is no manual/saved value, so that it can be sent,
            // but we also want to store it in _hereCalculatedValue
            if (value is AddressValue addressValue)
            {
                _hereCalculatedValue = addressValue;
            }
        }

        return base.SetValueFromCalculation(value, context);
    }
    
    public IEnumerable<IInternalField> GetCadJurisdictionManualFields() => _cadJurisdictionManualFieldProvider?.Invoke();
}
