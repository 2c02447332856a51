/*
 * Keeps one pending edit transaction for each involved item of an incident, keyed by the item's
 * key, and keeps that set in step with the incident's involved collection. A subclass subscribes
 * OnItemCollectionChanged to a collection and supplies CreateTransaction. StatusChanged from each
 * created transaction is forwarded through this object's StatusChanged. All dictionary access
 * happens under the shared Lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions;

public abstract class BaseGroupedInvolvedTransaction<
        TTransactionInternal,
        TTransactionExternal,
        TInvolved
> : BaseIncidentSubModel, IGroupedTransaction<TTransactionExternal>
        where TTransactionInternal : class, IPendingTransactionInternal, TTransactionExternal
        where TTransactionExternal : class, IPendingTransaction
        where TInvolved : ICadIncidentInvolvedShared
{
    protected readonly ICadContextInternal Context;
    /// <summary>
    /// Maps an involved item's key to its transaction; entries exist only for items reported as
    /// added by a collection change.
    /// </summary>
    private readonly Dictionary<string, TTransactionInternal> _dictionary = new();

    public event EventHandler? StatusChanged;

    protected BaseGroupedInvolvedTransaction(ICadContextInternal context, ICadIncidentInternal incident) : base(incident)
    {
        Context = context;
    }

    public TTransactionExternal? GetTransaction(string id)
    {
        return GetTransactionInternal(id);
    }

    public IReadOnlyCollection<TTransactionExternal> GetAllTransactions()
    {
        return GetAllTransactionsInternal();
    }

    public TTransactionExternal? GetTransactionInternal(string id)
    {
        using (Lock.EnterScope())
        {
            // Returns null when no transaction exists for the id.
            return _dictionary.GetValueOrDefault(id);
        }
    }

    public IReadOnlyCollection<TTransactionInternal> GetAllTransactionsInternal()
    {
        using (Lock.EnterScope())
        {
            return _dictionary.Values.ToList();
        }
    }

    public bool IsInProgress
    {
        get
        {
            using (Lock.EnterScope())
            {
                // True when any single transaction is in progress; false when there are none.
                return _dictionary.Values.Any(x => x.IsInProgress);
            }
        }
    }

    protected void OnItemCollectionChanged(ICadIncident source,
            ISubModelsChangedArgs<string, TInvolved> args)
    {
        using (Lock.EnterScope())
        {
            // Removals run before additions, so a key both removed and added in one change loses
            // its old transaction and gets a freshly created one.
            foreach (var index in args.RemovedKeys)
            {
                RemoveTransactionUnsafe(index);
            }
            foreach (TInvolved item in args.AddedValues)
            {
                AddTransactionUnsafe(item);
            }
        }
    }

    /// <summary>
    /// The Unsafe suffix marks methods that assume the caller already holds Lock, as
    /// OnItemCollectionChanged does.
    /// </summary>
    private void AddTransactionUnsafe(TInvolved involved)
    {
        TTransactionInternal transaction = CreateTransaction();
        _dictionary[involved.Key] = transaction;
        transaction.StatusChanged += OnUpdateTransactionStatusChanged;
    }

    private void RemoveTransactionUnsafe(string removedKey)
    {
        // Detaching the handler stops a removed transaction from raising this object's
        // StatusChanged.
        if (_dictionary.Remove(removedKey, out TTransactionInternal? transaction))
        {
            transaction.StatusChanged -= OnUpdateTransactionStatusChanged;
        }
    }

    protected abstract TTransactionInternal CreateTransaction();

    private void OnUpdateTransactionStatusChanged(object? sender, EventArgs e)
    {
        // The sender stays the individual transaction, not this grouped object, so listeners can
        // tell which one changed.
        StatusChanged?.Invoke(sender, e);
    }
}
