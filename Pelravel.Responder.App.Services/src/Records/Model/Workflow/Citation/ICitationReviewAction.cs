/*
 * Defines an IReviewMagicModeWorkflowAction that also states whether a signature is required.
 */
using Pelravel.Responder.App.Services.Records.Model.FormAction;

namespace Pelravel.Responder.App.Services.Records.Model.Workflow.Citation;

public interface ICitationReviewAction : IReviewMagicModeWorkflowAction
{
    bool IsSignatureRequired { get; }
}
