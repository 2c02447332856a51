/*
 * Height field that holds either one height or a min–max range, stored as one or two integers in
 * the JSON document. Whether it works as a range comes from the field type's variant, and that
 * choice steers parsing and the wording of the validation message.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Properties;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
  public class HeightMeasurementField :
    BaseBoundRangeField<IMeasurementFieldTypeSpec>,
    IInternalHeightMeasurementField,
    IHeightMeasurementField
  {
    public HeightMeasurementField(
      IFieldContext context,
      IMeasurementFieldConfig fieldConfig) : base(context.LoggerFactory.CreateLogger<HeightMeasurementField>(), context, fieldConfig, DataType.HeightMeasurement)
    {
      
    }

    /// <summary>
    /// Range mode is fixed by configuration, not by what was loaded, so one stored value can be
    /// read in either mode.
    /// </summary>
    public override bool IsRange => FieldTypeSpec.Variant.IsRangeVariant();
    
    public override string GetParseFailedValidationMessage()
    {
      return IsRange ? Resources.DataModel_InvalidHeightRange : Resources.DataModel_InvalidHeight;
    }

    protected override bool TryParse(string text, out IRangeValue result)
    {
      // Parsing is delegated with the current range mode; result is assigned whatever
      // TryParseValid returns, even on failure.
      var success = HeightMeasurementValue.TryParseValid(text, IsRange, out var parsedValue);
      
      result = parsedValue;
      
      return success;
    }

    protected override IRangeValue GetLoadedValue(Newtonsoft.Json.Linq.JToken root, IRangePrimitiveBinding binding)
    {
      // The max is read only when the binding has a max path; otherwise it is null.
      var exactOrMinValue = LoadInteger(root, binding.ExactOrMinPath);
      var maxValue = binding.HasMaxPath() ? LoadInteger(root, binding.MaxPath) : null;

      // No exact-or-min value means no height, even if a max is stored.
      if (exactOrMinValue == null)
      {
        return null;
      }
      
      // A missing max reuses the exact-or-min value and passes false as the last flag. For
      // example, a stored min of 66 alone gives 66 to 66 with false, while 60 and 72 give 60 to 72
      // with true.
      return new HeightMeasurementValue(
        new HeightParsedValue(exactOrMinValue.Value, true),
        new HeightParsedValue((maxValue ?? exactOrMinValue).Value, true),
        IsRange,
        maxValue != null);
    }
  }
}
