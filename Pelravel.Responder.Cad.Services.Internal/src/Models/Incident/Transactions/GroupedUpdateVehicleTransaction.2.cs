/*
 * Groups one update-vehicle transaction per involved vehicle of an incident, creating each one as
 * an UpdateVehicleTransaction with the shared context and incident.
 */
namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;

using Cad.Services.Internal.Services;
using Cad.Services.Models.Incident;
using Cad.Services.Models.Incident.Transactions;

public class GroupedUpdateVehicleTransaction
    : BaseGroupedInvolvedTransaction<IUpdateVehicleTransactionInternal,
        Cad.Services.Models.Incident.Transactions.IUpdateVehicleTransaction, ICadIncidentInvolvedVehicle>,
        IGroupedUpdateVehicleTransaction
{
    public GroupedUpdateVehicleTransaction(ICadContextInternal context,
        ICadIncidentInternal incident)
        : base(context, incident)
    {
        // Only vehicles reported in later InvolvedVehicles change events get a transaction;
        // vehicles already present when this constructor runs are not added here.
        incident.InvolvedVehicles.CollectionChanged += OnItemCollectionChanged;
    }

    protected override IUpdateVehicleTransactionInternal CreateTransaction()
    {
        return new UpdateVehicleTransaction(Context, Incident);
    }
}
