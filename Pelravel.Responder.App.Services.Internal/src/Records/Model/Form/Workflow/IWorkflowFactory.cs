/*
 * Builds an internal workflow from a form's info, either the regular workflow or a review
 * workflow.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow
{
    public interface IWorkflowFactory
    {
        /// <summary>
        /// Generates a workflow based on the form info
        /// </summary>
        /// <param name="formInfo">The form info to use</param>
        /// <returns>The generated workflow</returns>
        IInternalWorkflow GenerateWorkflow(IFormInfo formInfo);

        /// <summary>
        /// Takes the same IFormInfo and returns the same IInternalWorkflow type as
        /// GenerateWorkflow.
        /// </summary>
        IInternalWorkflow GenerateReviewWorkflow(IFormInfo formInfo);
    }
}
