/*
 * Starts forms without a state in Draft. Saved and duplicate actions are offered in every state;
 * feature flags and the form's configuration decide whether edit and copy actions are added too,
 * and whether Draft and Cancelled get cancel and restore.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.Complete;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions.StandardForm;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Workflows
{
    public class StandardFormWorkflow : BaseStandardFormWorkflow
    {
        public StandardFormWorkflow(ILogger<StandardFormWorkflow> logger,
            IFeatureService featureService,
            IEntitiesProvider entitiesProvider,
            IFormInfo formInfo) : base(logger)
        {
            DefineInitialState(ClientFormState.Draft);
            WithGeneralAction(new UIFormAction(UIActionType.Saved));
            WithGeneralAction(new DuplicateFormAction(featureService));
            if (featureService.IsDevToolsEnabled())
            {
                WithGeneralAction(new UIFormAction(UIActionType.Edited));
            }
            // When copying from incident forms is enabled, a form type is either a copy source,
            // getting CopyToFormAction, or a copy target, getting
            // CaseNumberAwareCopyFromFormAction, never both.
            if (featureService.IsCopyFromIncidentFormEnabled())
            {
                if (formInfo.IncidentInfo.IsCopySource)
                {
                    WithGeneralAction(new CopyToFormAction(entitiesProvider));
                }
                else
                {
                    WithGeneralAction(new CaseNumberAwareCopyFromFormAction());
                }
            }
            // Without CanCancel, neither Draft nor Cancelled gets an action from this constructor.
            if (formInfo.CanCancel)
            {
                DraftState.WithAction(new CancelFormAction());
                CancelledState.WithAction(new RestoreFormAction());
            }
        }
    }
}
