/*
 * Supplies the date-specific pieces that the date/time base validator needs: the field's date
 * value, the spec's minimum and maximum as strings, conversion of those strings into dates,
 * display formatting, and ordering of nullable dates. Spec strings are converted relative to the
 * local current time taken from the injected time provider.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node.Issues;
using Pelravel.Responder.Core.DataModel.Services.Internal.Json;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Comparisons;
using Pelravel.Responder.Infrastructure.Util.Parsing;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public class DateValidator : BaseDateTimeValidator<DateField, DateOnly?>
{
    private readonly IDateFieldTypeSpec _fieldTypeSpec;
    private readonly NullableComparer<DateOnly> _comparer = new();

    public DateValidator(ICultureService cultureService, IDateFieldTypeSpec fieldTypeSpec, ITimeProvider timeProvider)
        : base(cultureService, timeProvider)
    {
        _fieldTypeSpec = fieldTypeSpec;
    }

    protected override DateOnly? GetValue(DateField field)
    {
        return field.Value;
    }

    protected override string GetMinSpec()
    {
        return _fieldTypeSpec.MinValue;
    }

    protected override string GetMaxSpec()
    {
        return _fieldTypeSpec.MaxValue;
    }

    protected override DateOnly? Convert(string value)
    {
        // The current time is passed as a delegate rather than a fixed value, and each Convert
        // call hands over a new lambda, so nothing here pins the time at construction.
        return SpecParsingUtils.CreateDateOnlyValue(value, () => TimeProvider.GetLocalNow(), null);
    }

    protected override string ToDisplayValue(DateOnly? value)
    {
        return DateParsing.ToDateDisplayValue(value);
    }

    /// <summary>
    /// Ordering of nullable dates is handed to the single NullableComparer instance held in a
    /// field.
    /// </summary>
    protected override int Compare(DateOnly? value, DateOnly? other)
    {
        return _comparer.Compare(value, other);
    }
}
