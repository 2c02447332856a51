/*
 * Binds a nullable year-and-month value to one path of a JSON record, with no value as the
 * default. The base field drives the load, parse, validate, display and save hooks. Each hook here
 * hands off to YearMonth, DateParsing, LiteralFormatter or the shared load and save helpers.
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
using Pelravel.Responder.Infrastructure.Util.Date;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class YearMonthField(IFieldContext context, IYearMonthFieldConfig fieldConfig)
    : BaseSimpleBoundPrimitiveField<YearMonth?, IYearMonthFieldTypeSpec,  ISimplePrimitiveBinding>(
            context.LoggerFactory.CreateLogger<YearMonthField>(),
            context,
            fieldConfig,
            DataType.YearMonth),
        IYearMonthField
{
    protected override YearMonth? GetDefaultValue() => null;

    protected override YearMonth? GetLoadedValue(JToken root, ISimplePrimitiveBinding binding)
    {
        return LoadYearMonth(root, binding.FieldPath);
    }

    /// <summary>
    /// Text goes through YearMonth.TryParseFromEdit, the parser for typed input. A successful
    /// result becomes the nullable value. On failure the value is set to null and false is
    /// returned, so the base field shows the parse-failed message.
    /// </summary>
    protected override bool TryParse(string text, out YearMonth? value)
    {
        if (YearMonth.TryParseFromEdit(text, out var year))
        {
            value = year;
            return true;
        }
            
        value = null;
        return false;
    }

    /// <summary>
    /// The message template is filled with the year-month watermark, so the user sees the input
    /// shape the field expects.
    /// </summary>
    public override string GetParseFailedValidationMessage()
    {
        return string.Format(Resources.DataModel_InvalidYearMonth, DateResourceManager.DateTime_YearMonthWatermark);
    }

    /// <summary>
    /// Value is written whether or not it is null. What a null write leaves in the record is up to
    /// SaveYearMonth.
    /// </summary>
    protected override void SaveValue(JToken root, ISimplePrimitiveBinding binding)
    {
        SaveYearMonth(root, binding.FieldPath, Value);
    }

    protected override string ToDisplayString(YearMonth? value) =>
        DateParsing.ToYearMonthDisplayValue(value);

    public override string ToFormattedString(string responderFormat)
    {
        return LiteralFormatter.PrintYearMonth(Value, responderFormat);
    }
}
