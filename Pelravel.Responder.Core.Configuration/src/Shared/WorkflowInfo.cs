/*
 * Immutable link between a workflow binding item, the form that carries it and the primitive field
 * specs involved, with the collection stored as given. FormName reads through to FormSpec, and
 * ToString renders the form name and item joined by " - ".
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;

namespace Pelravel.Responder.Core.Configuration.Models.Shared;

public readonly struct WorkflowInfo
{
    public FormSpec FormSpec { get; }
    public string FormName => FormSpec.Name;
    public IReadOnlyCollection<IPrimitiveFieldSpec> FieldSpec { get; }
    public WorkflowBindingItem WorkflowBindingItem { get; }

    public WorkflowInfo(FormSpec formSpec, WorkflowBindingItem workflowBindingItem, IReadOnlyCollection<IPrimitiveFieldSpec> fieldSpec)
    {
        FormSpec = formSpec;
        FieldSpec = fieldSpec;
        WorkflowBindingItem = workflowBindingItem;
    }

    public override string ToString()
    {
        return $"{FormName} - {WorkflowBindingItem}";
    }
}
