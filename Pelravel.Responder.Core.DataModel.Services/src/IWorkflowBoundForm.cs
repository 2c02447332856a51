/*
 * Form whose primitive fields can be bound to workflow items; callers can look up one field or all
 * fields for an item, or list the items the form binds.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Core.DataModel.Services.Form;

public interface IWorkflowBoundForm : IEditableForm
{
    /// <summary>
    /// Returns null when no field is bound to the item.
    /// </summary>
    public IPrimitiveField? GetWorkflowField(WorkflowBindingItem bindingItem);
    public IReadOnlyList<IPrimitiveField> GetWorkflowFields(WorkflowBindingItem bindingItem);

    public IReadOnlySet<WorkflowBindingItem> GetWorkflowBindings();
}
