/*
 * Form view model for editing a person involved in an incident. It binds the person CAD form to
 * the Subject DTO and adds nothing beyond the base class.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;

public class PersonEditFormViewModel : CadFormViewModel<ICadInvolvedPersonForm, Subject>
{
    public PersonEditFormViewModel(
        ILogger<PersonEditFormViewModel> logger,
        IFormViewModelContext formViewModelContext)
        : base(logger, formViewModelContext)
    {
    }
}
