/*
 * Builds the address edit form for an incident. First it creates the edit behaviour, a logger and
 * an identifier. Next it describes two field configs, a hidden key field and an address field, and
 * has the field factory turn them into fields. Finally it loads the incident's address DTO into
 * the form, or default values when there is none. The address field's extra binding comes from the
 * configured dispatch location spec. The field's jurisdiction fields come from the injected manual
 * field provider.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Properties;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms
{
    public class AddressFormFactory : BaseFormFactory, IAddressFormFactoryInternal
    {
        readonly ICadJurisdictionManualFieldProvider _cadJurisdictionManualFieldProvider;

        public AddressFormFactory(ICadFormContextInternal formContext, IFieldContext fieldContext,
            ICadJurisdictionManualFieldProvider cadJurisdictionManualFieldProvider)
            : base(formContext, fieldContext)
        {
            _cadJurisdictionManualFieldProvider = cadJurisdictionManualFieldProvider;
        }

        public ICadIncidentAddressForm CreateAddressForm(ICadIncident incident)
        {
            var irfBehaviour = FormIRFBehaviour.CreateEditIncidentBehaviour(_formContext, incident);
            var logger = _fieldContext.LoggerFactory.CreateLogger<AddressForm>();

            // The same resource string serves as both name and label.
            var identifier = new IdentifiableSpec
            {
                Name = Resources.CAD_Incident,
                Label = Resources.CAD_Incident,
            };

            var fieldConfig = CreateAddressFieldConfig(irfBehaviour);
            var fields = _fieldContext.FieldFactory.CreateFields(fieldConfig);
            var addressForm = new AddressForm(logger, _formContext, irfBehaviour, identifier, fields);

            // The null-conditional chain routes a missing location, address or DTO to
            // LoadDefaultValue instead of throwing.
            var dto = incident?.Location?.Address?.GetDto();
            if (dto != null)
            {
                addressForm.LoadFromDto(dto);
            }
            else
            {
                addressForm.LoadDefaultValue();
            }

            return addressForm;
        }

        /// <summary>
        /// This is a lazy iterator, so its configs are produced only as CreateFields enumerates
        /// them. The hidden key config is yielded first, then the address config.
        /// </summary>
        IEnumerable<IFieldConfig> CreateAddressFieldConfig(FormIRFBehaviour irfBehaviour)
        {
            yield return CreateHiddenIdFieldConfig(AddressFormBindings.KeyObjectName, Resources.CAD_Key,
                AddressFormBindings.IdBinding);

            // Autocomplete is turned on only when the behaviour has an agency key. The lambda
            // captures irfBehaviour, so GetFields runs with that agency key each time the lambda
            // is invoked, not when the config is built. A spec without an address passes a null
            // extra binding.
            yield return CreateAddressConfig(AddressFormBindings.AddressObjectName, Resources.CAD_Address,
                AddressFormBindings.AddressBinding, Spec?.Address?.CreateBinding(), irfBehaviour.AgencyKey,
                lookupBoundaries: irfBehaviour.AgencyKey != null, FormMode.Optional,
                AddressFieldTypeProximity.Near,
                () => _cadJurisdictionManualFieldProvider.GetFields(irfBehaviour.AgencyKey));
        }

        /// <summary>
        /// Reads AvailableSpec again on each access. It yields null when the incident or dispatch
        /// section is absent.
        /// </summary>
        CadLocationSpec Spec => _formContext.SpecService.AvailableSpec.CadEntities.Incident?.Dispatch?.Location;
    }
}
