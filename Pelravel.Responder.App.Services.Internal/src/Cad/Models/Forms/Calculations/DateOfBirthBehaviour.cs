/*
 * Shows or hides a date-of-birth field depending on an age value read through an expression at
 * _agePath. Activate builds that value source, subscribes to its changes and evaluates once. Every
 * later age change re-evaluates until Deactivate unsubscribes.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Calculations;

public class DateOfBirthBehaviour : BaseCalculationBehaviour
{
    private readonly ICadFormContextInternal _formContext;
    private readonly string _agePath;

    private IValueSource<double?> _ageValueSource;
    private IInternalPrimitiveField _field;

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
        // Evaluated immediately so that the initial mode matches the age already present at
        // activation.
        Recalculate(context);
    }

    public override void Deactivate()
    {
        _ageValueSource.InternalValueChanged -= AgeValueSourceOnInternalValueChanged;
        base.Deactivate();
    }

    private void AgeValueSourceOnInternalValueChanged(IFormUpdateContext context)
    {
        Recalculate(context);
    }

    /// <summary>
    /// When an age is present and this field is still empty, the field is cleared and made
    /// editable. When there is no age, or the field already holds a value, it is hidden. For
    /// example, age 42 on an empty field gives Editing, and a populated field turns Hidden at the
    /// next age change.
    /// </summary>
    private void Recalculate(IFormUpdateContext context)
    {
        if (_ageValueSource.Value.HasValue && !_field.IsPopulated)
        {
            _field.SetValueFromCalculation(null, context);
            _field.SetIntrinsicMode(new FieldMode(FormMode.Optional, null), context);
        }
        else
        {
            _field.SetIntrinsicMode(new FieldMode(FormMode.Hidden, null), context);
        }
    }
}
