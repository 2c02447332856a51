/*
 * Supplies timestamp details to BaseDateTimeValidator: the field value, the min and max limits
 * read as strings from the spec, and how to parse, compare and display them. Limits are converted
 * by SpecParsingUtils.CreateTypeValue. It receives the time provider's local current time as a
 * callback, so the clock is read only when the parser invokes it.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Internal.Json;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Comparisons;
using Pelravel.Responder.Infrastructure.Util.Parsing;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class TimestampValidator
: BaseDateTimeValidator<TimestampField, DateTimeOffset?>
{
    private readonly ITimestampFieldTypeSpec _typeSpec;
    private readonly NullableComparer<DateTimeOffset> _comparer = new();

    public TimestampValidator(
        ICultureService cultureService,
        ITimestampFieldTypeSpec typeSpec,
        ITimeProvider timeProvider
    )
        : base(cultureService, timeProvider)
    {
        _typeSpec = typeSpec;
    }

    protected override DateTimeOffset? GetValue(
        TimestampField field
    )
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

    protected override DateTimeOffset? Convert(string value)
    {
        // The callback goes through the injected time provider rather than the system clock.
        return SpecParsingUtils.CreateTypeValue(
            value,
            () => TimeProvider.GetLocalNow()
        );
    }

    protected override string ToDisplayValue(DateTimeOffset? value)
    {
        // Formatting for messages is handed to the shared timestamp display helper.
        return DateParsing.ToTimestampDisplayValue(value);
    }

    protected override int Compare(DateTimeOffset? value, DateTimeOffset? other)
    {
        // NullableComparer lets null values be compared alongside set ones.
        return _comparer.Compare(value, other);
    }
}
