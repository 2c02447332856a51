/*
 * Describes a form that bindings target. It holds either a loaded FormSpec with entity and
 * workflow lookups, or only a form name when no spec is available; in the name-only case FormSpec
 * is null and both lookups are empty.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.Configuration.Models.Shared;

public struct TargetFormInfo
{
    public FormSpec? FormSpec { get; }
    public string FormName { get; }
    public IReadOnlyDictionary<MasterEntity, EntityInfo> EntityInfo { get; }
    public IReadOnlyDictionary<WorkflowBindingItem, WorkflowInfo> WorkflowInfo { get; }

    public TargetFormInfo(FormSpec formSpec,
        ICollection<EntityInfo>? entityInfo,
        IReadOnlyDictionary<WorkflowBindingItem, WorkflowInfo>? workflowInfo)
    {
        FormSpec = formSpec;
        FormName = formSpec.Name;
        // Keyed by MasterEntity, so two entries for the same entity make ToDictionary throw
        // ArgumentException; a null collection gives an empty lookup.
        EntityInfo = entityInfo is not null ? entityInfo.ToDictionary(x => x.MasterEntity) : new Dictionary<MasterEntity, EntityInfo>();
        WorkflowInfo = workflowInfo ?? new Dictionary<WorkflowBindingItem, WorkflowInfo>();
    }

    public TargetFormInfo(string formName)
    {
        FormSpec = null;
        FormName = formName;
        EntityInfo = new Dictionary<MasterEntity, EntityInfo>();
        WorkflowInfo = new Dictionary<WorkflowBindingItem, WorkflowInfo>();
    }
}
