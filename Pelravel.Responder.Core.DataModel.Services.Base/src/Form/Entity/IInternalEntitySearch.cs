/*
 * Internal form of an entity search that is also a pending task and an entity workflow item, so it
 * acts as a behaviour on a composite field.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;

public interface IInternalEntitySearch: IEntitySearch, IPendingTask, IInternalEntityWorkflowItem
{
    void Delete(IFormUpdateContext context);
    /// <summary>
    /// This event is raised separately from the inherited InternalStateChanged event.
    /// </summary>
    event InternalUpdateEvent<IFormUpdateContext> InternalCompleteStatusChanged;
}
