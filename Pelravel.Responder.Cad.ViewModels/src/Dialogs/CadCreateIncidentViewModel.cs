/*
 * A dialog for self-initiating a CAD incident. On navigation it builds a creation form from the
 * passed vehicle data. On submit it sends a create request, with optional post-create search data,
 * through the creation service without awaiting the task. Progress events from the service are
 * dispatched to the UI, and once the created incident has a summary or details, the dialog closes
 * and navigates to that incident's expanded view. Two flags coordinate closing: _hasSubmitted
 * skips the edit-confirmation prompt, and _isNavigating decides in Destroy whether the pending
 * creation is marked as needing a dispatch notification.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;

namespace Pelravel.Responder.Cad.ViewModels.Dialogs;

public class CadCreateIncidentViewModel : BaseSimpleFormViewModel<ICadIncidentCreateForm>, ICadWizardDialog {
    private readonly ICadIncidentCreationService _cadIncidentCreationService;
    /// <summary>
    /// This flag is set only just before closing to navigate to a created incident; Destroy reads
    /// it to tell that close apart from an abandoned dialog.
    /// </summary>
    private bool _isNavigating;
    /// <summary>
    /// Once this is true, Close stops asking for edit confirmation.
    /// </summary>
    private bool _hasSubmitted;

    public CadCreateIncidentViewModel(ILogger<CadCreateIncidentViewModel> logger, ICadIncidentCreationService cadIncidentCreationService,
        IFormViewModelContext formViewModelContext) : base(logger, formViewModelContext) {
        _cadIncidentCreationService = cadIncidentCreationService;
        Title = Properties.Resources.Cad_NewIncident;

        // The handler stays attached until Destroy removes it.
        _cadIncidentCreationService.IncidentCreationProgressChanged += CreationProgressChanged;
    }
    
    public override void OnNavigatedTo(IRegion region, NavigationParameters p) {
        base.OnNavigatedTo(region, p);
        
        var vehicleData = p.Get<IEntityData>("VehicleData");
        
        // The "VehicleData" parameter is handed straight to the service, which builds the form
        // from it.
        var form = _cadIncidentCreationService.CreateForm(vehicleData);
        Initialise(form, true, true);
    }

    protected override IEnumerable<Core.DataModel.Services.Form.IField> GetFormFields(ICadIncidentCreateForm form) {
        return form.Children;
    }

    /// <summary>
    /// Submission is blocked only while busy, which covers both the submitting and the waiting
    /// phases.
    /// </summary>
    public override bool CanSubmit() {
        return !IsBusy;
    }

    protected override void OnSubmit() {
        // The flag is set before Create starts, so a close triggered later by progress updates
        // bypasses the confirmation dialog.
        _hasSubmitted = true;
        // The Task is not awaited; Create catches every exception itself and reports it with a
        // toast.
        Create();
    }

    private async Task Create() {
        using var scope = Logger.BeginUserActionScope(UserAction.CreateIncident);
        Logger.LogStartUserAction("User starting self-initiate");
        
        try {
            SetIsBusy(Properties.Resources.Cad_IncidentCreateRequestSubmitting);

            var request = new CreateIncidentRequestWithSearch {
                CreateIncidentRequest = Form.ToDto(),
                RunVehicleSearchAfterCreate = Form.GetEntityDataForPostCreationSearch(),
            };
            await _cadIncidentCreationService.CreateIncidentAsync(request);
            
            // Creation can still be pending after the call returns, so the busy text switches to a
            // waiting message until UpdateCreationStatusAsync reassigns IsBusy.
            if(_cadIncidentCreationService.IsCreateInProgress)
                SetIsBusy(Properties.Resources.Cad_IncidentCreateRequestWaiting);
            else
                ResetIsBusy();
            
            Logger.LogEndUserActionSuccess("User successfully self-initiated");
        }
        catch (Exception e) {
            Logger.LogEndUserActionFailure(e, "User failed to self-initiate");
            Context.ToastNotificationService.ShowError(Properties.Resources.Cad_CreateIncident_UnexpectedError);
            ResetIsBusy();
        }
    }

    private void CreationProgressChanged(object sender, EventArgs e) {
        // Progress handling is posted to the UI dispatcher because it changes IsBusy, closes the
        // dialog and navigates.
        Context.UiDispatchService.InvokeAsync(UpdateCreationStatusAsync);
    }

    private async Task UpdateCreationStatusAsync() {
        var transactionValue = _cadIncidentCreationService.CreationTransactionValue;

        var createdIncident = transactionValue.CreatedIncident;
        if (createdIncident != null) {
            var incidentHasDetails = createdIncident.DetailsAvailable;
            var incidentHasSummary = createdIncident.SummaryAvailable;
            // Either a summary or details is enough to navigate; with neither, the dialog stays
            // open and only IsBusy is refreshed.
            if (incidentHasSummary || incidentHasDetails) {
                Logger.LogInformation("Navigating to created incident {key} and closing dialog", createdIncident.IncidentId);
                // The flag is set before Close, so if Destroy runs as part of closing, it treats
                // this as navigation and not as abandonment.
                _isNavigating = true;

                // The search data is read from the original request before closing; a missing
                // request yields null and no search.
                var vehicleSearchEntityData = transactionValue.CreateRequest?.RunVehicleSearchAfterCreate;

                Close();

                await Context.NavigationService.NavigateIncidentExpandedViewAsync(createdIncident, null, vehicleSearchEntityData);
            }
        }

        // IsBusy follows the service's in-progress flag, so a finished creation clears the busy
        // state even when no navigation happened.
        IsBusy = _cadIncidentCreationService.IsCreateInProgress;
    }

    public override void Close() {
        if (!_hasSubmitted) {
            // Before any submit, base.Close runs only through the confirmation dialog's callback.
            Context.UiContext.DisplayEditConfirmationDialog(base.Close);
        }
        else {
            base.Close();
        }
    }

    public override void Destroy() {
        base.Destroy();
        if (!_isNavigating) {
            // Dialog is being closed, i.e. edit abandoned. Require confirmation to dispatch in future.
            var dialogValue = _cadIncidentCreationService.CreationTransactionValue;
            // The flag is set only when a creation transaction exists.
            if(dialogValue != null)
                dialogValue.RequireDispatchNotification = true;
        }
        
        _cadIncidentCreationService.IncidentCreationProgressChanged -= CreationProgressChanged;
    }
}
