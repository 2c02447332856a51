/*
 * Base for incident edit dialogs. OnNavigatedTo reads the incident from the "Incident" navigation
 * parameter, and subclasses build their form from it. Submitting marks the dialog as submitted and
 * then closes it. Close asks the user for confirmation, through the UI context, only when the
 * dialog is new or the change tracker reports edits and nothing has been submitted yet; otherwise
 * it closes at once. Subclasses should run their own transaction before calling base.OnSubmit,
 * because that call closes the dialog.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Dialogs;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Cad.ViewModels.Editing
{
    public abstract class BaseEditIncidentFormDialogViewModel<TForm, TDto> : BaseSimpleFormViewModel<TForm>, ICadWizardDialog
        where TForm : ICadForm<TDto>
    {
        protected readonly ICadFormFactory FormFactory;

        /// <summary>
        /// Set once by OnSubmit and never reset, so after a submit every Close skips the
        /// confirmation.
        /// </summary>
        private bool _hasSubmitted;

        protected ICadIncident Incident;

        protected BaseEditIncidentFormDialogViewModel(ILogger<BaseEditIncidentFormDialogViewModel<TForm, TDto>> logger,
                                                      IFormViewModelContext formViewModelContext,
                                                      ICadFormFactory editingService)
            : base(logger, formViewModelContext)
        {
            FormFactory = editingService;
        }

        public bool IsNew { get; protected set; }

        public override string SubmitButtonLabel => IsNew ? Resources.Cad_Add : Resources.Cad_Update;

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);

            Incident = p.Get<ICadIncident>("Incident");
        }

        protected override void OnSubmit()
        {
            // Must be set before Close runs, or a new or edited form would prompt the user for
            // confirmation after a successful submit.
            _hasSubmitted = true;

            Close();
        }

        public override void Close()
        {
            // A null change tracker counts as no changes, so a dialog that is not new closes
            // directly.
            if (!_hasSubmitted && (IsNew || (FieldChangeTracker?.HasChanges ?? false)))
            {
                DisplayCloseConfirmationDialog();
            }
            else
            {
                base.Close();
            }
        }

        private void DisplayCloseConfirmationDialog()
        {
            // Passes base.Close rather than Close, so confirming closes the dialog without running
            // the change check again and prompting a second time.
            Context.UiContext.DisplayEditConfirmationDialog(base.Close);
        }
    }
}
