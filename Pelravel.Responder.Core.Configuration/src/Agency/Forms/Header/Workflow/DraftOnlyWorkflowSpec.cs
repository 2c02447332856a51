/*
 * Workflow spec with no settings, marking a form as draft only.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow;

public class DraftOnlyWorkflowSpec : BaseWorkflowSpec
{
    public DraftOnlyWorkflowSpec() : base(WorkflowType.DraftOnly) { }
}
