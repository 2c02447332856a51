/*
 * Pairs a workflow binding item with a data payload of any type, which may be null.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;


namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public interface IWorkflowData
{
	WorkflowBindingItem WorkflowBindingItem { get; }

	object? Data { get; }
}
