/*
 * Runs the add-or-update dialog for a vehicle involved in an incident. When shown, it treats a
 * missing vehicle in the navigation parameters as a new entry, sets the title to match, creates
 * the form from the form factory and applies any entity data supplied with the navigation. On
 * submit the form becomes a DTO that feeds either the incident's add-vehicle transaction or the
 * update transaction picked by its key. Afterwards it publishes a message to select the vehicle's
 * detail tab, calls the base submit and may open an entity search from the form's entity data.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Messages;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.Util.Text;


namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms
{
    public class VehicleEditDialogViewModel : BaseEditInvolvementFormDialogViewModel<VehicleEditFormViewModel, ICadInvolvedVehicleForm>
    {
        private readonly ICadFormFactory _editingService;

        public VehicleEditDialogViewModel(ILogger<VehicleEditDialogViewModel> logger, IUiContext uiContext, ICadFormFactory editingService,
            IEntityBarcodeParsingService entityBarcodeParsingService, IFeatureService featureService)
            : base(logger, uiContext, entityBarcodeParsingService, featureService)
        {
            _editingService = editingService;
        }

        protected override UserAction SubmitAction { get; } = UserAction.Cad_EditVehicle_Submit;

        public override void OnShown(NavigationParameters p)
        {
            base.OnShown(p);

            ICadIncidentInvolvedVehicle involvedVehicle = p.Get<ICadIncidentInvolvedVehicle>(ParameterNames.Model);
            // IsNew follows only from a null model, and OnSubmit later relies on it to choose add
            // or update.
            IsNew = involvedVehicle == null;
            Title = IsNew ? Resources.Cad_AddVehicle.ToTitleCase() : Resources.Cad_UpdateVehicle.ToTitleCase();

            // A null vehicle is passed through as is, letting the factory return an empty form for
            // a new entry.
            InitialiseForm(_editingService.CreateVehicleForm(Incident, involvedVehicle));
            SetEntityData(p.Get<IEntityData>(ParameterNames.EntityData));
        }

        protected override VehicleEditFormViewModel CreateSimpleForm(ICadInvolvedVehicleForm form) => _uiContext.ParameterizedViewModelFactory.CreateViewModel<VehicleEditFormViewModel, ICadInvolvedVehicleForm>(form);

        protected override void OnSubmit()
        {
            var subject = Form.ToDto();

            if (IsNew)
            {
                Incident.Transactions.AddVehicleTransaction.Execute(subject);
            }
            else
            {
                // GetTransaction is keyed by subject.Key, so an update needs the DTO to hold the
                // key of a vehicle already on the incident.
                Incident.Transactions.UpdateVehicleTransactions.GetTransaction(subject.Key).Execute(subject);
            }

            // We select the detail first which is the involved vehicle itemId. We then update the header accordingly.
            _uiContext.Messenger.Publish(new SelectDetailTabMessage { Incident = Incident, Title = Resources.Cad_AssociatedVehiclesTitle, ItemId = subject.Key });
            base.OnSubmit();

            // We are naughty and call this after closing the dialog. Reason being - if it takes time, users can submit 
            // query or continue with CAD work once a CAD incident is available
            if (Form.IsRunSearchAfterChecked)
            {
                var entityData = Form.GetEntityData();
                // A ticked search box alone is not enough; without entity data nothing opens.
                if (entityData != null)
                {
                    // Null-conditional access on Incident means a null incident sends a null
                    // dispatch key.
                    _uiContext.OpenCadEntityQueryDialog(entityData, null, Incident?.IncidentDispatchKey);
                }
            }
        }
    }
}
