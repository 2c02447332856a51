/*
 * Carries an address field to a dialog, together with a check that decides whether a value may be
 * applied and the action that applies it.
 */
namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;

public class AddressFieldDialogParameter
{
    public AddressFieldDialogParameter(IAddressField field, Func<AddressValue, bool> canSetValue, Action<AddressValue> setValue)
    {
        Field = field;
        CanSetValue = canSetValue;
        SetValue = setValue;
    }

    /// <summary>
    /// This form accepts any value and writes it back with the field's SetValueFromEdit.
    /// </summary>
    public AddressFieldDialogParameter(IAddressField field) : this(field, _ => true, x => field.SetValueFromEdit(x))
    {
    }

    public IAddressField Field { get; }
    public Func<AddressValue, bool> CanSetValue { get; }
    public Action<AddressValue> SetValue { get; }
}
