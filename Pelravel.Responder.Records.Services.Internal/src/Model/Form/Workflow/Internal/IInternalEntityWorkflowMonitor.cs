/*
 * Extends the public entity workflow monitor with an internal state-change event whose handlers
 * receive the form update context and the master entity.
 */
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal
{
    public interface IInternalEntityWorkflowMonitor : IEntityWorkflowMonitor
    {
        event InternalUpdateEvent<IFormUpdateContext, MasterEntity> InternalStateChanged;
    }
}
