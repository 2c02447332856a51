/*
 * Builds a wrapping action entirely from a form's info: the wrapped UI action, the completeness
 * stage and the online-validation flag all come from its submit spec. A form without a submit spec
 * gets a close-form action at the Complete stage with no online validation. The spec itself is
 * kept for callers.
 */
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using System;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Complete;

public class ReviewMagicModeWorkflowAction : MagicModeWorkflowAction, IReviewMagicModeWorkflowAction, IMagicModeWorkflowAction, IFormActionWrapper, IFormAction
{
    public ISubmitSpec SubmitSpec { get; }

    public ReviewMagicModeWorkflowAction(IFormInfo formInfo)
        : base(CompletenessStageFromSpec(formInfo), ReviewActionFromSpec(formInfo), SupportsOnlineValidationFromSpec(formInfo))
    {
        SubmitSpec = formInfo.SubmitSpec;
    }

    private static UIFormAction ReviewActionFromSpec(IFormInfo formInfo)
    {
        // Any submit spec leads to a review action; only its absence gives close-form.
        return (formInfo.SubmitSpec != null) ? new UIFormAction(UIActionType.ReviewForSubmit) : new UIFormAction(UIActionType.ReviewForComplete);
    }

    private static CompletenessStage CompletenessStageFromSpec(IFormInfo formInfo)
    {
        // Review mode covers both stages; for example, an offline spec in Review mode gives
        // Complete | Submit. Any other mode, or a null spec, gives Complete alone.
        return (formInfo.SubmitSpec?.Mode == SubmitMode.Required) ? (CompletenessStage.Complete | CompletenessStage.Submit) : CompletenessStage.Complete;
    }

    private static bool SupportsOnlineValidationFromSpec(IFormInfo formInfo)
    {
        ISubmitSpec submitSpec = formInfo.SubmitSpec;
        // Requires a spec of Online type; a null spec gives false.
        return submitSpec != null && submitSpec.Type == SubmitType.Online;
    }
}
