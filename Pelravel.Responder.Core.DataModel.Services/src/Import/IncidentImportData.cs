/*
 * Holds entity and workflow data to be bound to an incident's forms; the constructor replaces null
 * lists with empty collections, so both properties are never null.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Import;

public class IncidentImportData : IIncidentImportData
{
    public IncidentImportData(
        IReadOnlyList<IEntityData>? entityData = null ,
        IReadOnlyList<IWorkflowData>? workflowData = null)
    {
        EntityData = entityData ?? [];
        WorkflowData = workflowData ?? [];
    }
    
    /// <summary>
    /// A collection of entity data that can be bound to a form.
    /// </summary>
    public IReadOnlyList<IEntityData> EntityData { get; }
    public IReadOnlyList<IWorkflowData> WorkflowData { get; }
}
