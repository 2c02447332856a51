/*
 * Locks a date-of-birth field as read-only and empty while an age is known from the expression at
 * the configured path and the field itself holds no value, and makes it editable in every other
 * case. The age source is created on activation and watched, so each age change re-runs the same
 * check.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Calculations
{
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
            // The expression source is created against this field, and Recalculate depends on it
            // being set up before it runs.
            _ageValueSource = _formContext.ValueSourceFactory.CreateExpressionValueSource<double?>(_field, _agePath);
            _ageValueSource.InternalValueChanged += AgeValueSourceOnInternalValueChanged;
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

        private void Recalculate(IFormUpdateContext context)
        {
            // Example: age 42 with no date entered gives a cleared, read-only field; a null age,
            // or a date already entered, leaves the field editable.
            if (_ageValueSource.Value.HasValue && !_field.IsPopulated)
            {
                _field.SetValueFromCalculation(null, context);
                _field.SetIntrinsicMode(new FieldMode(Core.Configuration.Models.Agency.Forms.Body.Mode.FormMode.ReadOnly), context);
            }
            else
            {
                _field.SetIntrinsicMode(new FieldMode(Core.Configuration.Models.Agency.Forms.Body.Mode.FormMode.Editable), context);
            }
        }
    }
}
