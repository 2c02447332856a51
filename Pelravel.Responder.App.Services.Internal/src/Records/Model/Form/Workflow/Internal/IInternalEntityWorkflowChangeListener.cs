/*
 * Receives a callback with the update context when the workflow of a MasterEntity changes.
 * Listeners are registered through IInternalFormEntityWorkflowMonitor.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal
{
    public interface IInternalEntityWorkflowChangeListener
    {
        void OnEntityWorkflowChanged(MasterEntity entity, IFormUpdateContext context);
    }
}
