/*
 * A form field holding an optional year and month, bound to a single JSON path. It provides
 * loading, saving, parsing of typed text, the parse-failure message, display text and output
 * formatting for that type, and the base class calls these overrides.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Filter;
using Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Sort;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class YearMonthField : BaseSimpleBoundPrimitiveField<YearMonth?, IYearMonthFieldTypeSpec, ISimplePrimitiveBinding>, IYearMonthField
{
    public YearMonthField(IFieldContext context, Base.Form.Config.IYearMonthFieldConfig fieldConfig)
        : base(context.LoggerFactory.CreateLogger<YearMonthField>(), context, fieldConfig, DataType.YearMonth)
    {
    }

    /// <summary>
    /// A new field starts empty instead of at any particular month.
    /// </summary>
    protected override YearMonth? GetDefaultValue() => null;

    protected override YearMonth? GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
    {
        return LoadYearMonth(root, binding.FieldPath);
    }      

    protected override bool TryParse(string text, out YearMonth? value)
    {
        // A failed parse sets the out value to null, not to a default YearMonth, so a failed parse
        // is never mistaken for a real month.
        if (YearMonth.TryParse(text, out var yearMonth))
        {
            value = yearMonth;
            return true;
        }

        value = null;
        return false;
    }

    public override string GetParseFailedValidationMessage()
    {
        // The invalid-year-month message is filled in with the year-month watermark text, so the
        // user sees the expected input shape.
        return String.Format(Resources.DataModel_InvalidYearMonth, DateResourceManager.DateTime_YearMonthWatermark);
    }

    protected override void SaveValue(JToken root, ISimplePrimitiveBinding binding)
    {
        // The value is passed on even when null, unlike the timestamp field, which skips saving an
        // empty value. How null is written is up to SaveYearMonth.
        SaveYearMonth(root, binding.FieldPath, Value);
    }

    protected override string ToDisplayString(YearMonth? value)
    {
        return DateParsing.ToYearMonthDisplayValue(value);
    }

    public override string ToFormattedString(string responderFormat)
    {
        // Formats the current value, not a given one, using the supplied output format.
        return LiteralFormatter.PrintYearMonth(Value, responderFormat);
    }
}
