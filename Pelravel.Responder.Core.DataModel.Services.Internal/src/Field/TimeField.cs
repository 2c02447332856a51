/*
 * Binds a nullable time-of-day value to one path of a JSON record, with no value as the default.
 * The base field decides when to load, parse, validate, display and save, and calls the hooks here
 * for each step. Each hook hands the time-specific work to a shared loader or saver, TimeOnly,
 * DateParsing or LiteralFormatter.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Newtonsoft.Json.Linq;
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class TimeField(IFieldContext context, ITimeFieldConfig fieldConfig)
    : BaseSimpleBoundPrimitiveField<TimeOnly?, ITimeFieldTypeSpec, ISimplePrimitiveBinding>(
            context.LoggerFactory.CreateLogger<TimeField>(),
            context,
            fieldConfig,
            DataType.Time),
        ITimeField
{
    protected override TimeOnly? GetDefaultValue() => null;

    protected override TimeOnly? GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
    {
        return LoadTime(root, binding.FieldPath);
    }

    /// <summary>
    /// Reads the entry stored at the same field path as plain text rather than as a time, so the
    /// base field has the stored text as well as the typed value.
    /// </summary>
    protected override string GetUnrepresentableValue(JToken root, ISimplePrimitiveBinding binding)
    {
        return LoadString(root, binding.FieldPath);
    }

    /// <summary>
    /// TimeOnly.TryParse reads the text under the current culture, so what counts as a valid time,
    /// such as "14:30", follows the user's locale settings. On failure the out value is set to
    /// null, and the false result makes the base field show the parse-failed message.
    /// </summary>
    protected override bool TryParse(string text, out TimeOnly? value)
    {
        TimeOnly timeResult;
        if (TimeOnly.TryParse(text, out timeResult))
        {
            value = timeResult;
            return true;
        }

        value = null;
        return false;

    }

    /// <summary>
    /// The message template is filled with the time watermark, so the user sees the input shape the
    /// field expects.
    /// </summary>
    public override string GetParseFailedValidationMessage()
    {
        return string.Format(Resources.DataModel_InvalidTime, DateResourceManager.DateTime_TimeWatermark);
    }

    protected override string ToDisplayString(TimeOnly? value) => DateParsing.ToTimeDisplayValue(value);

    public override string ToFormattedString(string responderFormat)
    {
        return LiteralFormatter.PrintTime(Value, responderFormat);
    }

    protected override void SaveValue(JToken root, ISimplePrimitiveBinding binding)
    {
        SaveTime(root, binding.FieldPath, Value);
    }
}
