/*
 * Edits an incident address as a form. Its DTO is an Address, and it works through the ToValue and
 * LoadFromValue helpers over the form's child fields. The constructor passes everything to the
 * incident edit form base and picks out the address child so callers can reach it directly.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms
{
    public class AddressForm : BaseIncidentEditForm<Address>, ICadIncidentAddressForm
    {
        public AddressForm(
            ILogger<AddressForm> logger,
            ICadFormContextInternal formContext,
            IFormIRFBehaviourInternal formIrfBehaviour,
            IIdentifiableSpec identifier,
            IReadOnlyCollection<IInternalField> children,
            IFormBehaviours behaviours = null)
            : base(logger, formContext, formIrfBehaviour, identifier, children, behaviours)
        {
            // Takes the first child that implements IAddressField. The property is null when no
            // child does, and later address children are ignored.
            AddressField = children.OfType<IAddressField>().FirstOrDefault();
        }

        public IAddressField AddressField { get; }

        /// <summary>
        /// Builds the Address from the current field values rather than from stored state.
        /// </summary>
        public override Address ToDto()
        {
            return this.ToValue<Address>();
        }


        /// <summary>
        /// Writes the DTO into the child fields. AddressFormFactory calls this only when an
        /// incident address DTO exists.
        /// </summary>
        public override void LoadFromDto(Address dto)
        {
            this.LoadFromValue(dto);
        }
    }
}
