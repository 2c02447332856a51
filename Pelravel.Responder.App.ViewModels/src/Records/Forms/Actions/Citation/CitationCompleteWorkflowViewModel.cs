/*
 * Drives the button that finishes a citation workflow. Execute first asks for a recipient
 * signature when one is required. It then checks the form's blocked completeness stages: a blocked
 * Issue stage stops with a message, and a blocked Complete stage asks before going on. Otherwise
 * it closes magic mode and runs the action. The label tracks the signature field through a
 * ValueChanged handler that Initialize attaches and Destroy detaches. Magic mode reports its stage
 * through MagicModeChanged, and that stage decides whether the button is visible.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.Dialogs;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Citation;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Forms.Workflow;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions.Citation
{
    public class CitationCompleteWorkflowViewModel
        : BaseFormActionViewModel<ICitationCompleteWorkflowAction>, IMagicModeCompleteAction
    {
        /// <summary>
        /// Stage last reported by MagicModeChanged; it holds default(CompletenessStage) until the
        /// first report.
        /// </summary>
        private CompletenessStage _currentMagicModeStage;
        /// <summary>
        /// Kept from Initialize so that Destroy detaches the handler from the same field it was
        /// attached to; it may be null.
        /// </summary>
        private ISignatureField _recipientSignature;

        public CitationCompleteWorkflowViewModel(
            ILogger<CitationCompleteWorkflowViewModel> logger,
            IUiContext context) : base(logger, context, string.Empty, FormActionDisplayType.Primary)
        {
        }

        protected override bool CanExecute()
        {
            // The command stays enabled, so a blocked form gets an explanatory message from
            // Execute rather than a disabled button.
            return true;
        }

        /// <summary>
        /// HasFlag means any stage that includes Issue, alone or combined with other flags, hides
        /// the button; base.IsVisible is not consulted here.
        /// </summary>
        public override bool IsVisible => !_currentMagicModeStage.HasFlag(CompletenessStage.Issue);

        public override void Initialize(IForm form, ICitationCompleteWorkflowAction formAction, INavigationContext navigationContext)
        {
            base.Initialize(form, formAction, navigationContext);

            _recipientSignature = formAction.RecipientSignatureField;

            // The action may supply no signature field, in which case the label is only ever set
            // once, here in Initialize.
            if (_recipientSignature != null)
            {
                _recipientSignature.ValueChanged += RecipientSignatureOnValueChanged;
            }

            // Sets the initial label, since ValueChanged only fires on later edits.
            UpdateLabel();
        }

        private void RecipientSignatureOnValueChanged(object sender, EventArgs e)
        {
            UpdateLabel();
        }

        private void UpdateLabel()
        {
            // Both Initialize and the signature handler go through Dispatch, so Label is always
            // assigned via the context's dispatcher.
            Dispatch(() =>
            {
                // A pending signature takes priority over the label the action generates.
                if (FormAction.IsRecipientSignatureRequired)
                {
                    Label = Resources.Records_CaptureRecipientSignature;
                    return;
                }

                Label = FormAction.GenerateLabel();
            });
        }

        protected override void Execute()
        {
            // Order matters: the signature prompt comes before any stage check, so a blocked form
            // still asks for the signature first.
            if (FormAction.IsRecipientSignatureRequired)
            {
                Context.DialogService.OpenSignatureFieldDialog(_recipientSignature);
                return;
            }

            // Issue is checked before Complete, so with BlockedStages = Issue | Complete only the
            // Issue message appears and nothing executes.
            if (Form.BlockedStages.HasFlag(CompletenessStage.Issue))
            {
                Context.ShowBlockStageMessage(Form.Id, this, CompletenessStage.Issue);

                return;
            }

            if (Form.BlockedStages.HasFlag(CompletenessStage.Complete))
            {
                // DoExecute is handed over as the continuation instead of being called here, so
                // completion depends on the message's outcome.
                Context.ShowBlockSubmitOptionalMessage(this, Form.Id, DoExecute);

                return;
            }

            DoExecute();
        }

        public void MagicModeChanged(CompletenessStage completenessStage)
        {
            _currentMagicModeStage = completenessStage;
            // Refreshes bound properties so IsVisible picks up the new stage.
            RaisePropertyChanges();
        }

        private void DoExecute()
        {
            // Magic mode is closed before Execute runs, whether or not Execute succeeds.
            Context.RequestCloseMagicMode(Form.Id);
            // The workspace region is reset only when Execute returns true; the null-conditional
            // skips the reset if no region is registered under that name.
            if (FormAction.Execute())
                Context.NavigationService.RegionCollection["WorkspaceRegion"]?.ResetToRoot();
        }

        public override void Destroy()
        {
            base.Destroy();

            if (_recipientSignature != null)
            {
                _recipientSignature.ValueChanged -= RecipientSignatureOnValueChanged;
            }
        }

        /// <summary>
        /// Exposes the base Command through the magic-mode interface.
        /// </summary>
        ActionCommandBase IMagicModeCompleteAction.Command => Command;
    }
}
