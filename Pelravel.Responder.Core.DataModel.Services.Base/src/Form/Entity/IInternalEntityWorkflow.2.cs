/*
 * Internal side of an entity workflow: a behaviour activated on a composite field and linked to
 * its internal entity search.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

public interface IInternalEntityWorkflow : IEntityWorkflow, IBehaviour<IInternalCompositeField>
{
    /// <summary>
    /// Declared here directly because this interface does not extend IInternalEntityWorkflowItem,
    /// which declares an event of the same name.
    /// </summary>
    new event InternalUpdateEvent<IFormUpdateContext> InternalStateChanged;

    IInternalEntitySearch InternalEntitySearch { get; }
}
