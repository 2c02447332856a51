/*
 * Produces an internal workflow for a form category, and has a separate method for that category's
 * review workflow.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow
{
    public interface IWorkflowFactory
    {
        IInternalWorkflow GenerateWorkflow(FormCategory category);
        IInternalWorkflow GenerateReviewWorkflow(FormCategory category);
    }
}
