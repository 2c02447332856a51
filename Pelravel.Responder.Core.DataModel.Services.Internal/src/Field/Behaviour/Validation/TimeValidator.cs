/*
 * Supplies the time-of-day details that BaseDateTimeValidator needs: the field value, the min and
 * max limits read as strings from the spec, and how to parse, compare and display them.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Comparisons;
using Pelravel.Responder.Infrastructure.Util.Parsing;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class TimeValidator
: BaseDateTimeValidator<TimeField, TimeOnly?>
{
    private readonly ITimeFieldTypeSpec _typeSpec;
    private readonly NullableComparer<TimeOnly> _comparer = new();

    public TimeValidator(
        ICultureService cultureService,
        ITimeFieldTypeSpec typeSpec,
        ITimeProvider timeProvider
    )
        : base(cultureService, timeProvider)
    {
        _typeSpec = typeSpec;
    }

    protected override TimeOnly? GetValue(
        TimeField field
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

    protected override TimeOnly? Convert(string value)
    {
        // A blank or whitespace limit means no bound and converts to null.
        if (string.IsNullOrWhiteSpace(value))
        {
            return null;
        }

        // Any other text goes to TimeOnly.Parse with the current culture. Text it cannot parse
        // throws FormatException.
        return TimeOnly.Parse(value);
    }

    protected override string ToDisplayValue(TimeOnly? value)
    {
        return DateParsing.ToTimeDisplayValue(value);
    }

    /// <summary>
    /// NullableComparer lets null values be compared alongside set ones.
    /// </summary>
    protected override int Compare(TimeOnly? value, TimeOnly? other)
    {
        return _comparer.Compare(value, other);
    }
}
