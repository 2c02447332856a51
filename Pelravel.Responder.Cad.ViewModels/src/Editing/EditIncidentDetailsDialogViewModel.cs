/*
 * Dialog for updating an incident's details. On navigation it builds the details form from the
 * incident, and on submit it sends the form's DTO through the incident's update-details
 * transaction before closing. IsNew is never set here, so the button reads as an update and the
 * close confirmation appears only when fields have changed.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.Cad.ViewModels.Editing
{
    public class EditIncidentDetailsDialogViewModel : BaseEditIncidentFormDialogViewModel<ICadIncidentDetailsForm, IncidentTypeUpdate>
    {
        public EditIncidentDetailsDialogViewModel(ILogger<EditIncidentDetailsDialogViewModel> logger,
                                                  IFormViewModelContext formViewModelContext,
                                                  ICadFormFactory editingService)
            : base(logger, formViewModelContext, editingService)
        {
            Title = Resources.Cad_UpdateIncidentDetails.ToTitleCase();
        }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);

            // Runs after base.OnNavigatedTo because the form is built from Incident, which that
            // call assigns.
            Initialise(FormFactory.CreateEditIncidentDetailForm(Incident), true, true);
        }

        protected override IEnumerable<IField> GetFormFields(ICadIncidentDetailsForm form) => form.Children;

        protected override void OnSubmit()
        {
            // The transaction runs before base.OnSubmit, which marks the dialog as submitted and
            // closes it.
            Incident.Transactions.UpdateDetailsTransaction.Execute(Form.ToDto());

            base.OnSubmit();
        }
    }
}
