/*
 * A form field holding an optional date and time with offset, bound to a single JSON path. It
 * loads from and saves to that path, parses typed text into a timestamp, and formats values for
 * display and for a given output format. The base class calls these overrides; this type supplies
 * only the timestamp-specific conversions and messages.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class TimestampField : BaseSimpleBoundPrimitiveField<DateTimeOffset?, ITimestampFieldTypeSpec, ISimplePrimitiveBinding>, ITimestampField
{
    public TimestampField(IFieldContext context, Base.Form.Config.ITimestampFieldConfig fieldConfig)
        : base(context.LoggerFactory.CreateLogger<TimestampField>(), context, fieldConfig, DataType.Timestamp)
    {
    }

    /// <summary>
    /// A new field starts empty, not at the current time.
    /// </summary>
    protected override DateTimeOffset? GetDefaultValue() => null;

    protected override DateTimeOffset? GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
    {
        return LoadTimestamp(root, binding.FieldPath);
    }      

    protected override bool TryParse(string text, out DateTimeOffset? value)
    {
        return DateParsing.TryParseTimestampLocal(text, out value);
    }

    public override string GetParseFailedValidationMessage()
    {
        // The invalid-timestamp message is filled in with the timestamp watermark text, so the
        // user sees the expected input shape.
        return String.Format(Resources.DataModel_InvalidTimestamp, DateResourceManager.DateTime_TimestampWatermark);
    }

    protected override string ToDisplayString(DateTimeOffset? value)
    {
        return DateParsing.ToTimestampValue(value);
    }

    public override string ToFormattedString(string responderFormat)
    {
        return LiteralFormatter.PrintTimestamp(Value, responderFormat);
    }

    protected override void SaveValue(JToken root, ISimplePrimitiveBinding binding)
    {
        // No timestamp is written for an empty field. This differs from the year-month field,
        // which passes null to its save helper.
        if (Value.HasValue)
        {
            SaveTimestamp(root, binding.FieldPath, Value);
        }
    }
}
