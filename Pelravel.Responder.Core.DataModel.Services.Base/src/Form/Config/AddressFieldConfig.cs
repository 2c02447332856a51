/*
 * Configures an address field as a primitive field with an address field-type spec and an address
 * binding, and adds CAD agency and area keys plus a delegate that yields manual jurisdiction
 * fields.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public class AddressFieldConfig
        : PrimitiveFieldConfig<IAddressFieldTypeSpec, IAddressPrimitiveBinding>, 
            IAddressFieldConfig
    {
        /// <summary>
        /// The default spec sets far proximity and address lookup.
        /// </summary>
        protected override IAddressFieldTypeSpec CreateDefaultFieldType() => new AddressFieldTypeSpec
        {
            Proximity = AddressFieldTypeProximity.Far,
            LookupType = LookupType.Address
        };

        public string CadAgencyKey { get; set; }

        public string CadAreaKey { get; set; }

        /// <summary>
        /// The fields are produced only when the delegate is invoked; the property is null unless
        /// assigned.
        /// </summary>
        public Func<IEnumerable<Field.IInternalField>> CadJurisdictionManualFieldProvider { get; set; }
    }
}
