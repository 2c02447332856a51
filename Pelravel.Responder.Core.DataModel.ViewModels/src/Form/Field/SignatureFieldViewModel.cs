/*
 * Shows a signature field inline at 240 by 135 through a bindable Signature, and opens the full
 * signature dialog for the model field while the field is editable. The preview is filled from
 * Value in the constructor and again each time the base reloads from the model.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Extensions;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Signature;
using System.Windows.Input;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Form.Field
{
    public class SignatureFieldViewModel : BasePrimitiveFieldViewModel<SignatureValue?, ISignatureField>
    {
        private ActionCommandBase _showSignatureDialogCommand;

        private const double BoundsWidth = 240;
        private const double BoundsHeight = 135;

        public SignatureFieldViewModel(
            ISignatureField primitiveField,
            ILogger<SignatureFieldViewModel> logger,
            IBindableSignatureValue bindableSignatureValue,
            ICompositeNodeViewModel parentViewModel,
            IFormViewModelContext formViewModelContext) :
            base(primitiveField, logger, parentViewModel, formViewModelContext)
        {
            Signature = bindableSignatureValue;

            Signature.Update(Value, BoundsWidth, BoundsHeight);
        }

        public IBindableSignatureValue Signature { get; }

        public ICommand ShowSignatureDialogCommand => _showSignatureDialogCommand ??=
            CreateCommand(UserAction.SignatureFieldOpenDialog, ShowSignatureDialog, CanShowSignatureDialog);

        /// <summary>
        /// Reflects the bindable preview rather than the model value. LoadFromModel raises this
        /// property after refreshing the preview.
        /// </summary>
        public bool HasValidSignature => Signature.HasValue;

        private bool CanShowSignatureDialog()
        {
            return IsEditable;
        }

        private void ShowSignatureDialog()
        {
            Context.DialogService.OpenSignatureFieldDialog(Field);
        }

        /// <summary>
        /// Re-evaluates the dialog command, because CanShowSignatureDialog reads IsEditable.
        /// </summary>
        protected override void OnVisualStateChanged()
        {
            base.OnVisualStateChanged();

            _showSignatureDialogCommand?.RaiseCanExecuteChanged();
        }

        protected override void LoadFromModel()
        {
            base.LoadFromModel();

            // Null-conditional, so this does no harm if it runs before the constructor body
            // assigns Signature; the constructor does its own Update.
            Signature?.Update(Value, BoundsWidth, BoundsHeight);

            RaisePropertyChanged(nameof(HasValidSignature));
        }
    }
}
