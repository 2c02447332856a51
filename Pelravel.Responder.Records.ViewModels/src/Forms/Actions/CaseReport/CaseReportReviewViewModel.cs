/*
 * Drives the main button that sends a case report to review. Execute reads the form's blocked
 * stages. A blocked Required stage shows a dialog whose only forward option opens magic mode on
 * the required fields. A blocked Complete stage lets the user continue to review anyway or jump to
 * the incomplete fields. With neither blocked, it goes straight to review. The label switches
 * between a "workflow complete" and a "review" text, and it is recomputed both when the form's
 * complete status changes and when magic mode reports a new stage. Initialize subscribes to the
 * form event and Destroy unsubscribes.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow.CaseReport;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Records.ViewModels.Forms.Actions.CaseReport
{
    public class CaseReportReviewViewModel
        : BaseFormActionViewModel<ICaseReportAction>, IMagicModeCompleteAction
    {
        /// <summary>
        /// Last stage reported by magic mode; it holds default(CompletenessStage) until
        /// MagicModeChanged is first called.
        /// </summary>
        private CompletenessStage _completenessStage;

        public CaseReportReviewViewModel(
            ILogger<CaseReportReviewViewModel> logger,
            IUiContext context) : base(logger, context, "")
        {
        }

        public override void Initialize(IForm form, ICaseReportAction formAction)
        {
            base.Initialize(form, formAction);
            // Subscribes through Form after base.Initialize has run; Destroy detaches the same
            // handler.
            Form.CompleteStatusChanged += OnCompleteStatusChanged;
            UpdateLabel();
        }

        public override FormActionDisplayType DisplayType => FormActionDisplayType.MainButton;

        /// <summary>
        /// Uses equality rather than HasFlag: a stage of exactly Required or Complete hides the
        /// button, but a combined flag value does not.
        /// </summary>
        public override bool IsVisible => _completenessStage != CompletenessStage.Required
                                          && _completenessStage != CompletenessStage.Complete
                                          && base.IsVisible;

        public void MagicModeChanged(CompletenessStage completenessStage)
        {
            _completenessStage = completenessStage;
            // UpdateLabel assigns Label directly, so only IsVisible needs an explicit change
            // notification here.
            UpdateLabel();
            RaisePropertyChanged(nameof(IsVisible));
        }

        public override void Destroy()
        {
            base.Destroy();
            Form.CompleteStatusChanged -= OnCompleteStatusChanged;
        }

        protected override void Execute()
        {
            var blockedStages = Form.BlockedStages;
            // Required is checked before Complete, so when both are blocked only the RMS dialog
            // appears and review is not offered.
            if (blockedStages.HasFlag(CompletenessStage.Required))
            {
                ShowIncompleteForRmsMessage();
            }
            else if (blockedStages.HasFlag(CompletenessStage.Complete))
            {
                ShowIncompleteMessage();
            }
            else
            {
                NavigateToReview();
            }
        }

        private void OnCompleteStatusChanged(object sender, EventArgs e)
        {
            UpdateLabel();
        }

        private void UpdateLabel()
        {
            // Example: with stage None the label is the review title; with stage Complete and no
            // Required block, it reads as workflow complete.
            if (_completenessStage != CompletenessStage.None && !Form.BlockedStages.HasFlag(CompletenessStage.Required))
            {
                Label = Resources.Records_WorkflowComplete;
            }
            else
            {
                Label = Resources.Records_ReviewTitle;
            }
        }

        private void ShowIncompleteForRmsMessage()
        {
            // With Required blocked there is no continue option; the user can only go to the
            // required fields or cancel.
            var buttons = new List<MessageDialogButton>
            {
                MessageDialogButton.DefaultButton(Resources.Records_GoToRequired, () => NavigateToMagicMode(CompletenessStage.Required)),
                MessageDialogButton.CancelButton(Resources.Notes_CancelBtn)
            };

            Context.DialogService.ShowMessage(Resources.Records_IncompleteRmsTitle, Resources.Records_RequiredRmsDescription, buttons);
        }

        private void ShowIncompleteMessage()
        {
            var buttons = new List<MessageDialogButton>
            {
                MessageDialogButton.DefaultButton(Resources.Records_Continue, () => NavigateToReview()),
                MessageDialogButton.SecondaryButton(Resources.Records_GoToIncomplete, () => NavigateToMagicMode(CompletenessStage.Complete)),
                MessageDialogButton.CancelButton(Resources.Notes_CancelBtn)
            };

            Context.DialogService.ShowMessage(Resources.Records_IncompleteTitle, Resources.Records_IncompleteComplete, buttons);
        }

        private void NavigateToReview()
        {
            // Magic mode is closed before navigation; the returned navigation task is not awaited.
            Context.RequestCloseMagicMode(Form.Id);
            Context.NavigationService.NavigateFormReviewAsync(Form);
        }

        private void NavigateToMagicMode(CompletenessStage completenessStage)
        {
            // Passes this action along with the stage the user chose to fix.
            Context.RequestOpenMagicMode(Form.Id, completenessStage, this);
        }

        /// <summary>
        /// Exposes the base Command through the magic-mode interface.
        /// </summary>
        ActionCommand IMagicModeCompleteAction.Command => Command;
    }
}
