using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;

namespace Pelravel.Responder.Core.DataModel.Services.Form;

/// <summary>
///     Represents a `Form` that is connected to a workflow.
/// </summary>
public interface IWorkflowBoundForm : IEditableForm
{
    IPrimitiveField? GetWorkflowField(WorkflowBindingItem bindingItem);

    IReadOnlyList<IPrimitiveField> GetWorkflowFields(WorkflowBindingItem bindingItem);
}
