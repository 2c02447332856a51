/*
 * A citation issue workflow action that reports whether the citation can be printed.
 */
namespace Pelravel.Responder.Records.Services.Model.Workflow.Citation;

public interface ICitationIssueWorkflowAction : IWorkflowAction
{
    bool CanPrint { get;  }
}
