/*
 * Shows which edits of one CAD incident are still pending, so the screen can flag details,
 * address, person and vehicle changes that have not finished. Initialize binds to the incident's
 * transaction set and subscribes to eight StatusChanged events, and Destroy removes the same eight
 * handlers. Details and address keep their own flags, which are copied from each transaction's
 * IsInProgress. Person and vehicle state is worked out on every read from the transaction set, so
 * their handlers only raise PropertyChanged. Every change is posted to the UI dispatcher, so
 * transactions may report status from any thread.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.App.ViewModels.Cad.Incidents.Forms;

public class CadEditingProgressViewModel : BaseViewModel, IParameterizedViewModel<ICadIncident>, IDestructible
{
    private readonly IUiDispatchService _dispatchService;

    /// <summary>
    /// Set only by Initialize. The computed properties and Destroy both dereference it, so they
    /// must not run before Initialize.
    /// </summary>
    private ICadIncident _model;

    /// <summary>
    /// Copies of the details and address transactions' IsInProgress, written only on the UI thread
    /// by the status handlers. Initialize runs each handler once so they reflect the transactions'
    /// state at that time.
    /// </summary>
    private bool _isDetailsUpdateInProgress;
    private bool _isLocationUpdateInProgress;

    public CadEditingProgressViewModel(IUiContext context)
    {
        _dispatchService = context.DispatchService;
    }

    public bool IsDetailsUpdateInProgress
    {
        get => _isDetailsUpdateInProgress;
        set => SetProperty(ref _isDetailsUpdateInProgress, value);
    }

    public bool IsLocationUpdateInProgress
    {
        get => _isLocationUpdateInProgress;
        set => SetProperty(ref _isLocationUpdateInProgress, value);
    }

    /// <summary>
    /// These have no backing field and ask the transaction set each time. The add, delete and
    /// update handlers for a kind all raise the same property name, so a binding re-reads the
    /// combined answer whichever transaction changed.
    /// </summary>
    public bool IsAnyPersonUpdateInProgress => _model.Transactions.IsAnyPersonUpdating();
    public bool IsAnyVehicleUpdateInProgress => _model.Transactions.IsAnyVehicleUpdating();

    /// <summary>
    /// Subscribes to each transaction's StatusChanged. Destroy must later remove exactly this set
    /// of handlers, or the incident's transactions keep this view model alive.
    /// </summary>
    public void Initialize(ICadIncident model)
    {
        _model = model;
        _model.Transactions.UpdateDetailsTransaction.StatusChanged += DetailsUpdateTransactionOnStatusChanged;
        _model.Transactions.UpdateAddressTransaction.StatusChanged += AddressIUpdateTransactionOnStatusChanged;
        _model.Transactions.AddPersonTransaction.StatusChanged += AddPersonTransactionOnStatusChanged;
        _model.Transactions.DeletePersonTransaction.StatusChanged += DeletePersonTransactionOnStatusChanged;
        _model.Transactions.UpdatePersonTransactions.StatusChanged += UpdatePersonTransactionOnStatusChanged;
        _model.Transactions.AddVehicleTransaction.StatusChanged += AddVehicleTransactionOnStatusChanged;
        _model.Transactions.DeleteVehicleTransaction.StatusChanged += DeleteVehicleTransactionOnStatusChanged;
        _model.Transactions.UpdateVehicleTransactions.StatusChanged += UpdateVehicleTransactionOnStatusChanged;
        DetailsUpdateTransactionOnStatusChanged(_model.Transactions.UpdateDetailsTransaction, EventArgs.Empty);
        AddressIUpdateTransactionOnStatusChanged(_model.Transactions.UpdateAddressTransaction, EventArgs.Empty);
    }

    private void AddressIUpdateTransactionOnStatusChanged(object sender, EventArgs e)
    {
        // IsInProgress is read when the dispatched action runs, not when the event fires, so the
        // flag shows the latest status. The returned task is discarded.
        _ = _dispatchService.InvokeAsync(() => IsLocationUpdateInProgress = _model.Transactions.UpdateAddressTransaction.IsInProgress);
    }

    private void DetailsUpdateTransactionOnStatusChanged(object sender, EventArgs e)
    {
        _ = _dispatchService.InvokeAsync(() => IsDetailsUpdateInProgress = _model.Transactions.UpdateDetailsTransaction.IsInProgress);
    }

    private void UpdatePersonTransactionOnStatusChanged(object sender, EventArgs e)
    {
        DispatchPropertyChanged(nameof(IsAnyPersonUpdateInProgress));
    }

    private void DeletePersonTransactionOnStatusChanged(object sender, EventArgs e)
    {
        DispatchPropertyChanged(nameof(IsAnyPersonUpdateInProgress));
    }

    private void AddPersonTransactionOnStatusChanged(object sender, EventArgs e)
    {
        DispatchPropertyChanged(nameof(IsAnyPersonUpdateInProgress));
    }

    private void AddVehicleTransactionOnStatusChanged(object sender, EventArgs e)
    {
        DispatchPropertyChanged(nameof(IsAnyVehicleUpdateInProgress));
    }

    private void UpdateVehicleTransactionOnStatusChanged(object sender, EventArgs e)
    {
        DispatchPropertyChanged(nameof(IsAnyVehicleUpdateInProgress));
    }

    private void DeleteVehicleTransactionOnStatusChanged(object sender, EventArgs e)
    {
        DispatchPropertyChanged(nameof(IsAnyVehicleUpdateInProgress));
    }

    /// <summary>
    /// Marshals the PropertyChanged notification to the UI thread without waiting for it.
    /// </summary>
    private void DispatchPropertyChanged(string propertyName)
    {
        _ = _dispatchService.InvokeAsync(() => RaisePropertyChanged(propertyName));
    }

    /// <summary>
    /// Mirrors Initialize one for one, using the same _model instance that was subscribed.
    /// </summary>
    public void Destroy()
    {
        _model.Transactions.UpdateDetailsTransaction.StatusChanged -= DetailsUpdateTransactionOnStatusChanged;
        _model.Transactions.UpdateAddressTransaction.StatusChanged -= AddressIUpdateTransactionOnStatusChanged;
        _model.Transactions.AddPersonTransaction.StatusChanged -= AddPersonTransactionOnStatusChanged;
        _model.Transactions.DeletePersonTransaction.StatusChanged -= DeletePersonTransactionOnStatusChanged;
        _model.Transactions.UpdatePersonTransactions.StatusChanged -= UpdatePersonTransactionOnStatusChanged;
        _model.Transactions.AddVehicleTransaction.StatusChanged -= AddVehicleTransactionOnStatusChanged;
        _model.Transactions.DeleteVehicleTransaction.StatusChanged -= DeleteVehicleTransactionOnStatusChanged;
        _model.Transactions.UpdateVehicleTransactions.StatusChanged -= UpdateVehicleTransactionOnStatusChanged;
    }
}
