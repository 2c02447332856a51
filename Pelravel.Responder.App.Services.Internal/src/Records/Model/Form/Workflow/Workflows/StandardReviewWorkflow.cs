/*
 * Review workflow whose review state, Pending unless another is passed in, offers one completion
 * action chosen from the form's submit spec. When submission is manual, it also offers a second,
 * submit-aware complete action.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.StandardForm;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Workflows
{
    public class StandardReviewWorkflow : BaseReviewFormWorkflow
    {
        public StandardReviewWorkflow(ILogger<StandardReviewWorkflow> logger,
            IFormInfo formInfo,
            ClientFormState reviewState = ClientFormState.Draft)
            : base(logger, reviewState)
        {
            var completeAction = CreateCompleteAction(formInfo);

            // With SubmitMode.Optional the review state ends up holding both a SubmitFormAction and
            // a CompleteSubmitAwareFormAction.
            ReviewState.WithAction(completeAction);

            if (formInfo.SubmitSpec?.Mode == SubmitMode.Optional)
            {
                ReviewState.WithAction(new CompleteSubmitAwareFormAction());
            }
        }

        /// <summary>
        /// Protected, so derived workflows can use the same mode-to-action choice.
        /// </summary>
        protected IInternalStateAwareFormAction CreateCompleteAction(IFormInfo formInfo)
        {
            // A null SubmitSpec gives a null mode through the null-conditional, which falls to the
            // default arm. Auto and Manual both yield a submit action built from the spec, and
            // anything else yields a plain complete action.
            return formInfo.SubmitSpec?.Mode switch
            {
                SubmitMode.Required or SubmitMode.Optional => new SubmitFormAction(formInfo.SubmitSpec),
                _ => new CompleteFormAction()
            };
        }
    }
}
