/*
 * Form view model for editing a vehicle involved in an incident. It binds the vehicle CAD form to
 * the InvolvedVehicle DTO and adds nothing beyond the base class.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;

public class VehicleEditFormViewModel : CadFormViewModel<ICadInvolvedVehicleForm, InvolvedVehicle>
{
    public VehicleEditFormViewModel(
        ILogger<VehicleEditFormViewModel> logger,
        IFormViewModelContext formViewModelContext)
        : base(logger, formViewModelContext)
    {
    }
}
