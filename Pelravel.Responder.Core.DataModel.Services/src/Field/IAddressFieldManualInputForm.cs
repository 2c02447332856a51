/*
 * Editable sub-form for entering an address by hand; it converts to and from AddressValue, can be
 * cleared, and raises an event when the address changes.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Value;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface IAddressFieldManualInputForm : IEditableForm, IHasFieldChildren
{
	event EventHandler? AddressValueChanged;

	AddressValue ToAddressValue();

	void LoadFromAddressValue( AddressValue value );

	void Clear();
}
