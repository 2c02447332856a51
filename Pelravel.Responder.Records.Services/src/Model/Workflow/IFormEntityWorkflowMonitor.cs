/*
 * Looks up entity workflows by master entity, and registers or unregisters change listeners. Each
 * call takes a params list, so one call can cover several entities.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using System.Collections.Generic;

namespace Pelravel.Responder.Records.Services.Model.Workflow;

public interface IFormEntityWorkflowMonitor
{
    public IReadOnlyList<IEntityWorkflow> GetMonitoredEntityWorkflows(params MasterEntity[] entities);
    public void RegisterListener(IEntityWorkflowChangeListener listener, params MasterEntity[] entities);
    public void UnRegisterListener(IEntityWorkflowChangeListener listener, params MasterEntity[] entities);
}
