/*
 * Lets code subscribe to workflow changes for chosen master entities on the active form. A
 * listener is registered for one or more entities and is called with the entity whose workflow
 * changed. UnRegisterListener takes the same params list as RegisterListener.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow;

public interface IEntityWorkflowChangeListener
{
    void OnEntityWorkflowChanged(MasterEntity entity);
}

/// <summary>
/// Monitors entity workflows on the active form, registers <see cref="IEntityWorkflowChangeListener"/> for a given entity type
/// </summary>
public interface IFormEntityWorkflowMonitor
{
    /// <summary>
    /// Because the parameter uses params, a call with no entities passes an empty array, and the
    /// implementation decides what that returns.
    /// </summary>
    IReadOnlyList<IEntityWorkflow> GetMonitoredEntityWorkflows(params MasterEntity[] entities);

    void RegisterListener(IEntityWorkflowChangeListener listener,
        params MasterEntity[] entities);

    void UnRegisterListener(IEntityWorkflowChangeListener listener,
        params MasterEntity[] entities);
}
