/*
 * Form view model for the new incident form. It pairs that form with CreateIncidentRequest, the
 * DTO that the create dialog wraps and sends to the creation service.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;

public class CreateIncidentFormViewModel : CadFormViewModel<ICadIncidentCreateForm, CreateIncidentRequest>
{
    public CreateIncidentFormViewModel(
        ILogger<CreateIncidentFormViewModel> logger,
        IFormViewModelContext formViewModelContext)
        : base(logger, formViewModelContext)
    {
    }
}
