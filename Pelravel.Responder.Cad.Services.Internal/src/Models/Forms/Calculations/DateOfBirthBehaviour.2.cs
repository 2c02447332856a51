/*
 * Drives a date-of-birth field from the age value at the configured path. When an age is present
 * and the field is empty, the field is set to null and put in Edit mode; in every other case it is
 * put in View mode. Activate binds the field, subscribes to the age expression and evaluates once.
 * Each later age change repeats the check.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Calculations;

public class DateOfBirthBehaviour : BaseCalculationBehaviour
{
    private readonly ICadFormContextInternal _formContext;
    private readonly string _agePath;
    private IValueSource<double?>? _ageValueSource;
    private IInternalPrimitiveField? _field;

    public DateOfBirthBehaviour(ICadFormContextInternal formContext, string agePath)
    {
        _formContext = formContext;
        _agePath = agePath;
    }

    public override void Activate(IInternalPrimitiveField node, IFormUpdateContext context)
    {
        base.Activate(node, context);
        
        _field = node;
        _ageValueSource = _formContext.ValueSourceFactory.CreateExpressionValueSource<double?>(_field, _agePath);
        _ageValueSource.InternalValueChanged += AgeValueSourceOnInternalValueChanged;
        Recalculate(context);
    }

    public override void Deactivate()
    {
        _ageValueSource!.InternalValueChanged -= AgeValueSourceOnInternalValueChanged;
        base.Deactivate();
    }

    private void AgeValueSourceOnInternalValueChanged(IFormUpdateContext context)
    {
        Recalculate(context);
    }
    
    private void Recalculate(IFormUpdateContext context)
    {
        // Example: age 34 with an empty field gives Edit. Age 34 with a filled field, or no age at
        // all, gives View.
        if (_ageValueSource!.Value != null && !_field!.IsPopulated)
        {
            _field.SetValueFromCalculation(null, context);
            _field.SetIntrinsicMode(new FieldMode(FormMode.Edit), context);
        }
        else
        {
            _field!.SetIntrinsicMode(new FieldMode(FormMode.View), context);
        }
    }
}
