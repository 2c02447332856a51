/*
 * Pairs a workflow binding item with its raw value stored as an untyped object, so readers cast
 * Data themselves.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Entity;

public readonly struct WorkflowData(WorkflowBindingItem workflowBindingItem, object data) : IWorkflowData
{
    public WorkflowBindingItem WorkflowBindingItem { get; } = workflowBindingItem;

    // This needs to be the raw data. Helper functions are in the Import class extension
    // Adding methods herein would introduce a possibility of circular dependencies
    public object Data { get; } = data;
}
