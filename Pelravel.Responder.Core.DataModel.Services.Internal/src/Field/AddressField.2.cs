/*
 * Reads and writes an address field's value as separate parts of a JSON document, using the paths
 * its binding names: text parts as strings, latitude and longitude as reals, and the verified flag
 * as a boolean. Loading builds one AddressValue from those parts. An address with nothing
 * populated, whether loaded or set, leaves the field null. When the configured calculated value
 * behaviour is HereAddressDefaultLocationBehaviour, each non-null calculated address is cached and
 * later served as the field's default value. Path matching compares the given paths with every
 * path the binding holds.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Internal.Copier;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util;
using Newtonsoft.Json.Linq;

using Formatting = Newtonsoft.Json.Formatting;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
public class AddressField : BaseBoundPrimitiveField<AddressValue, IAddressFieldTypeSpec, IAddressPrimitiveBinding>,
		IInternalAddressField
{
	/// <summary>
	/// Fixed at construction; a null config makes the pattern test fail, so it is false.
	/// </summary>
	private readonly bool _isHereAddressCalculated;
	/// <summary>
	/// Null until a calculation supplies an address; GetDefaultValue returns it.
	/// </summary>
	private AddressValue? _hereCalculatedValue;

	public AddressField( IFieldContext context, IAddressFieldConfig? config )
			: base( context.LoggerFactory.CreateLogger<AddressField>(), context, config, DataType.Address )
	{
		_isHereAddressCalculated = config?.CalculatedValueBehaviour is HereAddressDefaultLocationBehaviour;

		CadAgencyKey = config?.CadAgencyKey;
		CadAreaKey = config?.CadAreaKey;
	}

	public AddressFieldTypeProximity Proximity => FieldTypeSpec.Proximity;
	public LookupType LookupType => FieldTypeSpec.LookupType;
	public bool LookupBoundaries => FieldTypeSpec.LookupBoundaries;

	public override bool IsBoundToPath( string path )
	{
		// A path matches only when it equals one of the binding's paths exactly.
		return DataBinding.AllPaths.Any( x => x.Equals( path ) );
	}

	public string? CadAgencyKey { get; }
	public string? CadAreaKey { get; set; }

	public override bool HasBindingMatchingPath( ISet<string> paths, out string? matchingPath )
	{
		// Takes the first shared path in the order the given set enumerates; no overlap gives null
		// and so false.
		matchingPath = paths.Intersect( DataBinding.AllPaths ).FirstOrDefault();

		return matchingPath is not null;
	}

	protected override AddressValue GetLoadedValue( JToken root, IAddressPrimitiveBinding binding )
	{
		// Each part is read on its own, so a part whose path is absent simply stays unset while
		// the others still load.
		var streetFullTextPath = LoadString( root, binding.StreetFullTextPath );
		var cityPath = LoadString( root, binding.CityPath );
		var statePath = LoadString( root, binding.StatePath );
		var zipPath = LoadString( root, binding.ZipPath );
		var locationNamePath = LoadString( root, binding.LocationNamePath );
		var locationMarkPath = LoadString( root, binding.LocationMarkPath );
		var latitudePath = LoadReal( root, binding.LatitudePath );
		var longitudePath = LoadReal( root, binding.LongitudePath );
		// A missing or unreadable verified flag loads as false.
		var verifiedPath = LoadBoolean( root, binding.VerifiedPath ).GetValueOrDefault();
		var jurisdictionPath = LoadString( root, binding.JurisdictionPath );
		var reportingDistrictPath = LoadString( root, binding.ReportingDistrictPath );
		var cadAreaKeyPath = LoadString( root, binding.CadAreaKeyPath );
		var cadSectorKeyPath = LoadString( root, binding.CadSectorKeyPath );
		var cadBeatKeyPath = LoadString( root, binding.CadBeatKeyPath );

		// A coordinate needs both halves; for example, a latitude without a longitude loads no
		// location at all.
		GeoCoordinate? location =
				latitudePath.HasValue && longitudePath.HasValue
						? new GeoCoordinate( latitudePath.Value, longitudePath.Value )
						: null;

		var value = new AddressValue( streetFullTextPath,
		                              cityPath,
		                              statePath,
		                              zipPath,
		                              locationNamePath,
		                              locationMarkPath,
		                              verifiedPath,
		                              location,
		                              jurisdictionPath,
		                              reportingDistrictPath,
		                              cadAreaKeyPath,
		                              cadBeatKeyPath,
		                              cadSectorKeyPath );

		// An address with nothing populated loads as null, so the field stays empty instead of
		// holding a blank address.
		return value.IsPopulated ? value : null;
	}

	protected override void SaveValue( JToken root, IAddressPrimitiveBinding binding )
	{
		AddressValue? value = Value;
		// A null value writes nothing, and whatever the document already holds at these paths is
		// left as it is.
		if ( value is not null )
		{
			SaveString( root, binding.StreetFullTextPath, value.StreetFullText );
			SaveString( root, binding.CityPath, value.City );
			SaveString( root, binding.StatePath, value.State );
			SaveString( root, binding.ZipPath, value.Zip );
			SaveString( root, binding.LocationNamePath, value.LocationName );
			SaveString( root, binding.LocationMarkPath, value.LocationMark );
			SaveBoolean( root, binding.VerifiedPath, value.IsVerified );
			SaveString( root, binding.JurisdictionPath, value.Jurisdiction );
			SaveString( root, binding.ReportingDistrictPath, value.ReportingDistrict );
			SaveString( root, binding.CadAreaKeyPath, value.CadAreaKey );
			SaveString( root, binding.CadSectorKeyPath, value.CadSectorKey );
			SaveString( root, binding.CadBeatKeyPath, value.CadBeatKey );

			// Latitude and longitude are written only when a location is present; otherwise their
			// paths are not touched.
			if ( value.Location is { } location )
			{
				SaveReal( root, binding.LatitudePath, location.Latitude );
				SaveReal( root, binding.LongitudePath, location.Longitude );
			}
		}
	}

	protected override bool SetValueUnsafe( object? value, IFormUpdateContext context )
	{
		// an address value that is not populated is passed on as null
		// so the field value remains null
		AddressValue? addressValue = value as AddressValue;
		// Values that are not AddressValue instances pass through unchanged; only a blank address
		// is turned into null.
		return base.SetValueUnsafe( addressValue is not null && !addressValue.IsPopulated ? null : value, context );
	}

	protected override string? ToDisplayString( AddressValue? value )
	{
		return Value?.ToString();
	}

	protected override AddressValue? GetDefaultValue()
	{
		// Gives null until a Here address calculation has run.
		return _hereCalculatedValue;
	}

	/// <remarks>
	/// This override allows to cache the calculated value for the default value.
	/// </remarks>
	public override bool SetValueFromCalculation( object? value, IFormUpdateContext context )
	{
		// sets the cached calculated value if the behaviour for this field is HereAddressDefaultLocationBehaviour
		if ( _isHereAddressCalculated )
		{
			// A null or non-address result leaves the cache holding the last good address, so the
			// default survives a calculation that yields nothing.
			AddressValue? calculatedValue = value as AddressValue;
			if ( calculatedValue is not null )
			{
				_hereCalculatedValue = calculatedValue;
			}
		}

		// The field value is set in every case; caching only adds to it.
		return base.SetValueFromCalculation( value, context );
	}
}
}
