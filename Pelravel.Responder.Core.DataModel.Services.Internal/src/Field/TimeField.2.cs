/*
 * Implements a time-of-day field stored at one JSON path. The base class calls these overrides to
 * load and save a TimeOnly, fall back to the raw string when needed, parse typed text, and build
 * display and formatted strings. There is no default value, and a failed parse is reported with a
 * message that includes the time watermark.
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
using DataType = Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource.DataType;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class TimeField(
    IFieldContext context,
    ITimeFieldConfig fieldConfig) :
    BaseSimpleBoundPrimitiveField<TimeOnly?, ITimeFieldTypeSpec, ISimplePrimitiveBinding>(
        context.LoggerFactory.CreateLogger<TimeField>(), context, fieldConfig, DataType.Time),
    ITimeField
{
    protected override TimeOnly? GetDefaultValue()
    {
        return null;
    }

    protected override TimeOnly? GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
    {
        return LoadTime(root, binding.FieldPath);
    }

    /// <summary>
    /// Reads the bound path as plain text rather than as a time, so a stored value that is not a
    /// time can still be returned as a string.
    /// </summary>
    protected override string? GetUnrepresentableValue(JToken root, ISimplePrimitiveBinding binding)
    {
        return LoadString(root, binding.FieldPath);
    }

    /// <summary>
    /// Uses TimeOnly.TryParse with the current culture; on failure value is null and false is
    /// returned so the base can show GetParseFailedValidationMessage.
    /// </summary>
    protected override bool TryParse(string text, out TimeOnly? value)
    {
        if (TimeOnly.TryParse(text, out TimeOnly temp))
        {
            value = temp;
            return true;
        }
        value = null;
        return false;
    }

    public override string GetParseFailedValidationMessage()
    {
        // The watermark is put into the resource string's placeholder so the message shows the
        // expected input format.
        return string.Format(Resources.DataModel_InvalidTime, DateResourceManager.DateTime_TimeWatermark);
    }

    protected override string ToDisplayString(TimeOnly? value)
    {
        return DateParsing.ToTimeDisplayValue(value);
    }

    /// <summary>
    /// Formats the field's current Value with the given format and ignores any value passed to
    /// other methods.
    /// </summary>
    public override string? ToFormattedString(string responderFormat)
    {
        return LiteralFormatter.PrintTime(Value, responderFormat);
    }

    protected override void SaveValue(JToken? root, ISimplePrimitiveBinding binding)
    {
        SaveTime(root, binding.FieldPath, Value);
    }
}
