/*
 * Sends requests for the current unit to the CAD client: a status change, an assignment to an
 * incident, or a self-initiated incident, each run through the session service. Only one
 * transaction is tracked at a time. The Initialize methods set CurrentTransactionType and keep
 * only the matching value field, and _pendingTransaction is told when the request starts, when it
 * has been sent and when it fails. For status changes and assignments, the next content change of
 * the current unit completes the transaction. A self-initiated incident completes once the new
 * current incident has a summary or details. Status changes of _pendingTransaction are relayed as
 * CurrentUnitPendingTransactionChanged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Cad.Services.Internal.Models.Unit;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.Cad.Services.Internal.Services
{
    public partial class CurrentUnitUpdateService : ICurrentUnitUpdateService, ISessionAware
    {
        public event EventHandler CurrentUnitPendingTransactionChanged;

        private readonly ICadServiceInternal _cadService;
        private readonly ICadContextInternal _context;

        /// <summary>
        /// At most one of these three is non-null, matching CurrentTransactionType; all three are
        /// cleared in SessionEnding.
        /// </summary>
        private CadUnitAssignToIncidentTransactionValue _cadUnitAssignToIncidentTransactionValue;
        private CadUnitSelfInitiateTransactionValue _cadUnitSelfInitiateTransactionValue;
        private ICadUnitStatusTransactionValue _cadUnitStatusTransactionValue;


        public CurrentUnitUpdateService(ICadServiceInternal cadService, ICadContextInternal context, ICadResponsesService responsesService)
        {
            _cadService = cadService;
            _context = context;

            _cadService.CurrentUnitChanged += CadServiceOnCurrentUnitChanged;
            _cadService.CurrentIncidentChanged += CadServiceOnCurrentIncidentChanged;

            // Built from the responses service and the current CAD session; its StatusChanged is
            // relayed by PendingTransactionOnStatusChanged.
            _pendingTransaction = new CadUnitPendingTransaction(responsesService, cadService.CurrentSessionInternal);
            _pendingTransaction.StatusChanged += PendingTransactionOnStatusChanged;

            // A unit that was already current raised its Add event before this handler existed, so
            // it is hooked here.
            if (CurrentUnit != null)
            {
                CurrentUnit.ContentsChanged += CurrentUnitOnContentsChanged;
            }
        }

        public CadUnitPendingTransactionType CurrentTransactionType { get; private set; }

        /// <summary>
        /// These fall back to false and null when there is no pending transaction.
        /// </summary>
        public bool IsUpdateInProgress => _pendingTransaction?.IsInProgress ?? false;
        public bool HasError => _pendingTransaction?.HasError ?? false;
        public string DetailedError => _pendingTransaction?.Error;

        public ICadUnitStatusTransactionValue CadUnitStatusTransactionValue => _cadUnitStatusTransactionValue;
        public ICadUnitAssignToIncidentTransactionValue CadUnitAssignToIncidentTransactionValue => _cadUnitAssignToIncidentTransactionValue;
        public ICadUnitSelfInitiateTransactionValue CadUnitSelfInitiateTransactionValue => _cadUnitSelfInitiateTransactionValue;

        public async Task UpdateUnitStatusAsync(UnitStatusUpdate updateInfo)
        {
            await _context.SessionService.RunInSessionAsync(t => UpdateCurrentUnitStatusUnsafeAsync(updateInfo, t), true);
        }

        /// <summary>
        /// Order: build the value, reset the other transaction values, report starting, send, then
        /// report the response. Any exception after the value is built, including a missing current
        /// unit at CurrentUnit.UnitId, is reported as a transaction error instead of propagating.
        /// </summary>
        private async Task UpdateCurrentUnitStatusUnsafeAsync(UnitStatusUpdate updateInfo, CancellationToken cancellationToken)
        {
            var value = new CadUnitStatusTransactionValue(_context, CurrentUnit, updateInfo);
            try
            {
                InitializeChangeStatusTransaction(value);
                _pendingTransaction.NotifyTransactionStarting(value);

                var response = await _context.CadClient.UpdateUnitStatusAsync(CurrentUnit.UnitId, updateInfo, cancellationToken);
                _pendingTransaction.NotifyTransactionSendComplete(response);
            }
            catch (Exception ex)
            {
                _pendingTransaction.NotifyEndTransactionError(ex);
            }
        }

        public async Task AssignToIncidentAsync(ICadIncident incident)
        {
            await _context.SessionService.RunInSessionAsync(t => AssignToIncidentUnsafeAsync(incident, t), true);
        }

        private async Task AssignToIncidentUnsafeAsync(ICadIncident incident, CancellationToken cancellationToken)
        {
            var value = new CadUnitAssignToIncidentTransactionValue(CurrentUnit, incident);
            try
            {
                InitializeSelfAssignTransaction(value);
                _pendingTransaction.NotifyTransactionStarting(value);

                // The incident is addressed by its IncidentDispatchKey, not by its IncidentId.
                var response = await _context.CadClient.DispatchUnitToIncidentAsync(incident.IncidentDispatchKey, CurrentUnit.UnitId, cancellationToken);
                _pendingTransaction.NotifyTransactionSendComplete(response);
            }
            catch (Exception ex)
            {
                _pendingTransaction.NotifyEndTransactionError(ex);
            }
        }

        public async Task SelfInitiateIncidentAsync(CreateIncidentRequestWithSearch request)
        {
            await _context.SessionService.RunInSessionAsync(token => SelfInitiateIncidentUnsafeAsync(request, token), true);
        }

        /// <summary>
        /// The request carries no unit id; the created incident is picked up later in
        /// CadServiceOnCurrentIncidentChanged.
        /// </summary>
        private async Task SelfInitiateIncidentUnsafeAsync(CreateIncidentRequestWithSearch request, CancellationToken token)
        {
            var value = new CadUnitSelfInitiateTransactionValue(CurrentUnit, request);
            try
            {
                InitializeSelfInitiateTransaction(value);
                _pendingTransaction.NotifyTransactionStarting(value);

                var response = await _context.CadClient.CreateIncidentAsync(request.CreateIncidentRequest, token);
                _pendingTransaction.NotifyTransactionSendComplete(response);
            }
            catch (Exception ex)
            {
                // Only the exception message is passed here, whereas the other two transactions
                // pass the exception itself.
                _pendingTransaction.NotifyEndTransactionError(ex.Message);
            }
        }

        /// <summary>
        /// Null when there is no current unit or when it is not a CadUnit.
        /// </summary>
        private CadUnit CurrentUnit => _cadService.CurrentUnit as CadUnit;

        /// <summary>
        /// Moves the content-change hook from the removed unit to the newly added one.
        /// </summary>
        private void CadServiceOnCurrentUnitChanged(object sender, EntityChangeArgs<ICadUnit> e)
        {
            if (e.Type == EntityChangeType.Remove)
            {
                if (e.OldValue is CadUnit oldUnit)
                {
                    oldUnit.ContentsChanged -= CurrentUnitOnContentsChanged;
                }
            }

            if (e.Type == EntityChangeType.Add)
            {
                CurrentUnit.ContentsChanged += CurrentUnitOnContentsChanged;
            }
        }

        /// <summary>
        /// A self-initiate transaction with no CreatedIncident yet adopts the next incident that
        /// becomes current as the one it created. It hooks that incident's changes and checks at
        /// once, in case the summary or details are already there.
        /// </summary>
        private void CadServiceOnCurrentIncidentChanged(object sender, EntityChangeArgs<ICadIncident> e)
        {
            if (e.Type is EntityChangeType.Add or EntityChangeType.Replace)
            {
                if (_cadUnitSelfInitiateTransactionValue is { CreatedIncident: null })
                {
                    _cadUnitSelfInitiateTransactionValue.CreatedIncident = _cadService.CurrentIncident;
                    _cadUnitSelfInitiateTransactionValue.CreatedIncident.ContentsChanged += CreatedIncidentOnContentsChanged;
                    NotifyIfDetailsAvailable();
                }
            }
        }

        private void CreatedIncidentOnContentsChanged(object sender, EventArgs e)
        {
            NotifyIfDetailsAvailable();
        }

        /// <summary>
        /// Expects CreatedIncident to be set. Once the summary or the details are available, it
        /// unhooks the incident so completion is reported only once, and publishes the value before
        /// signalling completion.
        /// </summary>
        private void NotifyIfDetailsAvailable()
        {
            if (_cadUnitSelfInitiateTransactionValue.CreatedIncident.SummaryAvailable
                || _cadUnitSelfInitiateTransactionValue.CreatedIncident.DetailsAvailable)
            {
                UnhookIncident();
                _pendingTransaction.Value = _cadUnitSelfInitiateTransactionValue;
                _pendingTransaction.NotifyTransactionUpdateComplete();
            }
        }

        /// <summary>
        /// Every other transaction type, None included, treats a content change of the current unit
        /// as the CAD having applied the update.
        /// </summary>
        private void CurrentUnitOnContentsChanged(object sender, EventArgs e)
        {
            if (CurrentTransactionType != CadUnitPendingTransactionType.SelfInitiateIncident)
            {
                _pendingTransaction.NotifyTransactionUpdateComplete();
            }
        }

        private void PendingTransactionOnStatusChanged(object sender, EventArgs e)
        {
            CurrentUnitPendingTransactionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Unhooking first stops an incident from an earlier self-initiate transaction from
        /// completing the new one.
        /// </summary>
        private void InitializeChangeStatusTransaction(CadUnitStatusTransactionValue status)
        {
            UnhookIncident();
            CurrentTransactionType = CadUnitPendingTransactionType.StatusChange;
            _cadUnitStatusTransactionValue = status;
            _cadUnitAssignToIncidentTransactionValue = null;
            _cadUnitSelfInitiateTransactionValue = null;
        }

        private void InitializeSelfAssignTransaction(CadUnitAssignToIncidentTransactionValue assign)
        {
            UnhookIncident();
            CurrentTransactionType = CadUnitPendingTransactionType.AssignToIncident;
            _cadUnitAssignToIncidentTransactionValue = assign;
            _cadUnitStatusTransactionValue = null;
            _cadUnitSelfInitiateTransactionValue = null;
        }

        private void InitializeSelfInitiateTransaction(CadUnitSelfInitiateTransactionValue value)
        {
            UnhookIncident();
            CurrentTransactionType = CadUnitPendingTransactionType.SelfInitiateIncident;
            _cadUnitSelfInitiateTransactionValue = value;
            _cadUnitAssignToIncidentTransactionValue = null;
            _cadUnitStatusTransactionValue = null;
        }

        private void UnhookIncident()
        {
            if (_cadUnitSelfInitiateTransactionValue?.CreatedIncident != null)
            {
                _cadUnitSelfInitiateTransactionValue.CreatedIncident.ContentsChanged -= CreatedIncidentOnContentsChanged;
            }
        }

        /// <summary>
        /// Clears every transaction value and the type, and resets the pending transaction, so
        /// nothing carries into the next session.
        /// </summary>
        public void SessionEnding()
        {
            UnhookIncident();
            CurrentTransactionType = CadUnitPendingTransactionType.None;
            _cadUnitStatusTransactionValue = null;
            _cadUnitAssignToIncidentTransactionValue = null;
            _cadUnitSelfInitiateTransactionValue = null;
            _pendingTransaction.Reset();
        }
    }
}
