/*
 * Configuration for an address field: a primitive field typed by an address field type and binding
 * that can also produce a value, with optional CadAgencyKey and CadAreaKey strings.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public interface IAddressFieldConfig :
    IPrimitiveFieldConfig<IAddressFieldTypeSpec, IAddressPrimitiveBinding>,
    IPrimitiveProducingFieldConfig
{
    string? CadAgencyKey { get; }
    string? CadAreaKey { get; }
}
