/*
 * Configures an address field as a primitive field whose field type is IAddressFieldTypeSpec and
 * whose binding is IAddressPrimitiveBinding.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;

public interface IAddressFieldConfig : IPrimitiveFieldConfig<IAddressFieldTypeSpec, IAddressPrimitiveBinding>
{
    string CadAgencyKey { get; }
    /// <summary>
    /// Because this is held as a Func, the manual fields are produced each time it is invoked, not
    /// when the config is built.
    /// </summary>
    Func<IEnumerable<IInternalField>> CadJurisdictionManualFieldProvider { get; }
}
