/*
 * Offset days calculation: the target gets the start date moved by a number of days. When the spec
 * names weekend days (day names or numbers, comma separated) or a holiday code table, only the
 * other days are counted, so an offset of 1 from a Friday with a Saturday and Sunday weekend gives
 * the Monday. Holidays are the dates at each code's date binding, kept to the codes whose filter
 * binding holds the filter value when the spec sets one. A missing start date or number of days
 * clears the target.
 */
using System.Globalization;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Calculation;

public class OffsetCalculationBehaviour : PrimitiveCalculationBehaviour
{
    private readonly OffsetDaysCalculatedValueSpec _calculationSpec;
    private readonly ICodeTableService _codeTableService;
    private IValueSource<DateOnly?> _startDateValueSource = null!;
    private IValueSource<double?> _numberOfDaysValueSource = null!;
    private IValueSource<string?>? _weekendDaysValueSource;
    private IValueSource<string?>? _holidayFilterValueSource;

    public OffsetCalculationBehaviour(
        ILogger<OffsetCalculationBehaviour> logger,
        OffsetDaysCalculatedValueSpec calculationSpec,
        IValueSourceFactory valueSourceFactory,
        ICodeTableService codeTableService)
        : base(logger, calculationSpec, valueSourceFactory)
    {
        _calculationSpec = calculationSpec;
        _codeTableService = codeTableService;
    }

    protected override void ActivateParameters()
    {
        base.ActivateParameters();
        _startDateValueSource = ActivatePathOrExpressionParameter<DateOnly?>(_calculationSpec.StartDate, DataType.Date);
        _numberOfDaysValueSource = ActivatePathOrExpressionParameter<double?>(_calculationSpec.NumberOfDays, DataType.Number);
        _weekendDaysValueSource = ActivatePathOrExpressionParameter<string?>(_calculationSpec.WeekendDays, DataType.String);
        _holidayFilterValueSource = ActivatePathOrExpressionParameter<string?>(_calculationSpec.Holiday?.FilterValue, DataType.String);
    }

    protected override void Calculate(IFormUpdateContext context)
    {
        if (_startDateValueSource.Value is not { } startDate || _numberOfDaysValueSource.Value is not { } numberOfDays)
        {
            SetTargetFieldValue(null, context);
            return;
        }

        var weekendDays = GetWeekendDays();
        var holidays = GetHolidays();
        var days = (int)numberOfDays;
        var date = startDate;
        for (var remaining = Math.Abs(days); remaining > 0;)
        {
            date = date.AddDays(Math.Sign(days));
            if (!weekendDays.Contains(date.DayOfWeek) && !holidays.Contains(date))
            {
                remaining--;
            }
        }

        SetTargetFieldValue(date, context);
    }

    /// <summary>
    /// A week of weekend days only would leave no day to count, so it counts every day instead.
    /// </summary>
    private ISet<DayOfWeek> GetWeekendDays()
    {
        var weekendDays = (_weekendDaysValueSource?.Value ?? string.Empty)
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(day => Enum.TryParse<DayOfWeek>(day, true, out var dayOfWeek) ? dayOfWeek : (DayOfWeek?)null)
            .OfType<DayOfWeek>()
            .ToHashSet();
        return weekendDays.Count < 7 ? weekendDays : new HashSet<DayOfWeek>();
    }

    private ISet<DateOnly> GetHolidays()
    {
        var holiday = _calculationSpec.Holiday;
        if (holiday == null)
        {
            return new HashSet<DateOnly>();
        }

        var codeTable = _codeTableService.GetCodeTable(holiday.CodeTable);
        if (codeTable == null)
        {
            Logger.LogWarning("Holiday code table {codeTable} is not available", holiday.CodeTable);
            return new HashSet<DateOnly>();
        }

        return codeTable.Codes
            .Where(code => holiday.FilterBinding == null
                           || code.GetCodeProperty(holiday.FilterBinding) == _holidayFilterValueSource?.Value)
            .Select(code => DateTime.TryParse(code.GetCodeProperty(holiday.DateBinding), CultureInfo.InvariantCulture,
                DateTimeStyles.None, out var holidayDate)
                ? DateOnly.FromDateTime(holidayDate)
                : (DateOnly?)null)
            .OfType<DateOnly>()
            .ToHashSet();
    }
}
