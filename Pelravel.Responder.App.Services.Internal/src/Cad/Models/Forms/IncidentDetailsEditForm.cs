/*
 * Edits the type and priority of an existing incident by reusing the create-incident form
 * machinery. Both directions go through a one-dispatch CreateIncidentRequest, so the create-form
 * bindings at dispatches[0] work without change. LoadFromDto wraps the update in such a request
 * and loads it. ToDto builds one and copies the relevant dispatch values back into an
 * IncidentTypeUpdate.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public class IncidentDetailsEditForm : BaseIncidentEditForm<IncidentTypeUpdate>,
    ICadIncidentDetailsForm
{
    public IncidentDetailsEditForm(ILogger<IncidentDetailsEditForm> logger, ICadFormContextInternal formContext,
        IFormIRFBehaviourInternal formIrfBehaviour,
        IIdentifiableSpec identifier, IReadOnlyCollection<IInternalField> children,
        IFormBehaviours? behaviours = null)
        : base(logger, formContext, formIrfBehaviour, identifier, children, behaviours)
    {
    }

    public override IncidentTypeUpdate ToDto()
    {
        // Only the first dispatch is read. If the partial request has no dispatches, First throws
        // InvalidOperationException.
        var onlyDispatchRequest = ToPartialCreateRequest().Dispatches.First();
        return new IncidentTypeUpdate
        {
            Priority = onlyDispatchRequest.Priority,
            IrfKey = onlyDispatchRequest.IncidentType.IrfKey,
            NatureKey = onlyDispatchRequest.IncidentType.NatureKey,
            ModifyingCircumstanceKey = onlyDispatchRequest.IncidentType.ModifyingCircumstanceKey,
        };
    }

    /// <summary>
    /// Only priority, nature key and modifying circumstance are placed in the wrapper. IrfKey is
    /// not set here, so it does not come from this DTO when loading.
    /// </summary>
    public override void LoadFromDto(IncidentTypeUpdate editDto)
    {
        var dto = new CreateIncidentRequest()
        {
            Dispatches =
            [
                new DispatchRequest
                {
                    // The null-forgiving operators only silence the compiler. A null priority or
                    // nature key is still passed through as null.
                    Priority = editDto.Priority!,
                    IncidentType = new IncidentType()
                    {
                        ModifyingCircumstanceKey = editDto.ModifyingCircumstanceKey,
                        NatureKey = editDto.NatureKey!
                    }
                }
            ]
        };

        // The fields are filled from the one-dispatch wrapper through the same paths ToDto later
        // reads.
        LoadFromPartialCreateRequest(dto);
    }
}
