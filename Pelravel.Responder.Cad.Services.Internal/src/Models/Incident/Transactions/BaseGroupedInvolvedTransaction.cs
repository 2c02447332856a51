/*
 * Keeps one pending transaction for each involved item of an incident, keyed by the item's key,
 * and adds or drops transactions as the involved collection reports changes. Subclasses supply the
 * concrete transaction and subscribe OnItemCollectionChanged to the matching collection. Each
 * transaction's StatusChanged is relayed through the group's own event, and every dictionary
 * access holds the base Lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Cad.Services.Internal.Models.Transactions;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Cad.Services.Models.SubModelCollection;
using Pelravel.Responder.Cad.Services.Models.Transaction;
using Pelravel.Responder.Core.DataModel.Services.Base;
using Pelravel.Responder.Core.GatewayClients;
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;

public abstract class BaseGroupedInvolvedTransaction <TTransactionInternal, TTransactionExternal, TInvolved> : BaseIncidentSubModel, IGroupedTransaction <TTransactionExternal> where TTransactionInternal : class, IPendingTransactionInternal, TTransactionExternal where TTransactionExternal : class, IPendingTransaction where TInvolved : ICadIncidentInvolvedShared
{
	protected readonly ICadContextInternal Context;

	/// <summary>
	/// Maps an involved item's key to its transaction.
	/// </summary>
	private readonly Dictionary <string, TTransactionInternal> _dictionary = new ();

	public event EventHandler		    StatusChanged;
	
	protected BaseGroupedInvolvedTransaction (ICadContextInternal context, ICadIncidentInternal incident)
	: base (incident)
	{
		Context = context;
	}

	
	// IGroupedTransaction

	public TTransactionExternal GetTransaction (string id)
	{
		return GetTransactionInternal (id);
	}


	public IReadOnlyCollection <TTransactionExternal> GetAllTransactions ()
	{
		return GetAllTransactionsInternal ();
	}


	public TTransactionExternal GetTransactionInternal (string id)
	{
		lock (Lock)
		{
			// An unknown id returns null instead of throwing.
			return _dictionary.GetValueOrDefault (id);
		}
	}


	public IReadOnlyCollection <TTransactionInternal> GetAllTransactionsInternal ()
	{
		lock (Lock)
		{
			// Returns a copy, so callers can enumerate it while the dictionary changes.
			return _dictionary.Values.ToList ();
		}
	}


	public bool IsInProgress
	{
		get
		{
			lock (Lock)
			{
				// False when the group holds no transactions.
				return _dictionary.Values.Any(x => x.IsInProgress);
			}
		}
	}


	protected abstract TTransactionInternal CreateTransaction ();


	protected void OnItemCollectionChanged (ICadIncident source, ISubModelsChangedArgs <string, TInvolved> args)
	{
		lock (Lock)
		{
			// Removals run before additions inside one lock, so a key that is removed and added in
			// the same change ends up with a fresh transaction.
			foreach (var removedKey in args.RemovedKeys)
			{
				RemoveTransactionUnsafe (removedKey);
			}

			foreach (var involved in args.AddedValues)
			{
				AddTransactionUnsafe (involved);
			}
		}
	}


	/// <summary>
	/// The Unsafe suffix means the caller must already hold Lock; both helpers are called only from
	/// OnItemCollectionChanged.
	/// </summary>
	private void AddTransactionUnsafe (TInvolved involved)
	{
		var transaction = CreateTransaction ();

		_dictionary [involved.Key] = transaction;
		transaction.StatusChanged += OnUpdateTransactionStatusChanged;
	}

	private void RemoveTransactionUnsafe(string removedKey)
	{
		if (_dictionary.Remove (removedKey, out var removedTransaction))
		{
			// Unsubscribing stops a removed transaction from raising the group's StatusChanged.
			removedTransaction.StatusChanged -= OnUpdateTransactionStatusChanged;
		}		
	}


	private void OnUpdateTransactionStatusChanged (object sender, EventArgs e)
	{
		// The original sender is passed on, so listeners can tell which transaction changed.
		StatusChanged?.Invoke (sender, e);
	}
}
