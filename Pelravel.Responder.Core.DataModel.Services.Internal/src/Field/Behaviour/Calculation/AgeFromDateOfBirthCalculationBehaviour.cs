/*
 * Sets a field's value to an age worked out from a date of birth and a reference date, both read
 * through value sources that the spec configures. Activate records whether the target is an age
 * field and then hands over to the base. ActivateParameters builds the two date sources. Calculate
 * reads them and writes the target: age fields get years and days, other fields get whole years as
 * an int. A missing date of birth clears the target.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.CalculatedValue;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Properties;
using Pelravel.Responder.Infrastructure.Util.Date;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Calculation;

public class AgeFromDateOfBirthCalculationBehaviour
: PrimitiveCalculationBehaviour
{
    private readonly AgeFromDateOfBirthCalculatedValueSpec _calculationSpec;
    private IValueSource<DateOnly?> _ageOnValueSource;
    private IValueSource<DateOnly?> _dateOfBirthValueSource;
    /// <summary>
    /// Set only in Activate. It stays false for any field that is not an IInternalAgeField, so
    /// those fields receive a plain year count.
    /// </summary>
    private bool _targetIsAgeField;

    public AgeFromDateOfBirthCalculationBehaviour(
        ILogger<AgeFromDateOfBirthCalculationBehaviour> logger,
        AgeFromDateOfBirthCalculatedValueSpec calculationSpec,
        IValueSourceFactory valueSourceFactory
    )
        : base(logger, calculationSpec, valueSourceFactory)
    {
        _calculationSpec = calculationSpec;
    }

    public override void Activate(
        IInternalPrimitiveField field,
        IFormUpdateContext context
    )
    {
        switch (field)
        {
            case IInternalAgeField:
                // The flag is recorded before base.Activate runs, so it is already set for
                // anything the base activation starts.
                _targetIsAgeField = true;
                break;
        }

        base.Activate(field, context);
    }

    protected override void ActivateParameters()
    {
        // The base parameters are activated first. Both spec parameters are then bound as dates,
        // whether given as a path or an expression.
        base.ActivateParameters();
        _ageOnValueSource = ActivatePathOrExpressionParameter<DateOnly?>(
            _calculationSpec.AgeOn,
            DataType.Date
        );
        _dateOfBirthValueSource = ActivatePathOrExpressionParameter<DateOnly?>(
            _calculationSpec.DateOfBirth,
            DataType.Date
        );
    }

    protected override void Calculate(IFormUpdateContext context)
    {
        DateOnly? ageOn = GetAgeOnParameterValue();
        // A null date of birth, or a null date-of-birth source, sends control to the else branch
        // and clears the target. The reference date is never null in practice, because
        // GetAgeOnParameterValue falls back to today.
        if (_dateOfBirthValueSource?.Value is DateOnly dateOfBirth && ageOn is DateOnly ageOnDate)
        {
            if (_targetIsAgeField)
            {
                Age? age = Age.AgeInYearsAndDaysOnDate(dateOfBirth, ageOnDate);
                SetTargetFieldValue(age, context);
            }
            else
            {
                // The ?. yields null when AgeInYearsOnDate returns null, and that null is written
                // to the target.
                int? ageYears = Age.AgeInYearsOnDate(dateOfBirth, ageOnDate)?.Years;
                SetTargetFieldValue(ageYears, context);
            }
        }
        else
        {
            // The target is cleared rather than left stale when its inputs are gone.
            SetTargetFieldValue(null, context);
        }
    }

    private DateOnly? GetAgeOnParameterValue()
    {
        // The { } pattern matches any non-null value. A null source or null value falls back to
        // today's local date, so an unset AgeOn gives the current age.
        if (_ageOnValueSource?.Value is { } value)
        {
            return value;
        }

        return DateTime.Today.ToDateOnly();
    }
}
