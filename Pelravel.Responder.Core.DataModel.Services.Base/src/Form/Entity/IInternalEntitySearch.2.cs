/*
 * Internal side of an entity search: a pending task, a workflow item with state-change events, and
 * a behaviour activated on a composite field under an update context.
 */
using System.Diagnostics.CodeAnalysis;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

[SuppressMessage("Naming", "CA1711:Identifiers should not have incorrect suffix")]
public interface IInternalEntitySearch : IEntitySearch, IPendingTask, IInternalEntityWorkflowItem, IBehaviour<IInternalCompositeField>
{
    /// <summary>
    /// The new modifier hides any same-named inherited event and gives callers this context-typed
    /// one.
    /// </summary>
    new event InternalUpdateEvent<IFormUpdateContext> InternalCompleteStatusChanged;

    void Delete(IFormUpdateContext context);
}
