/*
 * Describes which existing forms apply, either by a set of master entities or by a set of workflow
 * bindings, never both. The two factory methods are the only way to build one. Each fills one set,
 * leaves the other null, and records which kind it is in FilterType.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Entity;

public class ExistingFormFilter
{
    public IReadOnlySet<MasterEntity>? MasterEntities { get; private init; }
    public IReadOnlySet<WorkflowBindingItem>? WorkflowBindings { get; private init; }
    public ExistingFormFilterType FilterType { get; private init; }

    private ExistingFormFilter()
    {
    }

    public static ExistingFormFilter UsingMasterEntities(params MasterEntity[] masterEntities)
    {
        return new ExistingFormFilter { MasterEntities = masterEntities.Distinct().ToHashSet(), FilterType = ExistingFormFilterType.MasterEntities };
    }

    public static ExistingFormFilter UsingWorkflowBindings(params WorkflowBindingItem[] workflowBindings)
    {
        return new ExistingFormFilter { WorkflowBindings = workflowBindings.Distinct().ToHashSet(), FilterType = ExistingFormFilterType.WorkflowBindings };
    }

    public bool ContainsIncident => MasterEntities != null && MasterEntities.Contains(MasterEntity.Incident);

    public bool IsAnyWorkflowBindingValid(params WorkflowBindingItem[] workflowBindings)
    {
        // A null set, as on a master-entity filter, gives false, and an empty set matches any
        // input. Otherwise one match is enough: the set {A} checked with (B, A) gives true.
        return WorkflowBindings != null && (WorkflowBindings.Count == 0 || workflowBindings.Any(x => WorkflowBindings.Contains(x)));
    }
}
