/*
 * Binds a nullable DateOnly form value to one path in a JSON document. Loading reads a date at the
 * binding's field path, and the base class can also ask for the raw string stored at that same
 * path. Saving writes the current Value back there. Typed text is parsed with DateOnly.TryParse,
 * and a failed parse is reported with the invalid-date resource filled in with the short date
 * watermark. Display and formatted output go through shared date helpers, and an unloaded field
 * starts empty.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.Util.Parsing;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field
{
  public class DateField :
    BaseSimpleBoundPrimitiveField<DateOnly?, IDateFieldTypeSpec, ISimplePrimitiveBinding>,
    IDateField
  {
    public DateField(
      IFieldContext context,
      IDateFieldConfig config) : base(context.LoggerFactory.CreateLogger<DateField>(), context, config, DataType.Date)
    {
    }

    protected override DateOnly? GetLoadedValue(Newtonsoft.Json.Linq.JToken root, ISimplePrimitiveBinding binding)
    {
      return LoadDate(root, binding.FieldPath);
    }

    protected override string GetUnrepresentableValue(Newtonsoft.Json.Linq.JToken root, ISimplePrimitiveBinding binding)
    {
      return LoadString(root, binding.FieldPath);
    }

    /// <summary>
    /// DateOnly.TryParse without a culture argument follows the current culture's date rules. On
    /// failure, value is set to null, the default of DateOnly?.
    /// </summary>
    protected override bool TryParse(string text, out DateOnly? value)
    {
      if (DateOnly.TryParse(text, out var parsed))
      {
        value = parsed;
        return true;
      }
      value = default;
      return false;
    }

    public override string GetParseFailedValidationMessage()
    {
      // The watermark goes into the resource's single format item, so the message can show the
      // expected input pattern.
      return String.Format(Resources.DataModel_InvalidDate,
        DateResourceManager.DateTime_DateShortWatermark);
    }

    protected override string ToDisplayString(DateOnly? value)
    {
      return DateParsing.ToDateDisplayValue(value);
    }
    
    public override string ToFormattedString(string responderFormat)
    {
      // Formats the field's current Value rather than a passed-in value, using the caller's format
      // string.
      return LiteralFormatter.PrintDate(Value, responderFormat);
    }

    protected override void SaveValue(Newtonsoft.Json.Linq.JToken root, ISimplePrimitiveBinding binding)
    {
      SaveDate(root, binding.FieldPath, Value);
    }

    /// <summary>
    /// A date field has no configured default, so it always starts as null.
    /// </summary>
    protected override DateOnly? GetDefaultValue()
    {
      return null;
    }
  }
}
