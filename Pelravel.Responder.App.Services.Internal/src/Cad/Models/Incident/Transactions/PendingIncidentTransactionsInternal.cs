/*
 * Holds one pending-transaction object for each kind of incident edit, all built against the same
 * context and incident, and exposes each through its public interface. Server updates are routed
 * by kind: an incident update completes every detail transaction, while comment and report-number
 * updates complete only their own. Reset reaches every transaction, the comment one included.
 * Person and vehicle updates are grouped objects, and their individual transactions are flattened
 * into the same enumerations as the single transactions.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.App.Services.Cad.Models.Incident;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions;

/// <summary>
/// Pending incident transactions.
/// </summary>
public partial class PendingIncidentTransactionsInternal : BaseIncidentSubModel, IPendingIncidentTransactionsInternal
{
    /// <summary>
    /// Grouped holders for per-person and per-vehicle update transactions; their members are
    /// reached through GetAllTransactionsInternal rather than treated as one transaction.
    /// </summary>
    readonly GroupedUpdatePersonTransaction _updatePersonTransactions;
    readonly GroupedUpdateVehicleTransaction _updateVehicleTransactions;
    readonly AddCommentTransaction _addCommentTransaction;
    readonly PendingIncidentReportNumberGeneration _generateReportNumberTransaction;
    readonly UpdateDetailsTransaction _updateDetailsTransaction;
    readonly UpdateAddressTransaction _updateAddressTransaction;
    readonly AddPersonTransaction _addPersonTransaction;
    readonly DeletePersonTransaction _deletePersonTransaction;
    readonly AddVehicleTransaction _addVehicleTransaction;
    readonly DeleteVehicleTransaction _deleteVehicleTransaction;

    /// <summary>
    /// Every transaction receives the same context and incident, so all of them stay bound to this
    /// incident for the lifetime of this object.
    /// </summary>
    public PendingIncidentTransactionsInternal(ICadContextInternal context, ICadIncidentInternal incident)
        : base(incident)
    {
        _addCommentTransaction = new AddCommentTransaction(context, incident);
        _generateReportNumberTransaction = new PendingIncidentReportNumberGeneration(context, incident);
        _updateDetailsTransaction = new UpdateDetailsTransaction(context, incident);
        _updateAddressTransaction = new UpdateAddressTransaction(context, incident);
        _addPersonTransaction = new AddPersonTransaction(context, incident);
        _updatePersonTransactions = new GroupedUpdatePersonTransaction(context, incident);
        _deletePersonTransaction = new DeletePersonTransaction(context, incident);
        _addVehicleTransaction = new AddVehicleTransaction(context, incident);
        _updateVehicleTransactions = new GroupedUpdateVehicleTransaction(context, incident);
        _deleteVehicleTransaction = new DeleteVehicleTransaction(context, incident);
    }

    public IUpdateDetailsTransaction UpdateDetailsTransaction => _updateDetailsTransaction;
    public IUpdateAddressTransaction UpdateAddressTransaction => _updateAddressTransaction;
    public IAddCommentTransaction AddCommentTransaction => _addCommentTransaction;
    public IPendingIncidentReportNumberGeneration GenerateReportNumberTransaction => _generateReportNumberTransaction;

    public IAddPersonTransaction AddPersonTransaction => _addPersonTransaction;
    public IGroupedUpdatePersonTransaction UpdatePersonTransactions => _updatePersonTransactions;
    public IDeletePersonTransaction DeletePersonTransaction => _deletePersonTransaction;

    public IAddVehicleTransaction AddVehicleTransaction => _addVehicleTransaction;
    public IGroupedUpdateVehicleTransaction UpdateVehicleTransactions => _updateVehicleTransactions;
    public IDeleteVehicleTransaction DeleteVehicleTransaction => _deleteVehicleTransaction;

    /// <summary>
    /// Lazy iterator, re-run on every enumeration, so the grouped person and vehicle members
    /// reflect their current contents each time. The comment transaction is left out, so an
    /// incident update never completes a pending comment. Single transactions come first, then
    /// person updates, then vehicle updates.
    /// </summary>
    IEnumerable<IPendingTransactionInternal> DetailTransactions
    {
        get
        {
            yield return _generateReportNumberTransaction;
            yield return _updateDetailsTransaction;
            yield return _updateAddressTransaction;
            yield return _addPersonTransaction;
            yield return _deletePersonTransaction;

            yield return _addVehicleTransaction;
            yield return _deleteVehicleTransaction;
            foreach (var transaction in _updatePersonTransactions.GetAllTransactionsInternal())
            {
                yield return transaction;
            }

            foreach (var transaction in _updateVehicleTransactions.GetAllTransactionsInternal())
            {
                yield return transaction;
            }
        }
    }

    /// <summary>
    /// Comment transaction followed by every detail transaction; only Reset uses this full set.
    /// </summary>
    IEnumerable<IPendingTransactionInternal> Transactions
    {
        get
        {
            yield return _addCommentTransaction;
            foreach (var transaction in DetailTransactions)
            {
                yield return transaction;
            }
        }
    }

    public void NotifyIncidentUpdateReceived(ICadUpdateContext updateContext)
    {
        // Each detail transaction receives the same update context and decides for itself whether
        // the update completes it.
        DetailTransactions.ForEach(x => x.NotifyTransactionUpdateComplete(updateContext));
    }

    public void NotifyCommentUpdateReceived(ICadUpdateContext updateContext)
    {
        // Comment updates touch only the comment transaction and leave detail edits pending.
        _addCommentTransaction.NotifyTransactionUpdateComplete(updateContext);
    }

    public void NotifyGenerateReportNumberUpdateReceived(ICadUpdateContext updateContext)
    {
        _generateReportNumberTransaction.NotifyTransactionUpdateComplete(updateContext);
    }

    public void Reset(ICadUpdateContext updateContext)
    {
        // Unlike the notify methods, this covers the comment transaction as well.
        Transactions.ForEach(x => x.Reset(updateContext));
    }

    public bool IsAnyPersonUpdating()
    {
        // Holding the lock makes the three flags read as one consistent check; the first
        // in-progress flag short-circuits the rest.
        using (Lock.EnterScope())
        {
            return _addPersonTransaction.IsInProgress || _deletePersonTransaction.IsInProgress || UpdatePersonTransactions.IsInProgress;
        }
    }

    public bool IsAnyVehicleUpdating()
    {
        using (Lock.EnterScope())
        {
            // Same check as for people, against the vehicle add, delete and grouped update
            // transactions.
            return _addVehicleTransaction.IsInProgress || _deleteVehicleTransaction.IsInProgress || UpdateVehicleTransactions.IsInProgress;
        }
    }
}
