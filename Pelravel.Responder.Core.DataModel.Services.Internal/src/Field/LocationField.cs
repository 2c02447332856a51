/*
 * A field holding an optional coordinate that is bound to two separate JSON paths, one for
 * latitude and one for longitude. Path checks, path-dictionary registration, loading and saving
 * all handle both paths. A coordinate is loaded only when both halves are present. A null value
 * writes nothing. Text input is parsed with `GeoCoordinate.TryParse`.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
    public class LocationField : BaseBoundPrimitiveField<GeoCoordinate?, ILocationFieldTypeSpec,
        ILocationPrimitiveBinding>, Responder.Core.DataModel.Services.Form.Field.ILocationField
    {
        /// <summary>
        /// Each cached path is passed by ref to the base `AddSelfToPathDictionary` helper, one per
        /// bound path.
        /// </summary>
        private string? _latitudePath;
        private string? _longitudePath;

        public LocationField(IFieldContext context, ILocationFieldConfig fieldConfig)
            : base(context.LoggerFactory.CreateLogger<LocationField>(), context, fieldConfig,
                DataType.Coordinate)
        {
        }
        
        public override bool IsBoundToPath(string path)
        {
            // A match on either path counts as bound.
            return DataBinding.LatitudePath.Equals(path) || DataBinding.LongitudePath.Equals(path);
        }

        public override void AddSelfToPathDictionary(IDictionary<string, IInternalNode> dictionary)
        {
            AddSelfToPathDictionary(dictionary, ref _latitudePath, DataBinding.LatitudePath);
            AddSelfToPathDictionary(dictionary, ref _longitudePath, DataBinding.LongitudePath);
        }

        public override bool HasBindingMatchingPath(ISet<string> paths, out string matchingPath)
        {
            matchingPath = null;
            // Latitude is checked first; if the set holds both paths, the latitude path is
            // reported.
            if (paths.Contains(DataBinding.LatitudePath))
            {
                matchingPath = DataBinding.LatitudePath;
            }
            else if (paths.Contains(DataBinding.LongitudePath))
            {
                matchingPath = DataBinding.LongitudePath;
            }
            return matchingPath != null;
        }
        
        protected override GeoCoordinate? GetLoadedValue(JToken root, ILocationPrimitiveBinding binding)
        {
            var latitude = LoadReal(root, binding.LatitudePath);
            var longitude = LoadReal(root, binding.LongitudePath);

            // A half-present pair, e.g. latitude 51.5 with no longitude, loads as null rather than
            // a partial coordinate.
            if (!latitude.HasValue || !longitude.HasValue)
            {
                return null;
            }

            return new GeoCoordinate(latitude.Value, longitude.Value);
        }

        protected override bool TryParse(string text, out GeoCoordinate? value)
        {
            if (GeoCoordinate.TryParse(text, out var coordinate))
            {
                value = coordinate;
                return true;
            }

            // On a failed parse the output is null and false is returned.
            value = default;
            return false;
        }

        protected override void SaveValue(JToken root, ILocationPrimitiveBinding binding)
        {
            // With no value, neither path is written and the token is left as it was.
            if (Value.HasValue)
            {
                var coordinate = Value.Value;
                SaveReal(root, binding.LatitudePath, coordinate.Latitude);
                SaveReal(root, binding.LongitudePath, coordinate.Longitude);
            }
        }

        protected override string ToDisplayString(GeoCoordinate? value)
        {
            // A null coordinate displays as an empty string.
            return value?.ToString() ?? string.Empty;
        }

        protected override GeoCoordinate? GetDefaultValue()
        {
            // The default is null, meaning no location is set.
            return default;
        }
    }
}
