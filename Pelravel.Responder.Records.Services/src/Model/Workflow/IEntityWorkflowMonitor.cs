/*
 * Exposes the entity workflows of one master entity as a read-only list and raises StateChanged.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Records.Services.Model.Workflow;

public interface IEntityWorkflowMonitor
{
    event EventHandler StateChanged;
    IReadOnlyList<IEntityWorkflow> EntityWorkflows { get; }
    MasterEntity MasterEntity { get; }
}
