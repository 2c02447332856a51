/*
 * Adds IRF behaviour to CAD incident edit forms and maps the form to and from a partial
 * CreateIncidentRequest. On activation the base form runs first and then the behaviour, with the
 * same context. The request helpers reuse the base class's JSON round trip, so request properties
 * are filled from the form's JSON as the serializer maps them.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Forms;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Microsoft.Extensions.Logging;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Internal.Models
{
public abstract class BaseIncidentEditForm<T>
    : BaseCadForm<T>
{
    protected readonly IFormIRFBehaviourInternal FormIrfBehaviour;

    public BaseIncidentEditForm(
        ILogger<BaseIncidentEditForm<T>> logger,
        ICadFormContextInternal formContext,
        IFormIRFBehaviourInternal formIrfBehaviour,
        IIdentifiableSpec identifier,
        IReadOnlyCollection<IInternalField> children,
        IFormBehaviours? behaviours = default)
        : base(logger, formContext, identifier, children, behaviours)
    {
        FormIrfBehaviour = formIrfBehaviour;
    }

    public override void Activate(IFormUpdateContext context)
    {
        base.Activate(context);
        // The behaviour is activated after the base form has finished its own activation.
        FormIrfBehaviour.Activate(context);
    }

    #region CreateIncidentRequest

    /// <summary>
    /// Partial because request properties with no matching value in the form's JSON keep their
    /// defaults.
    /// </summary>
    protected CreateIncidentRequest ToPartialCreateRequest() => ToValue<CreateIncidentRequest>();

    protected void LoadFromPartialCreateRequest(CreateIncidentRequest request) => LoadFromValue(request);
    #endregion CreateIncidentRequest
}
}
