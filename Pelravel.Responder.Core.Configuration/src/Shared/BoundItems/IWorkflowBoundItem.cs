/*
 * Exposes a single WorkflowBinding; unlike the data and entity forms, its binding type is fixed,
 * not generic.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;

public interface IWorkflowBoundItem
{
	WorkflowBinding WorkflowBinding { get; }
}
