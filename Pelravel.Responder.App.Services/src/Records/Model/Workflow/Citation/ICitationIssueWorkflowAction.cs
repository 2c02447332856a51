/*
 * Defines an issue workflow action that also reports whether printing is available.
 */
using Pelravel.Responder.App.Services.Records.Model.FormAction;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow.Citation;

public interface ICitationIssueWorkflowAction : IWorkflowAction
{
    bool CanPrint { get; }
}
