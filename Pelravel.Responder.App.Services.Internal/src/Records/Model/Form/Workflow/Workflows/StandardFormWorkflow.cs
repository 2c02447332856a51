/*
 * Builds the base workflow that the printed ticket and victim receipt workflows extend. It sets
 * Pending as the initial state and adds general preview and duplicate actions. It adds copy
 * actions depending on feature flags and the form's incident copy role. It attaches cancel,
 * restore and recall to the draft, cancelled and completed states. Subclass constructors add their
 * own states and actions after this one has finished.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.StandardForm;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.Complete;
using Pelravel.Responder.App.Services.Records.Model;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Workflows
{
    public class StandardFormWorkflow : BaseStandardFormWorkflow
    {
        public StandardFormWorkflow(ILogger<StandardFormWorkflow> logger,
            IFeatureService featureService,
            IEntitiesProvider entitiesProvider,
            IFormInfo formInfo)
            : base(logger)
        {
            // The initial state is defined before any state is given actions.
            DefineInitialState(ClientFormState.Draft);

            WithGeneralAction(new UIFormAction(UIActionType.Info));
            WithGeneralAction(new DuplicateFormAction(featureService));

            if (featureService.IsDevToolsEnabled())
            {
                WithGeneralAction(new UIFormAction(UIActionType.DevTools));
            }

            if (featureService.IsCopyFromIncidentFormEnabled())
            {
                // A form marked as both copy source and sink gets only the copy-to action, because
                // the source check comes first. A form marked as neither gets no copy action.
                if (formInfo.IncidentInfo.IsCopySource)
                {
                    WithGeneralAction(new CopyToFormAction(entitiesProvider));
                }
                else if (formInfo.IncidentInfo.IsCopySink)
                {
                    WithGeneralAction(new CaseNumberAwareCopyFromFormAction());
                }
            }

            // Cancel and restore are added as a pair, so a form that cannot be cancelled also has
            // no restore action on its cancelled state.
            if (formInfo.CanCancel)
            {
                DraftState.WithAction(new CancelFormAction());
                CancelledState.WithAction(new RestoreFormAction());
            }

            CompletedState.WithAction(new RecallFormAction());
        }
    }
}
