/*
 * Removes an involved vehicle from an incident. The vehicle disappears locally when the
 * transaction starts, and the gateway is asked to delete it by its key. If the request fails, a
 * snapshot taken before removal is added back.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Extensions;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Internal.SimpleClient;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;

public partial class DeleteVehicleTransaction : BaseIncidentEditTransaction<ICadIncidentInvolvedVehicle>, IDeleteVehicleTransaction
{
    public DeleteVehicleTransaction(ICadContextInternal context, ICadIncidentInternal incident)
        : base(context, incident)
    {
    }

    /// <summary>
    /// Read from the current value, so it is null whenever Value is null.
    /// </summary>
    public override string Key => Value?.Key;

    public override string Summary => Value?.GetTransactionSummary(Context);

    protected override void PrepareRevert(ICadIncidentInvolvedVehicle dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        // GetDto yields the form that AddOrUpdateVehicle accepts, and it is taken before
        // DisplayUpdate removes the vehicle.
        _revertDto = dto.GetDto();
    }

    protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        incident.AddOrUpdateVehicle(_revertDto, updateContext, false);
    }

    protected override Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient, ICadIncidentKey incidentKey,
        ICadIncidentInvolvedVehicle dto, CancellationToken token)
    {
        return cadClient.DeleteVehicleAsync(incidentKey, dto.Key, token);
    }

    protected override void DisplayUpdate(ICadIncidentInvolvedVehicle dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        incident.RemoveVehicle(dto, updateContext);
    }

}
