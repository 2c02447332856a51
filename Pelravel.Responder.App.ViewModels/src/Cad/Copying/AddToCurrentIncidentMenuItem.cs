/*
 * Adds a menu item that copies a person or vehicle record into the incident the user is currently
 * on. It tracks the current incident only while the dispatch session is logged in, and it hides
 * itself when there is none. It is enabled only when the incident's matching add-person or
 * add-vehicle pending transaction exists and is not in progress, so it follows that transaction's
 * StatusChanged event and moves the subscription whenever the incident changes. Service events are
 * queued to the UI dispatcher before any state is touched. Running the command first opens the
 * incident's summary view and then the edit dialog for the entity, prefilled with the source's
 * data.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.ViewModels.Cad.Copying
{
    public class AddToCurrentIncidentMenuItem : MenuItemViewModel
    {
        private readonly ICadService _cadService;
        private readonly IEntitySource _entitySource;
        /// <summary>
        /// Read once at construction and decides both which transaction is watched and which edit
        /// dialog opens; any value other than Person or Vehicle makes CurrentPendingTransaction
        /// null, so the item stays disabled.
        /// </summary>
        private readonly MasterEntity? _masterEntity;
        /// <summary>
        /// Null whenever the session is not logged in or there is no current incident; IsVisible
        /// depends on this field alone.
        /// </summary>
        private ICadIncident? _currentIncident;

        public AddToCurrentIncidentMenuItem(
                ILogger<AddToCurrentIncidentMenuItem> logger,
                IUiContext uiContext,
                ICadService cadService,
                IEntitySource entitySource) : base(logger, uiContext, Resources.Cad_AddToCurrentIncident)
        {
            this._cadService = cadService;
            this._entitySource = entitySource;
            this._masterEntity = entitySource.GetMasterEntity();

            _cadService.CurrentIncidentChanged += OnCurrentIncidentChanged;
            _cadService.CurrentSession.CadStateChanged += OnCadStateChanged;

            // Runs once right away, after the fields are set, so visibility, enabled state and the
            // transaction subscription are correct before the first event arrives.
            UpdateIncident();

            // The can-execute check reads IsEnabled. The scope lambda reads the field, so it picks
            // up whichever incident is current when it is evaluated, not the one that was current
            // at construction.
            Command = CreateCommand(UserAction.CopyToExistingIncident, CopyAsync, () => IsEnabled).WithAdditionalScopes(s => s.Incident(_currentIncident));
        }

        public override bool IsVisible
        {
            get { return _currentIncident != null; }
        }

        private void OnCadStateChanged(object? sender, CadState e)
        {
            // UpdateIncident is queued on the dispatcher instead of being run inside the handler,
            // so the field, the subscriptions and the notifications all change there.
            _uiContext.DispatchService.InvokeAsync(UpdateIncident);
        }

        private void OnCurrentIncidentChanged(object? sender, EntityChangeArgs<ICadIncident> e)
        {
            _uiContext.DispatchService.InvokeAsync(UpdateIncident);
        }

        private void UpdateIncident()
        {
            // A booked-on session is required; in any other state the incident counts as null even
            // when the service still reports one.
            var incident = _cadService.CurrentSession.CadState == CadState.BookedOn ?
                _cadService.CurrentIncident : null;

            // Reference comparison; when the incident is unchanged, nothing is rewired or raised.
            if (incident != _currentIncident)
            {
                // Must run before the field is reassigned, because CurrentPendingTransaction is
                // computed from _currentIncident; detaching afterwards would target the new
                // incident's transaction and leave the old handler attached.
                if (CurrentPendingTransaction is IPendingTransaction previousTransaction)
                    previousTransaction.StatusChanged -= OnPendingTransactionStatusChanged;

                _currentIncident = incident;

                if (CurrentPendingTransaction is IPendingTransaction newTransaction)
                    newTransaction.StatusChanged += OnPendingTransactionStatusChanged;

                UpdateEnabled();

                FireVisibilityChanged();
            }
        }

        private void OnPendingTransactionStatusChanged(object? sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(UpdateEnabled);
        }

        private void UpdateEnabled()
        {
            // Comparing to false makes a missing transaction disable the item: with no incident,
            // null?.IsInProgress gives null, which is not false, so IsEnabled becomes false.
            IsEnabled = CurrentPendingTransaction?.IsInProgress == false;
        }

        private IPendingTransaction? CurrentPendingTransaction
        {
            get
            {
                // Computed on every read from the current incident and the entity type, so it
                // always matches the field.
                return _masterEntity switch
                {
                    MasterEntity.Person => _currentIncident?.Transactions.AddPersonTransaction,
                    MasterEntity.Vehicle => _currentIncident?.Transactions.AddVehicleTransaction,
                    _ => null
                };
            }
        }

        private void FireVisibilityChanged()
        {
            RaisePropertyChanged(nameof(IsVisible));
        }

        private async Task CopyAsync()
        {
            if (_currentIncident != null)
            {
                // Navigation is awaited, so the edit dialog is requested only after the incident
                // view navigation has completed.
                await _uiContext.NavigationService.NavigateIncidentExpandedViewAsync(_currentIncident, null, CadIncidentNavigationActions.ShowSummary);
                IEntityData? data = _entitySource.GetEntityData();

                // Only Person and Vehicle open a dialog; any other value stops after the
                // navigation.
                switch (_masterEntity)
                {
                    case MasterEntity.Person:
                        _uiContext.ShowEditPersonDialog(_currentIncident, null, data);
                        break;
                    case MasterEntity.Vehicle:
                        _uiContext.ShowEditVehicleDialog(_currentIncident, null, data);
                        break;
                }
            }
        }

        public override void Destroy()
        {
            base.Destroy();

            // Uses the transaction of the incident still held in the field, which is the one
            // UpdateIncident last subscribed to.
            if (CurrentPendingTransaction is IPendingTransaction pendingTransaction)
                pendingTransaction.StatusChanged -= OnPendingTransactionStatusChanged;

            _cadService.CurrentIncidentChanged -= OnCurrentIncidentChanged;
            _cadService.CurrentSession.CadStateChanged -= OnCadStateChanged;
        }
    }
}
