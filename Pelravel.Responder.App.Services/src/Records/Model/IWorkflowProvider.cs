/*
 * Looks up workflow info by form name or by workflow binding item.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using System.Collections.Generic;

namespace Pelravel.Responder.App.Services.Records.Model;
public interface IWorkflowProvider
{
    IReadOnlyDictionary<WorkflowBindingItem, WorkflowInfo> GetWorkflowInfoByFormName(string formName);
    /// <summary>
    /// Returns a list, so one binding item can have several workflows; the by-name lookup gives one
    /// per binding item.
    /// </summary>
    IReadOnlyList<WorkflowInfo> GetWorkflowInfoByWorkflowBinding(WorkflowBindingItem workflowBindingItem);
}
