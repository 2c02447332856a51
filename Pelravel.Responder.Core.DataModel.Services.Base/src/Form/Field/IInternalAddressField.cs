/*
 * Internal address field holding an AddressValue; it adds GetCadJurisdictionManualFields, which
 * returns related fields as IInternalField instances.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;

public interface IInternalAddressField : IAddressField, IInternalPrimitiveField<AddressValue>
{
    IEnumerable<IInternalField> GetCadJurisdictionManualFields();
}
