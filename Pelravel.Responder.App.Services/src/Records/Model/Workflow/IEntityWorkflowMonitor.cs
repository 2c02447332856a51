/*
 * Declares a monitor for one master entity that raises a parameterless StateChanged, after which
 * listeners re-read EntityWorkflows to see what changed.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow;

/// <summary>
/// Monitors a master entity for changes to their available workflows via the events of its entity workflows
/// </summary>
public interface IEntityWorkflowMonitor
{
    event EventHandler? StateChanged;

    IReadOnlyList<IEntityWorkflow> EntityWorkflows { get; }

    MasterEntity MasterEntity { get; }
}
