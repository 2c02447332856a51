/*
 * Callback for a change in a master entity's workflow, receiving the entity and the form update
 * context. Listeners register through IInternalFormEntityWorkflowMonitor.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal
{
    public interface IInternalEntityWorkflowChangeListener
    {
        void OnEntityWorkflowChanged(MasterEntity entity, IFormUpdateContext context);
    }
}
