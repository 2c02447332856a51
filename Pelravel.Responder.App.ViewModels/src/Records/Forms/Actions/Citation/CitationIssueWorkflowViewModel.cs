/*
 * Issues a citation from magic mode. If the form's Complete stage is blocked, it shows a block
 * message and stops. Otherwise it closes magic mode and either opens print preview, when the
 * action can print, or executes the action directly. Any exception is logged and shown as an error
 * toast instead of propagating. Visibility follows the latest stage pushed in through
 * MagicModeChanged.
 */
using System;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Citation;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.Dialogs;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.General;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions.Citation
{
    public class CitationIssueWorkflowViewModel : BaseFormActionViewModel<ICitationIssueWorkflowAction>, IMagicModeCompleteAction
    {
        private CompletenessStage _magicModeStage;

        public CitationIssueWorkflowViewModel(ILogger<CitationIssueWorkflowViewModel> logger,
            IUiContext context)
            : base(logger, context, "Issue")
        {
        }

        /// <summary>
        /// The command is always enabled, so all gating happens inside Execute.
        /// </summary>
        protected override bool CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Hidden as soon as the stage includes the Complete flag; unlike the sibling actions, it
        /// never consults base.IsVisible.
        /// </summary>
        public override bool IsVisible => !_magicModeStage.HasFlag(CompletenessStage.Complete);

        protected override void Execute()
        {
            try
            {
                // Checked before magic mode is closed, so a blocked form keeps magic mode open
                // behind the message.
                if (Form.BlockedStages.HasFlag(CompletenessStage.Complete))
                {
                    WorkflowMessageDialogs.ShowBlockStageMessage(Context, Form.Id, this,
                        CompletenessStage.Complete);
                        return;
                }

                // Printing takes precedence: when CanPrint is true, FormAction.Execute is not
                // called here. When neither CanPrint nor CanExecute holds, nothing happens and no
                // message is shown.
                if (FormAction.CanPrint)
                {
                    // Magic mode is closed before navigating, and below before executing, so the
                    // action runs with magic mode already dismissed.
                    Context.RequestCloseMagicMode(Form.Id, false);
                    Context.NavigatePrintPreviewViewModel(Form, FormAction);
                }
                else if (FormAction.CanExecute())
                {
                    Context.RequestCloseMagicMode(Form.Id, false);
                    FormAction.Execute();
                }
            }
            catch (Exception e)
            {
                // Covers failures in the block dialog, navigation and the action itself alike.
                _logger.LogError(e, "Error issuing citation.");
                Context.ToastNotificationService.ShowError(
                    Resources.Records_ErrorCitationIssue);
            }
        }

        public void MagicModeChanged(CompletenessStage completenessStage)
        {
            _magicModeStage = completenessStage;
            RaisePropertyChanges();
        }

        ActionCommandBase? IMagicModeCompleteAction.Command => Command;
    }
}
