/*
 * Binds a nullable date-and-time-with-offset value to one path of a JSON record, with no value as
 * the default. The base field calls these hooks to load, parse typed text, build validation text,
 * display and save. Each hook passes straight through to a shared loader or saver, DateParsing or
 * LiteralFormatter.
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

public class TimestampField(IFieldContext context, ITimestampFieldConfig fieldConfig)
    : BaseSimpleBoundPrimitiveField<DateTimeOffset?, ITimestampFieldTypeSpec, ISimplePrimitiveBinding>(
            context.LoggerFactory.CreateLogger<TimestampField>(),
            context,
            fieldConfig,
            DataType.Timestamp),
        ITimestampField
{
    protected override DateTimeOffset? GetDefaultValue() => null;

    protected override DateTimeOffset? GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
    {
        return LoadTimestamp(root, binding.FieldPath);
    }

    /// <summary>
    /// DateParsing.TryParseTimestampLocal does all the work here and sets both the out value and
    /// the returned flag.
    /// </summary>
    protected override bool TryParse(string text, out DateTimeOffset? value)
    {
        return DateParsing.TryParseTimestampLocal(text, out value);
    }

    public override string GetParseFailedValidationMessage()
    {
        return string.Format(Resources.DataModel_InvalidTimestamp, DateResourceManager.DateTime_TimestampWatermark);
    }

    protected override string ToDisplayString(DateTimeOffset? value) => DateParsing.ToTimestampValue(value);

    /// <summary>
    /// Formats the field's current Value, not a value passed in, with the given format string.
    /// </summary>
    public override string ToFormattedString(string responderFormat)
    {
        return LiteralFormatter.PrintTimestamp(Value, responderFormat);
    }

    /// <summary>
    /// When Value is null nothing is written, so whatever entry is already stored at the field path
    /// is left as it was instead of being cleared.
    /// </summary>
    protected override void SaveValue(JToken root, ISimplePrimitiveBinding binding)
    {
        if (Value != null)
        {
            SaveTimestamp(root, binding.FieldPath, Value);
        }
    }
}
