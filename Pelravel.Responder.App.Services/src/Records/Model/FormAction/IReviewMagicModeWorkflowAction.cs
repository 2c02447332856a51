/*
 * A magic mode workflow action that also carries the submit spec used for review.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;

namespace Pelravel.Responder.App.Services.Records.Model.FormAction;

public interface IReviewMagicModeWorkflowAction : IMagicModeWorkflowAction
{
    ISubmitSpec SubmitSpec { get; }
}
