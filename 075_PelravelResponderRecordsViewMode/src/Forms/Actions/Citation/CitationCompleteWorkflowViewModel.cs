using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Records.ViewModels.Forms.Util;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow.Citation;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Records.ViewModels.Forms.Workflow;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;

namespace Pelravel.Responder.Records.ViewModels.Forms.Actions.Citation
{
    public class CitationCompleteWorkflowViewModel
        : BaseFormActionViewModel<ICitationCompleteWorkflowAction>, IMagicModeCompleteAction
    {
        private CompletenessStage _currentMagicModeStage;
        private ISignatureField _recipientSignature;

        public CitationCompleteWorkflowViewModel(
            ILogger<CitationCompleteWorkflowViewModel> logger,
            IUiContext context) : base(logger, context, string.Empty)
        {
        }

        public override FormActionDisplayType DisplayType => FormActionDisplayType.MainButton;

        protected override bool CanExecute()
        {
            return true;
        }

        public override bool IsVisible => !_currentMagicModeStage.HasFlag(CompletenessStage.Required);

        public override void Initialize(IForm form, ICitationCompleteWorkflowAction formAction)
        {
            base.Initialize(form, formAction);

            _recipientSignature = formAction.RecipientSignatureField;

            if (_recipientSignature != null)
            {
                _recipientSignature.ValueChanged += RecipientSignatureOnValueChanged;
            }

            UpdateLabel();
        }

        private void RecipientSignatureOnValueChanged(object sender, EventArgs e)
        {
            UpdateLabel();
        }

        private void UpdateLabel()
        {
            Dispatch(() =>
            {
                if (FormAction.IsRecipientSignatureRequired)
                {
                    Label = Resources.Records_CaptureRecipientSignature;
                    return;
                }

                Label = FormAction.ActionType.GenerateLabel();
            });
        }

        protected override void Execute()
        {
            if (FormAction.IsRecipientSignatureRequired)
            {
                Context.DialogService.OpenSignatureFieldDialog(_recipientSignature);
                return;
            }

            if (Form.BlockedStages.HasFlag(CompletenessStage.Required))
            {
                Context.ShowRequiredMagicModeMessage(this, FormAction, CompletenessStage.Required, Form.Id);

                return;
            }

            if (Form.BlockedStages.HasFlag(CompletenessStage.Complete))
            {
                Context.ShowIncompleteMagicModeMessage(this, FormAction, Form.Id, DoExecute);

                return;
            }

            DoExecute();
        }

        public void MagicModeChanged(CompletenessStage completenessStage)
        {
            _currentMagicModeStage = completenessStage;
            RaiseStatePropertyChanges();
        }

        private void DoExecute()
        {
            Context.RequestCloseMagicMode(Form.Id);
            if (FormAction.Execute())
                Context.NavigationService.ResetRegionRoot("WorkspaceRegion");
        }

        public override void Destroy()
        {
            base.Destroy();

            if (_recipientSignature != null)
            {
                _recipientSignature.ValueChanged -= RecipientSignatureOnValueChanged;
            }
        }

        ActionCommand IMagicModeCompleteAction.Command => Command;
    }
}
