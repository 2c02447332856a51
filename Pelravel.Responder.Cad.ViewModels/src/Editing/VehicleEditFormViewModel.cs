/*
 * Drives the dialog for adding or updating a vehicle involved in an incident. When navigated to,
 * it treats a missing "Model" parameter as an add, picks the title and builds the vehicle form. On
 * submit it converts the form to an InvolvedVehicle, runs the add or per-vehicle update
 * transaction, and directs the details view to that vehicle. Once the base submit completes, it
 * may open an entity search for the new data.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Messages;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.Util.Text;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Cad.ViewModels.Editing;

public class VehicleEditFormViewModel : BaseEditIncidentFormDialogViewModel<ICadInvolvedVehicleForm, InvolvedVehicle>
{
    public VehicleEditFormViewModel(
        ILogger<VehicleEditFormViewModel> logger,
        IFormViewModelContext formViewModelContext,
        ICadFormFactory editingService)
        : base(logger, formViewModelContext, editingService)
    {
    }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        // Base navigation is handled before Incident and FormFactory are used below.
        base.OnNavigatedTo(region, p);

        ICadIncidentInvolvedVehicle updatingVehicle = p.Get<ICadIncidentInvolvedVehicle>("Model");
        // No vehicle passed in means this dialog creates a new one.
        IsNew = updatingVehicle == null;

        Title = IsNew
            ? Resources.Cad_AddVehicle.ToTitleCase()
            : Resources.Cad_UpdateVehicle.ToTitleCase();

        Initialise(FormFactory.CreateVehicleForm(Incident, updatingVehicle), true, true);
    }

    protected override IEnumerable<IField> GetFormFields(ICadInvolvedVehicleForm form)
    {
        return form.Children;
    }

    protected override void OnSubmit()
    {
        // Serialises CAD Vehicle form to a GatewayClient Vehicle object
        InvolvedVehicle vehicle = Form.ToDto();

        if (IsNew)
        {
            Incident.Transactions.AddVehicleTransaction.Execute(
                vehicle);
        }
        else
        {
            // The update transaction is chosen by the vehicle's key, which must belong to a
            // vehicle already on the incident.
            Incident.Transactions.UpdateVehicleTransactions.GetTransaction(vehicle.Key).Execute(vehicle);
        }

        // Sent after the transaction so the associated vehicles tab can be selected with this
        // vehicle highlighted.
        Context.UiContext.Messenger.Publish(new SelectDetailTabMessage
        {
            Incident = Incident, Title = Resources.Cad_AssociatedVehiclesTitle, ItemId = vehicle.Key
        });

        base.OnSubmit();

        IEntityData entityData = Form.GetEntityDataForPostCreationSearch();
        // Runs after base.OnSubmit; when there is no entity data, no search dialog is shown.
        if (entityData is not null)
        {
            Context.UiContext.OpenCadEntityQueryDialog(entityData);
        }
    }
}
