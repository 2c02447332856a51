/*
 * Incident-edit form that carries an incident's address as an Address DTO, built from the child
 * fields its factory creates. Conversion in both directions goes through the base form's generic
 * value helpers: ToDto reads the current field values as an Address, and LoadFromDto pushes a
 * given Address back into the fields.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms
{
    public class AddressForm :
        BaseIncidentEditForm<Address>, ICadIncidentAddressForm
    {
        public AddressForm(
            ILogger<AddressForm> logger,
            ICadFormContextInternal formContext,
            IFormIRFBehaviourInternal formIrfBehaviour,
            Core.Configuration.Models.Shared.IIdentifiableSpec identifier,
            IReadOnlyCollection<Core.DataModel.Services.Base.Form.Field.IInternalField> children,
            Core.DataModel.Services.Base.Form.Field.Behaviour.IFormBehaviours behaviours = null) : base(
            logger,
            formContext,
            formIrfBehaviour,
            identifier,
            children,
            behaviours)
        {
            // Takes the first child that is an address field; stays null if the children contain
            // none, and any later address children are not exposed here.
            AddressField = children.OfType<IAddressField>().FirstOrDefault();
        }

        public IAddressField AddressField { get; }

        public override Address ToDto()
        {
            return this.ToValue<Address>();
        }

        public override void LoadFromDto(Address dto)
        {
            this.LoadFromValue(dto);
        }
    }
}
