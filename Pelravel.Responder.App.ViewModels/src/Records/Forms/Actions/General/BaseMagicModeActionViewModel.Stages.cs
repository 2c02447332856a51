/*
 * The stage rules of BaseMagicModeActionViewModel, read from its wrapped magic mode action: the
 * action's completeness stage is required unless the submit spec makes submitting optional, the
 * button hides while magic mode shows that stage, and online validation follows the action.
 */
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.Dialogs;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions.General
{
    public abstract partial class BaseMagicModeActionViewModel<T>
    {
        public bool SupportsOnlineValidation => FormAction.SupportsOnlineValidation;

        protected bool CurrentMagicModeStageHasAnyFormActionStage =>
            _currentMagicModeStage.HasAnyFlag(FormAction.CompletenessStage);

        protected bool IsOptionalForSubmit() => FormAction.SubmitSpec?.Mode == SubmitMode.Optional;

        /// <summary>
        /// When submitting is optional, a blocked Submit stage is left to the optional check.
        /// </summary>
        protected bool HasRequiredIncompleteFields(CompletenessStage blockedStages) =>
            blockedStages.HasAnyFlag(IsOptionalForSubmit()
                ? FormAction.CompletenessStage & ~CompletenessStage.Submit
                : FormAction.CompletenessStage);

        protected void ShowRequiredMagicModeMessage() =>
            WorkflowMessageDialogs.ShowRequiredMagicModeMessage(
                Context,
                this,
                FormAction.SubmitSpec,
                Form.BlockedStages & FormAction.CompletenessStage,
                Form.Id,
                DoNextAction,
                CloseMagicMode);
    }
}
