/*
 * Edits an existing incident's type and priority by reusing the create-incident field mapping from
 * the base class. ToDto builds a partial create request, takes its first dispatch and copies four
 * values into an update. LoadFromDto goes the other way: it wraps the update in a one-dispatch
 * create request and hands it to the base loader. The IRF key is written out by ToDto but not
 * loaded back.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms
{
    public class IncidentDetailsEditForm :
        BaseIncidentEditForm<IncidentTypeUpdate>,
        ICadIncidentDetailsForm
    {
        public IncidentDetailsEditForm(
            ILogger<IncidentDetailsEditForm> logger,
            ICadFormContextInternal formContext,
            IFormIRFBehaviourInternal formIrfBehaviour,
            IIdentifiableSpec identifier,
            IReadOnlyCollection<IInternalField> children,
            IFormBehaviours? behaviours = null
        ) : base(
            logger,
            formContext,
            formIrfBehaviour,
            identifier,
            children,
            behaviours
        ) { }

        public override IncidentTypeUpdate ToDto()
        {
            // First() requires the partial request to hold at least one dispatch; only that
            // dispatch's values are read.
            var dispatch = ToPartialCreateRequest().Dispatches.First();

            return new IncidentTypeUpdate
            {
                Priority = dispatch.Priority,
                IrfKey = dispatch.IncidentType.IrfKey,
                NatureKey = dispatch.IncidentType.NatureKey,
                ModifyingCircumstanceKey = dispatch.IncidentType.ModifyingCircumstanceKey,
            };
        }

        public override void LoadFromDto(
            IncidentTypeUpdate editDto
        )
        {
            // A single dispatch mirrors the shape ToDto reads from, so the base loader sees the
            // same layout the form writes.
            var dto = new CreateIncidentRequest
            {
                Dispatches = new List<DispatchRequest>
                {
                    new()
                    {
                        Priority = editDto.Priority,
                        IncidentType = new IncidentType
                        {
                            ModifyingCircumstanceKey = editDto.ModifyingCircumstanceKey,
                            NatureKey = editDto.NatureKey
                        }
                    }
                },
            };

            // Only priority, nature and modifying circumstance are set on the wrapper, so other
            // fields load from an otherwise empty dispatch.
            LoadFromPartialCreateRequest(dto);
        }
    }
}
