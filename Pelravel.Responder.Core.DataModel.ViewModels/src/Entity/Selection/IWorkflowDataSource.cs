/*
 * Lets a selectable item hand back a workflow binding together with the raw data object chosen
 * under it.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity.Selection
{
    public interface IWorkflowDataSource
    {
        WorkflowBindingItem GetWorkflow();
        object GetData();
    }
}
