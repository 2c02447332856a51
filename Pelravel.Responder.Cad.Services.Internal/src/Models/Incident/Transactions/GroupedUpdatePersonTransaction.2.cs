/*
 * Groups one update-person transaction per involved person of an incident, creating each one as an
 * UpdatePersonTransaction with the shared context and incident.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;

using Cad.Services.Internal.Services;
using Cad.Services.Models.Incident;
using Cad.Services.Models.Incident.Transactions;

public class GroupedUpdatePersonTransaction
    : BaseGroupedInvolvedTransaction<IUpdatePersonTransactionInternal,
        Cad.Services.Models.Incident.Transactions.IUpdatePersonTransaction, ICadIncidentInvolvedPerson>,
        IGroupedUpdatePersonTransaction
{
    public GroupedUpdatePersonTransaction(ICadContextInternal context,
        ICadIncidentInternal incident)
        : base(context, incident)
    {
        // Only people reported in later InvolvedPeople change events get a transaction; people
        // already present when this constructor runs are not added here.
        incident.InvolvedPeople.CollectionChanged += OnItemCollectionChanged;
    }

    protected override IUpdatePersonTransactionInternal CreateTransaction()
    {
        return new UpdatePersonTransaction(Context, Incident);
    }
}
