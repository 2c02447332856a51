/*
 * Base for incident edit forms. It adds an IRF behaviour that is activated together with the form,
 * and maps the form to and from a partial create incident request. The request passes through the
 * JSON helpers of the base form. It therefore carries whatever the field tree serializes to.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

public abstract class BaseIncidentEditForm<T> : BaseCadForm<T>
{
    protected readonly IFormIRFBehaviourInternal FormIrfBehaviour;

    public BaseIncidentEditForm(
        Microsoft.Extensions.Logging.ILogger<BaseIncidentEditForm<T>> logger,
        ICadFormContextInternal formContext,
        IFormIRFBehaviourInternal formIrfBehaviour,
        IIdentifiableSpec identifier,
        IReadOnlyCollection<IInternalField> children,
        IFormBehaviours? behaviours = null)
        : base(logger, formContext, identifier, children, behaviours)
    {
        FormIrfBehaviour = formIrfBehaviour;
    }

    public override void Activate(IFormUpdateContext context)
    {
        // The base activation runs before the IRF behaviour, and both receive the same context.
        base.Activate(context);
        FormIrfBehaviour.Activate(context);
    }

    /// <summary>
    /// The result may be null. Only properties the form's JSON provides are set.
    /// </summary>
    protected CreateIncidentRequest? ToPartialCreateRequest()
        => ToValue<CreateIncidentRequest>();

    /// <summary>
    /// The request is loaded as original binding values, not modified ones.
    /// </summary>
    protected void LoadFromPartialCreateRequest(CreateIncidentRequest request)
        => LoadFromValue(request);
}
