/*
 * Groups pending person edit transactions for an incident. It creates an UpdatePersonTransaction
 * whenever the incident reports a newly involved person and drops it when that person is removed.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Internal.Cad.Services;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions;

public class GroupedUpdatePersonTransaction : BaseGroupedInvolvedTransaction<IUpdatePersonTransactionInternal,
        IUpdatePersonTransaction,
        ICadIncidentInvolvedPerson>, IGroupedUpdatePersonTransaction
{
    public GroupedUpdatePersonTransaction(ICadContextInternal context, ICadIncidentInternal incident) : base(context, incident)
    {
        // Subscribing in the constructor means only people reported as added after construction
        // get a transaction.
        incident.InvolvedPeople.CollectionChanged += OnItemCollectionChanged;
    }

    protected override IUpdatePersonTransactionInternal CreateTransaction()
    {
        return new UpdatePersonTransaction(Context, Incident);
    }
}
