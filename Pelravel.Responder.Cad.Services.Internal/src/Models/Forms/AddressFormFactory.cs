/*
 * Builds the edit form for an incident's address. CreateAddressForm makes the incident-edit IRF
 * behaviour, lazily yields two field configs (a hidden key field, then the address field), has the
 * field factory turn them into fields, and wraps them in an AddressForm. The form is then filled
 * either from the incident's current address DTO or with default values.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Cad.Services.Models.Incident;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms
{
    public class AddressFormFactory : BaseFormFactory, IAddressFormFactoryInternal
    {
        public AddressFormFactory(
            ICadFormContextInternal formContext, 
            IFieldContext fieldContext) : base(
            formContext, 
            fieldContext)
        {
        }

        /// <summary>
        /// A null incident, location or address is not an error here; it only sends the form down
        /// the default-value path below.
        /// </summary>
        public ICadIncidentAddressForm CreateAddressForm(ICadIncident incident)
        {
            var irfBehaviour = FormIRFBehaviour.CreateEditIncidentBehaviour(_formContext, incident);

            var logger = _fieldContext.LoggerFactory.CreateLogger<AddressForm>();

            IIdentifiableSpec identifier = new IdentifiableSpec()
            {
                Name = Properties.Resources.CAD_Incident,

                Label = Properties.Resources.CAD_Incident
            };

            var fieldConfigs = CreateAddressFieldConfig(irfBehaviour);

            // The config sequence is an iterator, so its two configs are only produced when the
            // field factory enumerates them.
            var fields = _fieldContext.FieldFactory.CreateFields(fieldConfigs);

            var addressForm = new AddressForm(
            logger,
            _formContext,
            irfBehaviour,
            identifier,
            fields);

            // Any null link in the chain yields null, so the form starts from defaults instead of
            // throwing.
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
        /// Yields the hidden key field first, then the address field in edit mode with its
        /// proximity shown on a map, using the agency key from the edit behaviour.
        /// </summary>
        private IEnumerable<IFieldConfig> CreateAddressFieldConfig(FormIRFBehaviour irfBehaviour)
        {
            yield return CreateHiddenIdFieldConfig(
                AddressFormBindings.KeyObjectName,
                Properties.Resources.CAD_Key,
                AddressFormBindings.IdBinding);

            yield return CreateAddressConfig(
                AddressFormBindings.AddressObjectName,
                Properties.Resources.CAD_Address,
                AddressFormBindings.AddressBinding,
                irfBehaviour.AgencyKey,
                FormMode.Edit,
                AddressFieldTypeProximity.DisplayMap);
        }
    }
}
