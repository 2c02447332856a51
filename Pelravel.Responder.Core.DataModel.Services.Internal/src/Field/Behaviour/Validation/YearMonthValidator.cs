/*
 * Supplies year-and-month details to BaseDateTimeValidator: the field value, the min and max
 * limits read as strings from the spec, and how to parse, compare and display them. Limits are
 * converted by SpecParsingUtils.CreateYearMonthValue. It receives the time provider's local
 * current time as a callback.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Internal.Json;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Comparisons;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.Util.Date;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class YearMonthValidator
    : BaseDateTimeValidator<YearMonthField, YearMonth?>
{
    private readonly IYearMonthFieldTypeSpec _typeSpec;
    private readonly NullableComparer<YearMonth> _comparer = new();

    public YearMonthValidator(
        ICultureService cultureService,
        IYearMonthFieldTypeSpec typeSpec,
        ITimeProvider timeProvider
    )
        : base(cultureService, timeProvider)
    {
        _typeSpec = typeSpec;
    }

    protected override YearMonth? GetValue(YearMonthField field)
    {
        return field.Value;
    }

    protected override string GetMinSpec()
    {
        return _typeSpec.MinValue;
    }

    protected override string GetMaxSpec()
    {
        return _typeSpec.MaxValue;
    }

    protected override YearMonth? Convert(string value)
    {
        // The current time is passed lazily through the injected time provider rather than read
        // from the system clock here.
        return SpecParsingUtils.CreateYearMonthValue(
            value,
            () => TimeProvider.GetLocalNow()
        );
    }

    protected override string ToDisplayValue(YearMonth? value)
    {
        // Formatting for messages is handed to the shared year-month display helper.
        return DateParsing.ToYearMonthDisplayValue(value);
    }

    protected override int Compare(YearMonth? value, YearMonth? other)
    {
        // NullableComparer lets null values be compared alongside set ones.
        return _comparer.Compare(value, other);
    }
}
