/*
 * Groups one update transaction per involved vehicle of an incident, each built with the shared
 * context and the owning incident.
 */
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Core.GatewayClients;
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;

public class GroupedUpdateVehicleTransaction : BaseGroupedInvolvedTransaction <IUpdateVehicleTransactionInternal, IUpdateVehicleTransaction, ICadIncidentInvolvedVehicle>, IGroupedUpdateVehicleTransaction
{
	public GroupedUpdateVehicleTransaction (ICadContextInternal context, ICadIncidentInternal incident)
	: base (context, incident)
	{
		var involvedVehicles = incident.InvolvedVehicles;

		// The subscription is made once, here, so only vehicles reported as added by a later
		// change get a transaction.
		involvedVehicles.CollectionChanged += OnItemCollectionChanged;

	}


	protected override IUpdateVehicleTransactionInternal CreateTransaction ()
	{
		return new UpdateVehicleTransaction (Context, Incident);
	}
}
