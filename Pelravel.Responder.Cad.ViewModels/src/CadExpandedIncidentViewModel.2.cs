/*
 * Drives the expanded view of one CAD incident shown in a navigation region. A navigation to a
 * different incident first tears down the previous incident's map layer, details subscription,
 * edit options, editing progress and map view model. It then builds a fresh graphics layer and
 * those view models, and re-initialises the shared location and comments children. Messenger
 * messages open detail dialogs while this view is current. An inactive incident or a cleared
 * assignment closes the view by going back in the region and closing details. Destroy releases the
 * children, the map context, the message subscriptions and the detail dialog region registered in
 * the constructor.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Statuses;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Editing;
using Pelravel.Responder.Cad.ViewModels.Messages;
using Pelravel.Responder.Cad.ViewModels.Monitor;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Properties;
using Pelravel.Responder.Cad.ViewModels.Units;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.Cad.ViewModels;

public class CadExpandedIncidentViewModel : CadIncidentViewModel, INavigationAware {

    /// <summary>
    /// Pause before the entity query dialog opens for vehicle data passed with navigation;
    /// OpenEntityQueryDialogAsync waits it out through ITimeProvider with the session's
    /// cancellation token.
    /// </summary>
    private static readonly TimeSpan s_openEntityQueryDialogDelay = TimeSpan.FromSeconds(2);

    private CadIncidentDetailsViewModel _details;
    private CadIncidentMapViewModel _mapViewModel;
    private EditIncidentOptionsViewModel _editOptions;
    private CadEditingProgressViewModel _editingProgressViewModel;
    private readonly ILogger<CadExpandedIncidentViewModel> _logger;
    private readonly IMapContext _mapContext;
    private readonly IDialogPopupService _dialogPopupService;
    private readonly IUserSessionService _sessionService;
    private readonly ITimeProvider _timeProvider;
    private IMapGraphicsLayer _layer;
    private IRegion _region;
    private ActionCommand _goBackCommand;
    private ActionCommand _showAdditionalDetailsCommand;
    private ActionCommand _closeCurrentDetailDialogCommand;

    public CadExpandedIncidentViewModel(
        ILogger<CadExpandedIncidentViewModel> logger,
        IUiContext uiContext,
        IMapContext mapContext,
        ICadService cadService,
        ICurrentUnitUpdateService currentUnitUpdateService,
        CadIncidentCommentsViewModel comments,
        CadIncidentAssignedUnitsViewModel cadIncidentAssignedUnits,
        CadLocationViewModel location,
        IUserSessionService sessionService,
        ITimeProvider timeProvider,
        ICadIdentityService cadIdentityService)
        : base(uiContext, cadService, currentUnitUpdateService, cadIncidentAssignedUnits, cadIdentityService) {
        _logger = logger;
        _mapContext = mapContext;
        _dialogPopupService = uiContext.DialogPopupService;
        IncidentLocation = location;
        _sessionService = sessionService;
        _timeProvider = timeProvider;
        Comments = comments;

        // Detail dialogs open in this named region; Destroy removes it by the same name, so the
        // two strings must stay identical.
        DetailRegion = _dialogPopupService.RegionCollection.AddRegionByName("CadIncidentDetailRegion");

        // These subscriptions stay live until Destroy removes them, but both handlers act only
        // while CanOpenDetails holds.
        Context.Messenger.Subscribe<OpenTabDetailMessage>(OnTabDetailOpened);
        Context.Messenger.Subscribe<OpenIncidentDetailDialogMessage>(OnIncidentDetailDialog);
    }

    public IDialogRegion DetailRegion {
        get;
    }

    public CadLocationViewModel IncidentLocation { get; }

    public CadIncidentCommentsViewModel Comments { get; }

    public CadEditingProgressViewModel EditingProgressViewModel {
        get => _editingProgressViewModel;
        set => SetProperty(ref _editingProgressViewModel, value);
    }

    public CadIncidentDetailsViewModel Details {
        get => _details;
        private set => SetProperty(ref _details, value);
    }

    public CadIncidentMapViewModel MapViewModel {
        get => _mapViewModel;
        private set => SetProperty(ref _mapViewModel, value);
    }

    /// <summary>
    /// CanGoBack reads _region, which is only set in OnNavigatedTo, so OnNavigatedTo raises
    /// CanExecuteChanged right after storing it.
    /// </summary>
    public ActionCommand GoBackCommand => _goBackCommand ??= new ActionCommand(GoBack, CanGoBack);

    public ActionCommand ShowAdditionalDetailsCommand => _showAdditionalDetailsCommand ??= new ActionCommand(ShowAdditionalDetails);

    public ActionCommand CloseCurrentDetailDialogCommand => _closeCurrentDetailDialogCommand ??= new ActionCommand(CloseCurrentDetailDialog);

    public EditIncidentOptionsViewModel EditOptions {
        get => _editOptions;
        private set => SetProperty(ref _editOptions, value);
    }

    /// <summary>
    /// Always returns true; OnNavigatedTo decides for itself whether anything must be rebuilt by
    /// comparing incidents.
    /// </summary>
    public bool IsNavigationTarget(IRegion region, NavigationParameters p) {
        return true;
    }

    public void OnNavigatingFrom(IRegion region) { }

    /// <summary>
    /// A null "Incident" parameter logs a warning and leaves the view. The same incident as before
    /// skips the rebuild. In every case OnLoadedInView runs at the end.
    /// </summary>
    public void OnNavigatedTo(IRegion region, NavigationParameters p) {
        _region = region;
        GoBackCommand.RaiseCanExecuteChanged();

        var cadIncident = p.Get<ICadIncident>("Incident");

        if (cadIncident != null) {
            // Rebuild only when the incoming incident differs by Equals; re-navigating to the same
            // incident keeps the existing layer, details and child view models.
            if (!Equals(cadIncident, Incident)) {
                DestroyIncident();

                // The old layer is removed before a new one is added, so this instance keeps one
                // "IncidentDetails" layer at a time.
                if (_layer != null) {
                    _mapContext.Controller.GraphicsLayerController.RemoveLayer(_layer);
                }

                // Unsubscribe from the old details before the property is overwritten, because
                // afterwards the old reference is gone.
                Details?.UnSubscribe(this);

                MapViewModel?.Destroy();
                EditOptions?.Destroy();
                EditingProgressViewModel?.Destroy();

                _layer = _mapContext.Controller.GraphicsLayerController.AddLayer("IncidentDetails");

                // Details supplied by the navigator are reused as given; only when none is passed
                // is a new one built for the incident.
                Details = p.Get<CadIncidentDetailsViewModel>("Details") ??
                          Context.ParameterizedViewModelFactory.CreateViewModel<CadIncidentDetailsViewModel, ICadIncident>(cadIncident);

                EditOptions =
                    Context.ParameterizedViewModelFactory.CreateViewModel<EditIncidentOptionsViewModel, ICadIncident>(cadIncident);

                EditingProgressViewModel =
                    Context.ParameterizedViewModelFactory.CreateViewModel<CadEditingProgressViewModel, ICadIncident>(cadIncident);

                // This call must follow the layer creation because it takes a new graphic from
                // _layer; the map view model is created afterwards and receives this instance.
                Initialize(_mapContext, _layer.AddGraphic(), cadIncident);

                InitialiseIncidentChildren(
                    cadIncident,
                    IncidentLocation,
                    Comments);

                MapViewModel = Context.ParameterizedViewModelFactory.CreateViewModel<CadIncidentMapViewModel, IMapContext, CadExpandedIncidentViewModel>(
                    _mapContext,
                    this);

                // Subscribe only once the new Details is assigned; the matching UnSubscribe runs
                // above on the next incident change and in Destroy.
                Details.Subscribe(this);

                // Vehicle data, when present, schedules the entity query dialog in the background;
                // navigation does not wait for it.
                var vehicleData = p.Get<IEntityData>("VehicleData");
                if (vehicleData is not null) {
                    _sessionService.FireAndForgetInSession(token => OpenEntityQueryDialogAsync(vehicleData, token), true);
                }
            }
        } else {
            _logger.LogWarning("Navigated to null incident - going back");
            CloseExpandedAndFlyout();
        }

        OnLoadedInView();
    }

    protected override void SelfAssign() {
        AssignToCurrentUnit();
    }

    /// <summary>
    /// The token goes to both the delay and the UI dispatch, and the dialog is opened on the
    /// dispatcher only after the delay completes.
    /// </summary>
    private async Task OpenEntityQueryDialogAsync(IEntityData vehicleData, CancellationToken cancellationToken) {
        await _timeProvider.Delay(s_openEntityQueryDialogDelay, cancellationToken);
        await Context.DispatchService.InvokeAsync(() => {
            Context.OpenCadEntityQueryDialog(vehicleData);
        }, cancellationToken);
    }

    /// <summary>
    /// Passes the current incident under the same "Incident" key that OnNavigatedTo reads; the
    /// returned task is not awaited.
    /// </summary>
    private void ShowAdditionalDetails() {
        var parameters = new NavigationParameters() {
            ["Incident"] = Incident,
        };

        Context.DialogPopupService.ShowIncidentAdditionalDetailsDialogAsync(parameters);
    }

    /// <summary>
    /// Does nothing when no dialog is open in the detail region.
    /// </summary>
    private void CloseCurrentDetailDialog() {
        if (DetailRegion.CurrentDialog != null) {
            DetailRegion.Close(DetailRegion.CurrentDialog);
        }
    }

    /// <summary>
    /// After the base handling, closes this view if the current unit's finished assign transaction
    /// cleared this incident.
    /// </summary>
    protected override void OnCurrentUnitPendingTransactionChanged() {
        base.OnCurrentUnitPendingTransactionChanged();

        CheckIfAssignedIncidentWasCleared();
    }

    protected override void OnIncidentContentsChanged() {
        base.OnIncidentContentsChanged();

        CheckIfIncidentStillActive();
    }

    /// <summary>
    /// For example, an update that sets IsActive to false closes the view; a null incident is
    /// ignored.
    /// </summary>
    private void CheckIfIncidentStillActive() {
        if (Incident is not null && !Incident.IsActive) {
            _logger.LogInformation("Incident {key} no longer active - navigating back", Incident?.IncidentId);
            CloseExpandedAndFlyout();
        }
    }

    /// <summary>
    /// Closes only when no update is in progress, the last transaction was AssignIncident, its
    /// target status is a categorized clear code, and its assigned incident equals the shown one. A
    /// null at any step stops the check.
    /// </summary>
    private void CheckIfAssignedIncidentWasCleared() {
        if (CurrentUnitUpdateService.IsUpdateInProgress == false &&
            CurrentUnitUpdateService.CurrentTransactionType == CadUnitPendingTransactionType.AssignIncident) {

            var unitStatusTransactionValue = CurrentUnitUpdateService.CadUnitStatusTransactionValue;

            if (unitStatusTransactionValue != null) {
                if (unitStatusTransactionValue.ToStatus is ICategorizedUnitStatus { IsClearCode: true }) {
                    var assignedIncident = unitStatusTransactionValue.AssignedIncident;

                    if (assignedIncident is not null && Equals(assignedIncident, Incident)) {
                        _logger.LogInformation("Cleared assigned incident {key} - navigating back", Incident?.IncidentId);
                        CloseExpandedAndFlyout();
                    }
                }
            }
        }
    }

    /// <summary>
    /// False until OnNavigatedTo has stored a region, and false when that region reports it cannot
    /// go back.
    /// </summary>
    private bool CanGoBack() {
        return _region is { CanGoBack: true };
    }

    /// <summary>
    /// GoBack uses _region directly, so this must only run after OnNavigatedTo has stored a region.
    /// </summary>
    private void CloseExpandedAndFlyout() {
        GoBack();
        CloseDetails();
    }

    private void GoBack() {
        _region.GoBack();
    }

    /// <summary>
    /// Initialises each child with the incident in argument order; used here for the location and
    /// comments children.
    /// </summary>
    private void InitialiseIncidentChildren(ICadIncident cadIncident, params CadIncidentBaseChild[] children) {
        children.ForEach(x => { x.Initialize(cadIncident); });
    }

    private void DestroyIncidentChildren(params CadIncidentBaseChild[] children) {
        children.ForEach(x => x.Destroy());
    }

    /// <summary>
    /// A unit detail selects that unit by Id in the assigned-units list and shows that list. Any
    /// other detail shows the first summary entry, which FirstOrDefault makes null when Summary is
    /// empty.
    /// </summary>
    private void OnTabDetailOpened(OpenTabDetailMessage message) {
        if (CanOpenDetails()) {
            if (message.Detail is CadUnitViewModel cadUnit) {
                Details.AssignedUnits.SelectItem(cadUnit.Id);
                Details.ShowDialog(Details.AssignedUnits);

                return;
            }

            Details.ShowDialog(Details.Summary.FirstOrDefault());
        }
    }

    private void OnIncidentDetailDialog(OpenIncidentDetailDialogMessage message) {
        if (CanOpenDetails()) {
            Details.ShowDialog(message.DetailType, message.ItemId);
        }
    }

    /// <summary>
    /// Requires Details to exist and this instance to be the current target of "CadMainRegion", so
    /// messages arriving while another view is shown are ignored.
    /// </summary>
    private bool CanOpenDetails() {
        return Details is not null && Context.NavigationService.IsCurrentNavigationTarget("CadMainRegion", this);
    }

    /// <summary>
    /// Besides the child view models, this also destroys the injected map context and removes the
    /// detail region under the name used in the constructor.
    /// </summary>
    public override void Destroy() {
        base.Destroy();

        MapViewModel?.Destroy();
        Details?.UnSubscribe(this);
        EditOptions?.Destroy();
        EditingProgressViewModel?.Destroy();
        DestroyIncidentChildren(
            IncidentLocation,
            Comments);

        _mapContext?.Destroy();

        Context.Messenger.Unsubscribe<OpenTabDetailMessage>(OnTabDetailOpened);
        Context.Messenger.Unsubscribe<OpenIncidentDetailDialogMessage>(OnIncidentDetailDialog);
        _dialogPopupService.RegionCollection.RemoveRegionByName("CadIncidentDetailRegion");
    }
}
