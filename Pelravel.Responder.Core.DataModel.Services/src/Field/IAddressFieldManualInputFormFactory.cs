/*
 * Builds manual address input forms for an address field, either a general form or a jurisdiction
 * form.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

public interface IAddressFieldManualInputFormFactory
{
	IAddressFieldManualInputForm Create( IAddressField field );

	IAddressFieldManualInputForm CreateJurisdictionForm( IAddressField field );
}
