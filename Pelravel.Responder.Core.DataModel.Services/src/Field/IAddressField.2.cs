/*
 * Address-valued primitive field that adds proximity, lookup type, a boundary lookup flag and
 * optional CAD agency and area keys.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Field;

/// <summary>
///     A field that holds an Address.
/// </summary>
public interface IAddressField : IPrimitiveField<AddressValue>
{
    AddressFieldTypeProximity Proximity { get; }
    LookupType LookupType { get; }
    bool LookupBoundaries { get; }
    string? CadAgencyKey { get; }
    string? CadAreaKey { get; }
}
