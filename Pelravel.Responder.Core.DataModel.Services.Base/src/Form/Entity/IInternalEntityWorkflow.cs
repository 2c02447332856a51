/*
 * Internal entity workflow that acts as a composite field behaviour and exposes an internal entity
 * search.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

public interface IInternalEntityWorkflow : IEntityWorkflow, IBehaviour<IInternalCompositeField>
{
    IInternalEntitySearch InternalEntitySearch { get; }
    /// <summary>
    /// The event is declared here directly because this interface does not derive from
    /// IInternalEntityWorkflowItem.
    /// </summary>
    event InternalUpdateEvent<IFormUpdateContext> InternalStateChanged;
}
