/*
 * Dialog that creates a new incident and moves to its summary once the incident exists. OnShown
 * asks the creation service for a form seeded with the vehicle data passed in and wraps it in a
 * CreateIncidentFormViewModel. Submitting sends the request without waiting on the UI, and the
 * busy indicator shows either submitting or waiting. The service's progress events are handled on
 * the UI thread. When the created incident has a summary or details, the dialog closes and
 * navigates to it. If the dialog closes any other way, the pending creation is marked to raise a
 * dispatch notification instead.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;

public class CreateIncidentDialogViewModel : BaseEditIncidentFormDialogViewModel<CreateIncidentFormViewModel, ICadIncidentCreateForm>
{
    private readonly ICadIncidentCreationService _incidentCreationService;

    /// <summary>
    /// Records that closing happened because of navigation to the created incident. OnClosed then
    /// leaves the creation transaction's notification flag alone.
    /// </summary>
    private bool _isNavigating;

    public CreateIncidentDialogViewModel(
        ILogger<CreateIncidentDialogViewModel> logger,
        IUiContext uiContext,
        ICadIncidentCreationService incidentCreationService)
        : base(logger, uiContext)
    {
        _incidentCreationService = incidentCreationService;

        Title = Properties.Resources.Cad_NewIncident;
        IsNew = true;

        // Subscribed for the whole life of the dialog and removed only in OnClosed.
        _incidentCreationService.IncidentCreationProgressChanged += CreationProgressChanged;
    }

    protected override UserAction SubmitAction => UserAction.SelfInitiate;

    public override string SubmitButtonLabel => Properties.Resources.Cad_Create;

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);
        // The vehicle data is read from the navigation parameters under the "VehicleData" key and
        // handed to the service, which builds the form around it.
        var vehicleData = p.Get<IEntityData>("VehicleData");
        var form = _incidentCreationService.CreateForm(vehicleData);

        _logger.LogDebug("Created cad create incident form");
        InitialiseForm(form);
    }

    protected override CreateIncidentFormViewModel CreateSimpleForm(ICadIncidentCreateForm form)
    {
        return _uiContext.ParameterizedViewModelFactory.CreateViewModel<CreateIncidentFormViewModel, ICadIncidentCreateForm>(form);
    }

    protected override void OnSubmit()
    {
        HasSubmitted = true;

        // Create is started and its task discarded, so OnSubmit returns at once. Create catches
        // its own exceptions, so errors surface as a log entry and a toast.
        _ = Create();
    }

    private async Task Create()
    {
        using var scope = _logger.BeginUserActionScope(UserAction.CreateIncident);
        _logger.LogStartUserAction("User starting self-initiate");
        try
        {
            // The busy message is set before the request goes out. It is then changed to waiting
            // or cleared, depending on whether the service still reports creation in progress once
            // the call returns.
            BusyIndicator.SetIsBusy(busyContentUpper: Properties.Resources.Cad_IncidentCreateRequestSubmitting);
            var request = new CreateIncidentRequestWithSearch
            {
                CreateIncidentRequest = Form.ToDto(),
                RunVehicleSearchAfterCreate = Form.GetEntityDataForPostCreationSearch(),
            };
            await _incidentCreationService.CreateIncidentAsync(request);

            if (_incidentCreationService.IsCreateInProgress)
            {
                BusyIndicator.SetIsBusy(busyContentUpper: Properties.Resources.Cad_IncidentCreateRequestWaiting);
            }
            else
            {
                BusyIndicator.ResetIsBusy();
            }

            _logger.LogEndUserActionSuccess("User successfully self-initiated");
        }
        catch (Exception e)
        {
            _logger.LogEndUserActionFailure(e, "User failed to self-initiate");
            _uiContext.ToastNotificationService.ShowError(Properties.Resources.Cad_CreateIncident_UnexpectedError);

            BusyIndicator.ResetIsBusy();
        }
    }

    private void CreationProgressChanged(object sender, EventArgs e)
    {
        // Progress can be reported off the UI thread, so the status update is posted to the
        // dispatcher and its task is not awaited.
        _ = _uiContext.DispatchService.InvokeAsync(UpdateCreationStatusAsync);
    }

    private async Task UpdateCreationStatusAsync()
    {
        var creationTransactionValue = _incidentCreationService.CreationTransactionValue;
        var createdCadIncident = creationTransactionValue?.CreatedIncident;

        if (createdCadIncident is not null)
        {
            // Navigation waits until the created incident has a summary or details to show. Until
            // then the method only refreshes the busy indicator.
            if (createdCadIncident.SummaryAvailable || createdCadIncident.DetailsAvailable)
            {
                _logger.LogInformation("Navigating to created incident {Key} and closing dialog", createdCadIncident.IncidentId);
                // Set before Close, so that OnClosed treats this closing as navigation and does
                // not ask for a dispatch notification.
                _isNavigating = true;
                var entityDataForVehicleSearch = creationTransactionValue.CreateRequest?.RunVehicleSearchAfterCreate;

                Close();
                await _uiContext.NavigationService.NavigateIncidentExpandedViewAsync(createdCadIncident, entityDataForVehicleSearch, CadIncidentNavigationActions.ShowSummary);
            }
        }

        // This runs on every progress event, whether or not navigation happened, so the indicator
        // follows the service's in-progress state.
        BusyIndicator.IsBusy = _incidentCreationService.IsCreateInProgress;
    }

    public override void OnClosed()
    {
        base.OnClosed();

        // A dialog closed without navigation, for example while still waiting, leaves any creation
        // running. That creation is flagged so it reports through a dispatch notification instead
        // of through this dialog.
        if (!_isNavigating)
        {
            var creationTransactionValue = _incidentCreationService.CreationTransactionValue;
            if (creationTransactionValue is not null)
            {
                creationTransactionValue.RequireDispatchNotification = true;
            }
        }

        _incidentCreationService.IncidentCreationProgressChanged -= CreationProgressChanged;
    }
}
