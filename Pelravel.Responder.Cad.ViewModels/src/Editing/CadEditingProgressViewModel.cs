/*
 * Exposes progress flags for an incident's editing transactions to the UI. Initialize subscribes
 * to the StatusChanged events of eight transactions on the incident model. Details and address
 * status are copied into stored booleans. Person and vehicle progress are read live from the
 * transactions, so their handlers only raise change notifications. Each handler queues its work on
 * the UI dispatch service rather than touching properties inside the event call. Initialize must
 * run before the computed properties are read or Destroy is called, since they all dereference the
 * model it stores.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Transaction;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Cad.ViewModels.Editing
{
    public class CadEditingProgressViewModel :
        ViewModelBase,
        IParameterizedViewModel<ICadIncident>,
        IDestructible
    {
        private readonly IUiDispatchService _dispatchService;
        private ICadIncident _model;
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
        /// This is computed on each read and has no backing field, so changes reach the UI only
        /// through the notifications raised by the person transaction handlers.
        /// </summary>
        public bool IsAnyPersonUpdateInProgress => _model.Transactions.IsAnyPersonUpdating();

        public bool IsAnyVehicleUpdateInProgress => _model.Transactions.IsAnyVehicleUpdating();

        public void Initialize(ICadIncident model)
        {
            _model = model;

            _model.Transactions.UpdateDetailsTransaction.StatusChanged += DetailsUpdateTransactionOnStatusChanged;
            _model.Transactions.UpdateAddressTransaction.StatusChanged += AddressIUpdateTransactionOnStatusChanged;

            // All three person transactions feed the single IsAnyPersonUpdateInProgress flag, and
            // the three vehicle transactions below feed IsAnyVehicleUpdateInProgress.
            _model.Transactions.AddPersonTransaction.StatusChanged += AddPersonTransactionOnStatusChanged;
            _model.Transactions.DeletePersonTransaction.StatusChanged += DeletePersonTransactionOnStatusChanged;
            _model.Transactions.UpdatePersonTransactions.StatusChanged += UpdatePersonTransactionOnStatusChanged;

            _model.Transactions.AddVehicleTransaction.StatusChanged += AddVehicleTransactionOnStatusChanged;
            _model.Transactions.DeleteVehicleTransaction.StatusChanged += DeleteVehicleTransactionOnStatusChanged;
            _model.Transactions.UpdateVehicleTransactions.StatusChanged += UpdateVehicleTransactionOnStatusChanged;

            // The two stored flags start false, so both handlers are called once directly to seed
            // them from the transactions' current state. The computed person and vehicle flags
            // need no seeding.
            DetailsUpdateTransactionOnStatusChanged(_model.Transactions.UpdateDetailsTransaction, System.EventArgs.Empty);
            AddressIUpdateTransactionOnStatusChanged(_model.Transactions.UpdateAddressTransaction, System.EventArgs.Empty);
        }

        private void AddressIUpdateTransactionOnStatusChanged(object sender, System.EventArgs e)
        {
            // IsInProgress is read when the queued action runs, not when the event fired, so the
            // flag takes the latest status even if several events queue up.
            _dispatchService.InvokeAsync(() => IsLocationUpdateInProgress = _model.Transactions.UpdateAddressTransaction.IsInProgress);
        }

        private void DetailsUpdateTransactionOnStatusChanged(object sender, System.EventArgs e)
        {
            _dispatchService.InvokeAsync(() => IsDetailsUpdateInProgress = _model.Transactions.UpdateDetailsTransaction.IsInProgress);
        }

        private void UpdatePersonTransactionOnStatusChanged(object sender, System.EventArgs e)
        {
            DispatchPropertyChanged(nameof(IsAnyPersonUpdateInProgress));
        }

        private void DeletePersonTransactionOnStatusChanged(object sender, System.EventArgs e)
        {
            DispatchPropertyChanged(nameof(IsAnyPersonUpdateInProgress));
        }

        private void AddPersonTransactionOnStatusChanged(object sender, System.EventArgs e)
        {
            DispatchPropertyChanged(nameof(IsAnyPersonUpdateInProgress));
        }

        private void AddVehicleTransactionOnStatusChanged(object sender, System.EventArgs e)
        {
            DispatchPropertyChanged(nameof(IsAnyVehicleUpdateInProgress));
        }

        private void UpdateVehicleTransactionOnStatusChanged(object sender, System.EventArgs e)
        {
            DispatchPropertyChanged(nameof(IsAnyVehicleUpdateInProgress));
        }

        private void DeleteVehicleTransactionOnStatusChanged(object sender, System.EventArgs e)
        {
            DispatchPropertyChanged(nameof(IsAnyVehicleUpdateInProgress));
        }

        /// <summary>
        /// Only the change notification is queued on the dispatcher. The computed property re-reads
        /// the transactions when bound code asks for its value.
        /// </summary>
        private void DispatchPropertyChanged(string propertyName)
        {
            _dispatchService.InvokeAsync(() => RaisePropertyChanged(propertyName));
        }

        public void Destroy()
        {
            // This removes the same eight handlers Initialize added, and the stored flags keep
            // their last values.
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
}
