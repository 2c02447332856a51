/*
 * The listener part of BaseListItemChoiceValidator: it keeps the chosen value that the field holds
 * now, listens to it so that a change of its validity revalidates the field, and lets go of the
 * value it held before, and of all listeners on deactivation.
 */

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field.Behaviour.Validation;

public abstract partial class BaseListItemChoiceValidator<TField, TData>
{
    public override void Deactivate()
    {
        if (Node != null)
        {
            Node.InternalValueChanged -= FieldOnInternalValueChanged;
        }
        if (_currentValue != null)
        {
            DetachListeners(_currentValue, Validate);
            _currentValue = default;
        }
        base.Deactivate();
    }

    private void SetupCurrentValueAndListeners(TField field)
    {
        if (_currentValue != null)
        {
            DetachListeners(_currentValue, Validate);
        }
        _currentValue = GetCurrentValue(field);
        if (_currentValue != null)
        {
            AttachListeners(_currentValue, Validate);
        }
    }
}
