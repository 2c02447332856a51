/*
 * Tracks one pending dispatch-system request for the current unit at a time: a status change, an
 * assignment to an incident, or the creation of a new incident. Each public method runs inside the
 * session service, records which kind of request is pending, clears the other two stored values,
 * and then reports start, send completion or error to the shared pending-transaction object.
 * Completion arrives later through events: a change to the current unit's contents, or, for a
 * created incident, that incident gaining a summary or details. Status changes of the pending
 * transaction are re-raised as CurrentUnitPendingTransactionChanged, and SessionEnding clears all
 * of this state.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Models;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Identity.Session;
using System;
using System.Threading;
using System.Threading.Tasks;
using EntityChangeArgs = Pelravel.Responder.App.Services.Cad.Services.EntityChangeArgs<Pelravel.Responder.App.Services.Cad.Models.Unit.ICadUnit>;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

public partial class CurrentUnitUpdateService : ICurrentUnitUpdateService, ISessionAware
{
    private readonly ICadServiceInternal _cadService;
    private readonly ICadContextInternal _context;
    private readonly CadUnitPendingTransaction _pendingTransaction;

    /// <summary>
    /// At most one of these three values is non-null at a time, because each Initialize method sets
    /// its own value and nulls the other two.
    /// </summary>
    private CadUnitAssignToIncidentTransactionValue _cadUnitAssignToIncidentTransactionValue;
    private CadUnitSelfInitiateTransactionValue _cadUnitSelfInitiateTransactionValue;
    private ICadUnitStatusTransactionValue _cadUnitStatusTransactionValue;

    public event EventHandler CurrentUnitPendingTransactionChanged;
    public CurrentUnitUpdateService(ICadServiceInternal cadService, ICadContextInternal context,
        ICadResponsesService responsesService)
    {
        _cadService = cadService;
        _context = context;
        // These subscriptions last for the service's lifetime. The handlers move the unit contents
        // subscription to the new unit and attach a newly created incident.
        _cadService.CurrentUnitChanged += CadServiceOnCurrentUnitChanged;
        _cadService.CurrentIncidentChanged += CadServiceOnCurrentIncidentChanged;
        var session = _cadService.CurrentSessionInternal;
        // The pending transaction is built once, with the session that is current at construction.
        // SessionEnding resets it rather than replacing it.
        _pendingTransaction = new CadUnitPendingTransaction(responsesService, session);

        _pendingTransaction.StatusChanged += PendingTransactionOnStatusChanged;

        // This hooks a unit that is already current at construction, because
        // CadServiceOnCurrentUnitChanged only hooks units on later New changes.
        if (CurrentUnit != null)
            CurrentUnit.ContentsChanged += CurrentUnitOnContentsChanged;
    }

    public CadUnitPendingTransactionType CurrentTransactionType { get; private set; } 
    /// <summary>
    /// These properties read false or null while _pendingTransaction is null.
    /// </summary>
    public bool IsUpdateInProgress => _pendingTransaction?.IsInProgress == true;
    public bool HasError => _pendingTransaction?.HasError == true;
    public string DetailedError => _pendingTransaction?.Error;
    public ICadUnitStatusTransactionValue CadUnitStatusTransactionValue => _cadUnitStatusTransactionValue;
    public ICadUnitAssignToIncidentTransactionValue CadUnitAssignToIncidentTransactionValue => _cadUnitAssignToIncidentTransactionValue;
    public ICadUnitSelfInitiateTransactionValue CadUnitSelfInitiateTransactionValue => _cadUnitSelfInitiateTransactionValue;

    public async Task UpdateUnitStatusAsync(UnitStatusUpdate updateInfo)
    {
        // The session service supplies the cancellation token that is passed on to the client
        // call.
        await _context.SessionService.RunInSessionAsync(
            token => UpdateCurrentUnitStatusUnsafeAsync(updateInfo, token), true);
    }

    private async Task UpdateCurrentUnitStatusUnsafeAsync(UnitStatusUpdate updateInfo, CancellationToken cancellationToken)
    {
        // The value is created before the try block, so an exception from its constructor reaches
        // the caller instead of being reported as a transaction error.
        var statusUpdate = new CadUnitStatusTransactionValue(_context, CurrentUnit, updateInfo);
        try
        {
            // State is switched before NotifyTransactionStarting. If that call raises a status
            // change, listeners then already read the new transaction type and value.
            InitializeChangeStatusTransaction(statusUpdate);
            _pendingTransaction.NotifyTransactionStarting(statusUpdate);
            // Sending is not completion. Completion is reported later by
            // CurrentUnitOnContentsChanged.
            var id = await _context.CadClient.UpdateUnitStatusAsync(CurrentUnit.UnitId, updateInfo, cancellationToken);
            _pendingTransaction.NotifyTransactionSendComplete(id);
        }
        catch (Exception e)
        {
            // Any failure, including cancellation through the token, ends the transaction with an
            // error instead of propagating to the caller.
            _pendingTransaction.NotifyEndTransactionError(e);
        }
    }

    public async Task AssignToIncidentAsync(ICadIncident incident)
    {
        await _context.SessionService.RunInSessionAsync(token => AssignToIncidentUnsafeAsync(incident, token), true);
    }

    private async Task AssignToIncidentUnsafeAsync(ICadIncident incident, CancellationToken cancellationToken)
    {
        var assign = new CadUnitAssignToIncidentTransactionValue(CurrentUnit, incident);
        try
        {
            InitializeSelfAssignTransaction(assign);
            _pendingTransaction.NotifyTransactionStarting(assign);
            // The unit is dispatched by the incident's dispatch key.
            var responseId = await _context.CadClient.DispatchUnitToIncidentAsync(incident.IncidentDispatchKey,
                CurrentUnit.UnitId, cancellationToken);

            _pendingTransaction.NotifyTransactionSendComplete(responseId);
        }
        catch (Exception e)
        {
            _pendingTransaction.NotifyEndTransactionError(e);
        }
    }

    public async Task SelfInitiateIncidentAsync(CreateIncidentRequestWithSearch request)
    {
        await _context.SessionService.RunInSessionAsync(token => SelfInitiateIncidentUnsafeAsync(request, token), true);
    }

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
        catch (Exception e)
        {
            // In this method the error is reported as the exception's message text.
            _pendingTransaction.NotifyEndTransactionError(e.Message);
        }
    }

    /// <summary>
    /// This is null when the CAD service has no current unit or its current unit is not a CadUnit.
    /// </summary>
    private CadUnit CurrentUnit => _cadService.CurrentUnit as CadUnit;

    private void CadServiceOnCurrentUnitChanged(object sender, EntityChangeArgs e)
    {
        // On Remove, the old unit is unhooked so its contents changes no longer complete
        // transactions. On New, the unit that is now current is hooked. Other change types leave
        // the subscriptions unchanged.
        if (e.Type == EntityChangeType.Removed && e.OldValue is CadUnit cu)
            cu.ContentsChanged -= CurrentUnitOnContentsChanged;
        else if (e.Type == EntityChangeType.Added)
            CurrentUnit.ContentsChanged += CurrentUnitOnContentsChanged;
    }

    private void CadServiceOnCurrentIncidentChanged(object sender, 
        EntityChangeArgs<ICadIncident> e)
    {
        // After a create request starts, the first incident to become current, whether new or
        // locally loaded, is taken as the created incident. Once CreatedIncident is set, later
        // incident changes are ignored here.
        if (e.Type is EntityChangeType.Added or EntityChangeType.Replaced)
        {
            if (_cadUnitSelfInitiateTransactionValue is { CreatedIncident: null })
            {
                _cadUnitSelfInitiateTransactionValue.CreatedIncident = _cadService.CurrentIncident;
                // The incident may not yet have a summary or details, so its contents are watched
                // until it does. The call below also checks right away.
                _cadUnitSelfInitiateTransactionValue.CreatedIncident.ContentsChanged += CreatedIncidentOnContentsChanged;
                NotifyIfDetailsAvailable();
            }
        }
    }

    private void CreatedIncidentOnContentsChanged(object sender, EventArgs e)
    {
        NotifyIfDetailsAvailable();
    }

    private void NotifyIfDetailsAvailable()
    {
        // Either a summary or details is enough. Unhooking first means the completion is reported
        // only once.
        if (_cadUnitSelfInitiateTransactionValue.CreatedIncident.SummaryAvailable ||
            _cadUnitSelfInitiateTransactionValue.CreatedIncident.DetailsAvailable)
        {
            UnhookIncident();
            _pendingTransaction.Value = _cadUnitSelfInitiateTransactionValue;
            _pendingTransaction.NotifyTransactionUpdateComplete();
        }
    }

    /// <summary>
    /// Any contents change of the current unit completes a status or assignment transaction,
    /// whereas a create-incident transaction completes through NotifyIfDetailsAvailable.
    /// </summary>
    private void CurrentUnitOnContentsChanged(object sender, EventArgs e)
    {
        // This will be handled after the create new incident call instead
        if (CurrentTransactionType != CadUnitPendingTransactionType.SelfInitiateIncident)
            _pendingTransaction.NotifyTransactionUpdateComplete();
    }

    /// <summary>
    /// The event is forwarded with this service as sender and empty arguments, so subscribers read
    /// the state from the properties.
    /// </summary>
    private void PendingTransactionOnStatusChanged(object sender, EventArgs e)
    {
        CurrentUnitPendingTransactionChanged?.Invoke(this, EventArgs.Empty);
    }

    private void InitializeChangeStatusTransaction(CadUnitStatusTransactionValue status)
    {
        // Unhooking must happen before the self-initiate value is nulled. Otherwise the reference
        // to the created incident is lost while its handler stays attached.
        UnhookIncident();
        CurrentTransactionType = CadUnitPendingTransactionType.ChangeStatus;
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

    /// <summary>
    /// This does nothing when no create request is pending or when its incident has not yet become
    /// current.
    /// </summary>
    private void UnhookIncident()
    {
        if (_cadUnitSelfInitiateTransactionValue?.CreatedIncident != null)
            _cadUnitSelfInitiateTransactionValue.CreatedIncident.ContentsChanged -= CreatedIncidentOnContentsChanged;
    }

    /// <summary>
    /// Local state is cleared before the pending transaction is reset. The subscriptions to the CAD
    /// service and to the pending transaction remain in place.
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
