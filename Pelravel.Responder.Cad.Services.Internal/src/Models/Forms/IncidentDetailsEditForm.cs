/*
 * Edits an existing incident's type and priority by reusing the create-request mapping of the base
 * form. ToDto builds a partial create request and copies four values from its first dispatch.
 * LoadFromDto goes the other way: it wraps the update in a one-dispatch create request so that the
 * same field bindings can fill the form.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public class IncidentDetailsEditForm(
    ILogger<IncidentDetailsEditForm> logger,
    ICadFormContextInternal formContext,
    IFormIRFBehaviourInternal formIrfBehaviour,
    IIdentifiableSpec identifier,
    IReadOnlyCollection<IInternalField> children,
    IFormBehaviours? behaviours = null)
    : BaseIncidentEditForm<IncidentTypeUpdate>(logger, formContext, formIrfBehaviour, identifier, children, behaviours),
        ICadIncidentDetailsForm
{
    public override IncidentTypeUpdate ToDto()
    {
        // First() throws if the partial request has no dispatch.
        var dispatchRequest = ToPartialCreateRequest().Dispatches.First();

        return new IncidentTypeUpdate
        {
            Priority = dispatchRequest.Priority,
            IrfKey = dispatchRequest.IncidentType.IrfKey,
            NatureKey = dispatchRequest.IncidentType.NatureKey,
            ModifyingCircumstanceKey = dispatchRequest.IncidentType.ModifyingCircumstanceKey,
        };
    }

    public override void LoadFromDto(IncidentTypeUpdate editDto)
    {
        // Built to the shape the create-incident bindings read: dispatches[0].priority and the
        // incidentType nature and modifying-circumstance keys.
        var createRequest = new CreateIncidentRequest
        {
            Dispatches = new List<DispatchRequest>
            {
                new()
                {
                    // Only priority, nature and modifying circumstance are loaded; the IRF key is
                    // carried only outward, by ToDto.
                    Priority = editDto.Priority,
                    IncidentType = new IncidentType
                    {
                        ModifyingCircumstanceKey = editDto.ModifyingCircumstanceKey,
                        NatureKey = editDto.NatureKey
                    }
                }
            }
        };
        LoadFromPartialCreateRequest(createRequest);
    }
}
