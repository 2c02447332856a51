/*
 * Keeps one pending update transaction per involved item of an incident, keyed by the item's Key.
 * Transactions are created and discarded as a derived class forwards the incident's collection
 * changes to OnItemCollectionChanged. Every read and write of the map happens under the inherited
 * Lock. Each held transaction's StatusChanged is re-raised through this object's own
 * StatusChanged, so callers can watch the whole group through one event and ask whether any member
 * is still in progress.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;

using Cad.Services.Internal.Models.Transactions;
using Cad.Services.Internal.Services;
using Cad.Services.Models.Incident;
using Cad.Services.Models.Incident.Transactions;
using Cad.Services.Models.SubModelCollection;
using Cad.Services.Models.Transaction;

public abstract class BaseGroupedInvolvedTransaction<TTransactionInternal, TTransactionExternal, TInvolved>
    : BaseIncidentSubModel, IGroupedTransaction<TTransactionExternal>
    where TTransactionInternal : class, IPendingTransactionInternal, TTransactionExternal
    where TTransactionExternal : class, IPendingTransaction
    where TInvolved : ICadIncidentInvolvedShared
{
    private readonly Dictionary<string, TTransactionInternal> _dictionary = new();

    protected readonly ICadContextInternal Context;

    protected BaseGroupedInvolvedTransaction(
        ICadContextInternal context,
        ICadIncidentInternal incident)
        : base(incident)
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
        lock (Lock)
        {
            return _dictionary.GetValueOrDefault(id);
        }
    }

    public IReadOnlyCollection<TTransactionInternal> GetAllTransactionsInternal()
    {
        lock (Lock)
        {
            // Copies the values while holding the lock, so callers can enumerate the snapshot
            // without holding it.
            return _dictionary.Values.ToList();
        }
    }

    public bool IsInProgress
    {
        get
        {
            lock (Lock)
            {
                return _dictionary.Values.Any(x => x.IsInProgress);
            }
        }
    }

    protected void OnItemCollectionChanged(
        ICadIncident source,
        ISubModelsChangedArgs<string, TInvolved> args)
    {
        lock (Lock)
        {
            // Removals run before additions, so when one change both removes and re-adds a key,
            // the new transaction is the one left in the map.
            foreach (string removedKey in args.RemovedKeys)
            {
                RemoveTransactionUnsafe(removedKey);
            }

            foreach (TInvolved involved in args.AddedValues)
            {
                AddTransactionUnsafe(involved);
            }
        }
    }

    /// <summary>
    /// The Unsafe suffix means the caller must already hold Lock; both helpers are called only
    /// inside the lock in OnItemCollectionChanged.
    /// </summary>
    private void AddTransactionUnsafe(TInvolved involved)
    {
        var transaction = CreateTransaction();
        _dictionary[involved.Key] = transaction;
        transaction.StatusChanged += OnUpdateTransactionStatusChanged;
    }

    private void RemoveTransactionUnsafe(string removedKey)
    {
        if (_dictionary.Remove(removedKey, out var transaction))
        {
            // Unsubscribing stops a discarded transaction from still raising the group's
            // StatusChanged.
            transaction.StatusChanged -= OnUpdateTransactionStatusChanged;
        }
    }

    public event EventHandler? StatusChanged;

    private void OnUpdateTransactionStatusChanged(object? sender, EventArgs e)
    {
        StatusChanged?.Invoke(sender, e);
    }

    protected abstract TTransactionInternal CreateTransaction();
}
