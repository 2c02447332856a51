/*
 * Gathers all pending edit transactions of one incident: comment, report number, details, address,
 * and add, update and delete for people and vehicles. It routes incoming CAD update notifications
 * and resets to them. Update transactions for people and vehicles are grouped per involved item,
 * while the others are single instances. An incident update completes only the detail
 * transactions, a comment update only the comment transaction, and a report number update only
 * that transaction. Reset reaches every transaction, including each per-item update.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;

using System.Runtime.CompilerServices;
using Infrastructure.Util.Extensions;
using Cad.Services.Internal.Models.Transactions;
using Cad.Services.Internal.Services;
using Cad.Services.Models.Incident;
using Cad.Services.Models.Incident.Transactions;
using Cad.Services.Models.Transaction;
using IUpdatePersonTransaction = Cad.Services.Models.Incident.Transactions.IUpdatePersonTransaction;

public partial class PendingIncidentTransactionsInternal
    : BaseIncidentSubModel,
        IPendingIncidentTransactionsInternal,
        IPendingIncidentTransactions
{
    private readonly GroupedUpdatePersonTransaction    _updatePersonTransactions;
    private readonly GroupedUpdateVehicleTransaction _updateVehicleTransactions;

    public PendingIncidentTransactionsInternal(
        ICadContextInternal context,
        ICadIncidentInternal incident)
        : base(incident)
    {
        // Each transaction gets the same context and incident; the two grouped ones also subscribe
        // to the incident's involved people and vehicle collections in their constructors.
        _addCommentTransaction = new(context, incident);
        _generateReportNumberTransaction = new(context, incident);
        _updateDetailsTransaction = new(context, incident);
        _updateAddressTransaction = new(context, incident);
        _addPersonTransaction = new(context, incident);
        _updatePersonTransactions = new(context, incident);
        _deletePersonTransaction = new(context, incident);
        _addVehicleTransaction = new(context, incident);
        _updateVehicleTransactions = new(context, incident);
        _deleteVehicleTransaction = new(context, incident);
    }

    public IUpdateDetailsTransaction UpdateDetailsTransaction => _updateDetailsTransaction;

    public IUpdateAddressTransaction UpdateAddressTransaction => _updateAddressTransaction;

    public IAddCommentTransaction AddCommentTransaction => _addCommentTransaction;

    public IPendingIncidentReportNumberGeneration GenerateReportNumberTransaction =>
        _generateReportNumberTransaction;

    public IAddPersonTransaction AddPersonTransaction => _addPersonTransaction;

    public IGroupedUpdatePersonTransaction UpdatePersonTransactions => _updatePersonTransactions;

    public IDeletePersonTransaction DeletePersonTransaction => _deletePersonTransaction;

    public IAddVehicleTransaction AddVehicleTransaction => _addVehicleTransaction;

    public IGroupedUpdateVehicleTransaction UpdateVehicleTransactions => _updateVehicleTransactions;

    public IDeleteVehicleTransaction DeleteVehicleTransaction => _deleteVehicleTransaction;

    /// <summary>
    /// Yields every transaction: the comment one first, then all detail transactions.
    /// </summary>
    private IEnumerable<IPendingTransactionInternal> Transactions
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

    /// <summary>
    /// Lazily yields the single detail transactions, then the per-person and per-vehicle updates.
    /// The grouped snapshots are taken only when enumeration reaches them, so they reflect the
    /// involved items at that moment rather than when the property was read.
    /// </summary>
    private IEnumerable<IPendingTransactionInternal> DetailTransactions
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

            foreach (var update in _updatePersonTransactions.GetAllTransactionsInternal())
            {
                yield return update;
            }

            foreach (var update in _updateVehicleTransactions.GetAllTransactionsInternal())
            {
                yield return update;
            }
        }
    }

    public void NotifyIncidentUpdateReceived(ICadUpdateContext updateContext)
    {
        // The comment transaction is not in DetailTransactions, so an incident update leaves a
        // pending comment untouched; report number generation is included here and also has its
        // own notifier below.
        DetailTransactions.ForEach(x => x.NotifyTransactionUpdateComplete(updateContext));
    }

    public void NotifyCommentUpdateReceived(ICadUpdateContext updateContext)
    {
        _addCommentTransaction.NotifyTransactionUpdateComplete(updateContext);
    }

    public void NotifyGenerateReportNumberUpdateReceived(ICadUpdateContext updateContext)
    {
        _generateReportNumberTransaction.NotifyTransactionUpdateComplete(updateContext);
    }

    public void Reset(ICadUpdateContext updateContext)
    {
        Transactions.ForEach(x => x.Reset(updateContext));
    }

    public bool IsAnyPersonUpdating()
    {
        // Evaluates in order and stops at the first in-progress transaction;
        // UpdatePersonTransactions.IsInProgress also takes its group's own lock while this one is
        // held.
        lock (Lock)
        {
            return AddPersonTransaction.IsInProgress
                   || DeletePersonTransaction.IsInProgress
                   || UpdatePersonTransactions.IsInProgress;
        }
    }

    public bool IsAnyVehicleUpdating()
    {
        lock (Lock)
        {
            // Applies the same short-circuit check as for people to the vehicle add, delete and
            // per-vehicle update transactions.
            return AddVehicleTransaction.IsInProgress
                   || DeleteVehicleTransaction.IsInProgress
                   || UpdateVehicleTransactions.IsInProgress;
        }
    }
}
