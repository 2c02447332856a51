/*
 * Groups pending vehicle edit transactions for an incident. It creates an UpdateVehicleTransaction
 * whenever the incident reports a newly involved vehicle and drops it when that vehicle is
 * removed.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Internal.Cad.Services;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions;

public class GroupedUpdateVehicleTransaction : BaseGroupedInvolvedTransaction<IUpdateVehicleTransactionInternal,
        IUpdateVehicleTransaction,
        ICadIncidentInvolvedVehicle>, IGroupedUpdateVehicleTransaction
{
    public GroupedUpdateVehicleTransaction(ICadContextInternal context, ICadIncidentInternal incident) : base(context, incident)
    {
        // Subscribing in the constructor means only vehicles reported as added after construction
        // get a transaction.
        incident.InvolvedVehicles.CollectionChanged += OnItemCollectionChanged;
    }

    protected override IUpdateVehicleTransactionInternal CreateTransaction()
    {
        return new UpdateVehicleTransaction(Context, Incident);
    }
}
