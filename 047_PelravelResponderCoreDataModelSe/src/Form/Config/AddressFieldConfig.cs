using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Config
{
    public class AddressFieldConfig
        : PrimitiveFieldConfig<IAddressFieldTypeSpec, IAddressPrimitiveBinding>, 
            Contract.Config.IAddressFieldConfig
    {
        protected override IAddressFieldTypeSpec CreateDefaultFieldType() => new AddressFieldTypeSpec
        {
            Proximity = AddressFieldTypeProximity.NoRestrictions,
            LookupType = LookupType.None
        };

        public string CadAgencyKey { get; set; }

        public string CadAreaKey { get; set; }
    }
}
