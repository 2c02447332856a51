/*
 * Edits one involved vehicle on an incident. The vehicle with the same key is snapshotted before
 * the change, and DisplayUpdate adds or updates the vehicle locally. Revert writes the snapshot
 * back only if one existed. The server call sends the vehicle mapped to the gateway's Cad
 * InvolvedVehicle.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Pelravel.Responder.Cad.Services.Internal.Models.Extensions;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Internal.SimpleClient;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;

#nullable disable

public class UpdateVehicleTransaction : BaseIncidentEditTransaction<InvolvedVehicle>, IUpdateVehicleTransactionInternal
{
    public UpdateVehicleTransaction(ICadContextInternal context, ICadIncidentInternal incident) : base(context, incident) { }

    public override string Key => Value?.Key;

    /// <summary>
    /// Built by the GetTransactionSummary extension from Value and the context, and null when Value
    /// is null.
    /// </summary>
    public override string Summary => Value?.GetTransactionSummary(Context);

    protected override void PrepareRevert(InvolvedVehicle dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        // Matches by Key. If several vehicles share a key, the first in Values order wins, and a
        // vehicle not yet on the incident gives null.
        var priorItem = incident.InvolvedVehicles.Values.FirstOrDefault(x => x.Key == dto.Key);
        _revertDto = priorItem?.GetDto();
    }

    protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        // A null snapshot means the edited vehicle had no earlier entry, so there is nothing to
        // restore.
        if (_revertDto is not null)
        {
            incident.AddOrUpdateVehicle(_revertDto, updateContext, false);
        }
    }

    protected override Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient, ICadIncidentKey incidentKey, InvolvedVehicle dto, CancellationToken token)
    {
        // InvolvedVehicle here is the streaming model, so Context.Mapper converts it to the
        // gateway's Cad type that the client takes.
        return cadClient.UpdateVehicleAsync(incidentKey, Context.Mapper.Map<Core.GatewayClients.Generated.Cad.InvolvedVehicle>(dto), token);
    }

    protected override void DisplayUpdate(InvolvedVehicle dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        // Same call as in Revert, except the final flag is true here and false there.
        incident.AddOrUpdateVehicle(dto, updateContext, true);
    }
}
