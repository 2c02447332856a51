/*
 * Base for workflow buttons that check the form's completeness, and may open magic mode, before
 * running the wrapped action. Execute reads the form's blocked stages and then either shows a
 * required or optional message, opens magic mode for the online stage, or calls DoNextAction,
 * which closes magic mode and runs the base action. MagicModeChanged stores the stage reported
 * back and refreshes bindings, and that refresh drives IsVisible.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.Dialogs;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions.General
{
    public abstract partial class BaseMagicModeActionViewModel<T> : BaseWrappedActionViewModel<T>, IMagicModeCompleteAction
        where T : IReviewMagicModeWorkflowAction
    {
        /// <summary>
        /// Last stage passed to MagicModeChanged; it holds the default value until the first call.
        /// </summary>
        protected CompletenessStage _currentMagicModeStage;

        protected BaseMagicModeActionViewModel(
            ILogger<BaseMagicModeActionViewModel<T>> logger,
            IUiContext context,
            IFormActionViewModelFactory factory)
            : base(logger, context, factory)
        {
        }

        /// <summary>
        /// Hidden while CurrentMagicModeStageHasAnyFormActionStage is true; otherwise it follows
        /// the base visibility.
        /// </summary>
        public override bool IsVisible => !CurrentMagicModeStageHasAnyFormActionStage && base.IsVisible;

        /// <summary>
        /// The checks run in this order, and only the first match acts. Required gaps come first,
        /// optional gaps next, then the online checks, and only a form that passes all of them
        /// reaches the wrapped action. Optional gaps count only when IsOptionalForSubmit is true;
        /// otherwise a blocked Submit stage is not an optional gap.
        /// </summary>
        protected override void Execute()
        {
            var blockedStages = Form.BlockedStages;

            if (HasRequiredIncompleteFields(blockedStages))
            {
                ShowRequiredMagicModeMessage();
            }
            else if (HasOptionalIncompleteFields(blockedStages))
            {
                ShowOptionalMagicModeMessage();
            }
            else if (ShouldOpenMagicModeForOnlineSubmit() && IsOptionalForSubmit())
            {
                ShowOptionalOnlineMagicModeMessage();
            }
            else if (ShouldOpenMagicModeForOnlineSubmit())
            {
                OpenMagicModeForOnlineSubmit();
            }
            else
            {
                DoNextAction();
            }
        }

        public void MagicModeChanged(CompletenessStage completenessStage)
        {
            _currentMagicModeStage = completenessStage;
            RaisePropertyChanges();
        }

        protected bool HasOptionalIncompleteFields(CompletenessStage blockedStages) =>
            IsOptionalForSubmit() && blockedStages.HasFlag(CompletenessStage.Submit);

        /// <summary>
        /// True only when online validation is supported and the manager reports that it is not yet
        /// active.
        /// </summary>
        protected bool ShouldOpenMagicModeForOnlineSubmit() =>
            SupportsOnlineValidation && Form.OnlineValidationManager.IsOnlineValidationActive == false;

        protected void OpenMagicModeForOnlineSubmit() =>
            OpenMagicModeForStage(CompletenessStage.Submit);

        protected void OpenMagicModeForStage(CompletenessStage nextStage) =>
            Context.RequestOpenMagicMode(Form.Id, nextStage, this);

        protected void ShowOptionalMagicModeMessage() =>
            WorkflowMessageDialogs.ShowOptionalMagicModeMessage(
                Context,
                this,
                FormAction.SubmitSpec,
                CompletenessStage.Submit,
                Form.Id,
                DoNextAction,
                CloseMagicMode);

        protected void ShowOptionalOnlineMagicModeMessage() =>
            WorkflowMessageDialogs.ShowOptionalOnlineMagicModeMessage(Context, this, Form, DoNextAction);

        /// <summary>
        /// Closes magic mode before running the base action, passing SupportsOnlineValidation as
        /// the flag. CloseMagicMode, by contrast, always passes false and runs nothing.
        /// </summary>
        protected virtual void DoNextAction()
        {
            Context.RequestCloseMagicMode(Form.Id, SupportsOnlineValidation);
            base.Execute();
        }

        protected virtual void CloseMagicMode()
        {
            Context.RequestCloseMagicMode(Form.Id, false);
        }

        ActionCommandBase IMagicModeCompleteAction.Command => base.Command;
    }
}
