/*
 * A dialog for adding or updating an involved vehicle on an incident. Navigation chooses add mode
 * when no "Model" vehicle is passed, sets a matching title-cased title, and has the form factory
 * build the vehicle form. On submit the form becomes an InvolvedVehicle, which the incident's add
 * transaction or its key-specific update transaction executes. A message then asks for that
 * vehicle's detail to be opened. After the base submit, any entity data the form supplies is
 * opened in a CAD entity query dialog.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Messages;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.Util.Text;

namespace Pelravel.Responder.Cad.ViewModels.Editing;

public class VehicleEditFormViewModel : BaseEditIncidentFormDialogViewModel<ICadInvolvedVehicleForm, InvolvedVehicle> {
    public VehicleEditFormViewModel(ILogger<VehicleEditFormViewModel> logger, IFormViewModelContext formViewModelContext, ICadFormFactory editingService) : base(
        logger, formViewModelContext, editingService) {
    }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p) {
        base.OnNavigatedTo(region, p);

        var cadVehicleToEdit = p.Get<ICadIncidentInvolvedVehicle>("Model");
        // A null model means a new vehicle, and IsNew later chooses between the add and update
        // transactions.
        IsNew = cadVehicleToEdit == null;

        Title = IsNew
            ? TextUtil.ToTitleCase(Properties.Resources.Cad_AddVehicle)
            : TextUtil.ToTitleCase(Properties.Resources.Cad_UpdateVehicle);

        // This runs after base.OnNavigatedTo, so Incident is read only once the base setup has
        // finished; cadVehicleToEdit is null for an add.
        var vehicleForm = FormFactory.CreateVehicleForm(
            Incident,
            cadVehicleToEdit);

        Initialise(vehicleForm, true, true);
    }

    protected override IEnumerable<IField> GetFormFields(ICadInvolvedVehicleForm form) {
        return form.Children;
    }

    protected override void OnSubmit() {
        var vehicle = Form.ToDto();

        // An update executes the transaction registered under the vehicle's key, so that key must
        // match the vehicle being edited.
        if (IsNew)
            Incident.Transactions.AddVehicleTransaction.Execute(vehicle);
        else
            Incident.Transactions.UpdateVehicleTransactions.GetTransaction(vehicle.Key).Execute(vehicle);
        
        // Publishing with the vehicle's key directs the detail dialog to this vehicle, and it
        // happens before base.OnSubmit.
        Context.UiContext.Messenger.Publish(new OpenIncidentDetailDialogMessage {
            Incident = Incident,
            DetailType = DetailType.Vehicle,
            ItemId = vehicle.Key
        });

        base.OnSubmit();

        // Entity data is fetched after base.OnSubmit; when it is null, no query dialog is opened.
        var dataToSearch = Form.GetEntityDataForPostCreationSearch();
        if (dataToSearch != null)
            Context.UiContext.OpenCadEntityQueryDialog(dataToSearch);
    }
}
