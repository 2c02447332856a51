/*
 * Form view model for an incident's details form. Its DTO is IncidentTypeUpdate, which the edit
 * details dialog passes to the update details transaction when the user submits.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;

public class EditIncidentFormViewModel : CadFormViewModel<ICadIncidentDetailsForm, IncidentTypeUpdate>
{
    public EditIncidentFormViewModel(
        ILogger<EditIncidentFormViewModel> logger,
        IFormViewModelContext formViewModelContext)
        : base(logger, formViewModelContext)
    {
    }
}
