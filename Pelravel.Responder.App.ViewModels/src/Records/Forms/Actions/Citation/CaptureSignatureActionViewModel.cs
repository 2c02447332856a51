/*
 * Opens the recipient signature dialog for a citation when the action requires a signature, and
 * hides itself while the form's magic mode is in the Review stage. The magic mode host pushes each
 * stage change through MagicModeChanged, which stores it and re-raises property changes so
 * IsVisible is read again.
 */
using Pelravel.Responder.App.Services.Records.Model.Workflow.Citation;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.General;
using Pelravel.Responder.App.ViewModels.Records.Properties;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions.Citation
{
    public class CaptureSignatureActionViewModel : BaseFormActionViewModel<ICaptureSignatureAction>, IMagicModeCompleteAction
    {
        private CompletenessStage _currentMagicModeStage;

        public CaptureSignatureActionViewModel(ILogger<CaptureSignatureActionViewModel> logger,
            IUiContext context)
            : base(logger, context, Resources.Records_CaptureRecipientSignature)
        {
        }

        /// <summary>
        /// Equality test, not a flag test: a combined stage value that includes Issue still leaves
        /// the action visible, provided the base also allows it.
        /// </summary>
        public override bool IsVisible => _currentMagicModeStage != CompletenessStage.Issue && base.IsVisible;

        protected override void Execute()
        {
            // When no signature is required, executing does nothing and shows no message.
            if (FormAction.IsSignatureRequired)
            {
                Context.DialogService.OpenSignatureFieldDialog(
                    FormAction.SignatureField, null, true);
            }
        }

        public void MagicModeChanged(CompletenessStage completenessStage)
        {
            _currentMagicModeStage = completenessStage;
            // Re-raising is what makes bindings pick up the new IsVisible result.
            RaisePropertyChanges();
        }

        /// <summary>
        /// Explicit interface member that hands the magic mode host the same Command this view
        /// model exposes.
        /// </summary>
        ActionCommandBase? IMagicModeCompleteAction.Command => Command;
    }
}
