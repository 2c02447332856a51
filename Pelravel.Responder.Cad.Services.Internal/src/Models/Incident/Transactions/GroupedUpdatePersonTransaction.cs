/*
 * Groups one update transaction per involved person of an incident, each built with the shared
 * context and the owning incident.
 */
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Core.GatewayClients;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;

public class GroupedUpdatePersonTransaction : BaseGroupedInvolvedTransaction <IUpdatePersonTransactionInternal, IUpdatePersonTransaction, ICadIncidentInvolvedPerson>, IGroupedUpdatePersonTransaction
{
	public GroupedUpdatePersonTransaction (ICadContextInternal context, ICadIncidentInternal incident)
	: base (context, incident)
	{
		var involvedPeople = incident.InvolvedPeople;

		// The subscription is made once, here, so only people reported as added by a later change
		// get a transaction.
		involvedPeople.CollectionChanged += OnItemCollectionChanged;

	}


	protected override IUpdatePersonTransactionInternal CreateTransaction ()
	{
		return new UpdatePersonTransaction (Context, Incident);
	}
}
