/*
 * Contract for one input pane of an address dialog. A pane is initialized with a value and a
 * dialog parameter and reacts to clearing and to current-location requests; by default it always
 * accepts a submit and needs no teardown.
 */
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

public interface IAddressFieldInputViewModel
{
    public string Label { get; }
    public string Icon { get; }
    public int Index { get; }
    public AddressFieldValueViewModel Value { get; }
    public bool IsSelected { get; set; }

    public void Initialize(AddressFieldValueViewModel value, AddressFieldDialogParameter parameter); 
    public void ValueCleared();
    public void SettingCurrentLocation();

    public bool TrySubmit() => true;
    public void Destroy() { }
}
