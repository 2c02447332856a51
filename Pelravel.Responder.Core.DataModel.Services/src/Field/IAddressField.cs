/*
 * Address field whose value is an AddressValue, exposed as a simple value source, with lookup
 * settings for proximity, lookup type, boundaries and an optional CAD agency key.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
/// Address field.
/// </summary>
public interface IAddressField : IPrimitiveField<AddressValue>,
    ISimpleValueSource<AddressValue>
{
	AddressFieldTypeProximity Proximity { get; }
	LookupType LookupType { get; }
	bool LookupBoundaries { get; }
	string? CadAgencyKey { get; }
}
