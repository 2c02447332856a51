/*
 * Adds an involved vehicle, given as a streaming InvolvedVehicle, to an incident. The vehicle is
 * shown locally when the transaction starts, and the gateway receives the mapped CAD
 * InvolvedVehicle. If the request fails, the vehicle is removed again by the key captured before
 * display.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Extensions;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Internal.SimpleClient;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using InvolvedVehicle = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.InvolvedVehicle;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;

public partial class AddVehicleTransaction : BaseIncidentEditTransaction<InvolvedVehicle>, IAddVehicleTransaction
{
    public AddVehicleTransaction(ICadContextInternal context, ICadIncidentInternal incident)
        : base(context, incident)
    {
    }

    /// <summary>
    /// Returns the key captured in PrepareRevert, so it is unset until a transaction has started.
    /// </summary>
    public override string Key => _key;

    public override string Summary => Value?.GetTransactionSummary(Context);

    protected override void PrepareRevert(InvolvedVehicle dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        _key = dto.Key;
    }

    protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        incident.RemoveVehicle(_key, updateContext);
    }

    protected override Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient, ICadIncidentKey incidentKey, InvolvedVehicle dto, CancellationToken token)
    {
        // The streaming InvolvedVehicle must be mapped to the gateway's CAD InvolvedVehicle type,
        // because the two share a name but are distinct types.
        return cadClient.AddVehicleAsync(incidentKey, Context.Mapper.Map<Core.GatewayClients.Generated.Cad.InvolvedVehicle>(dto), token);
    }

    protected override void DisplayUpdate(InvolvedVehicle dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        incident.AddOrUpdateVehicle(dto, updateContext);
    }
}
