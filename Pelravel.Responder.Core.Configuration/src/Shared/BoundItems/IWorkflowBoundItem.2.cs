/*
 * Marks an item that can carry a nullable WorkflowBinding.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems
{
    public interface IWorkflowBoundItem
    {
        WorkflowBinding? WorkflowBinding { get; }
    }
}
