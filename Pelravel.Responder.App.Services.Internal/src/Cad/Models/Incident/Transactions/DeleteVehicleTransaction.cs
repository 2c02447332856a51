/*
 * Removes an involved vehicle from an incident optimistically. The vehicle is dropped from the
 * local view immediately and the deletion goes to the server by key alone. If that fails, the copy
 * taken beforehand is re-added.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.SimpleClient;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using System.Threading;
using System.Threading.Tasks;
using ICadIncidentKey = Pelravel.Responder.Core.DataModel.Services.Cad.ICadIncidentKey;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions;
public partial class DeleteVehicleTransaction(ICadContextInternal context, ICadIncidentInternal incident) : BaseIncidentEditTransaction<ICadIncidentInvolvedVehicle>(context, incident), IDeleteVehicleTransaction {
    private Core.GatewayClients.Generated.Streaming.InvolvedVehicle _revertDto;
    public override string TransactionKey => Value?.Key;
    public override IncidentTransactionType TransactionType => IncidentTransactionType.DeleteVehicle;
    public override string TransactionSummary => Value?.GetTransactionSummary(Context);
    protected override void PrepareRevert(ICadIncidentInvolvedVehicle dto, ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        // GetDto copies the vehicle while it is still present, because DisplayUpdate removes it
        // right after.
        _revertDto = dto.GetDto();
    }
    protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        // Restores the vehicle from that copy through AddOrUpdateVehicle, the same call
        // AddVehicleTransaction uses for display, here with false as the third argument.
        incident.AddOrUpdateVehicle(_revertDto, updateContext, false);
    }
    protected override Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient, ICadIncidentKey incidentKey, ICadIncidentInvolvedVehicle dto, CancellationToken token) 
        => cadClient.DeleteVehicleAsync(incidentKey, dto.Key, token);
    protected override void DisplayUpdate(ICadIncidentInvolvedVehicle dto, ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        incident.RemoveVehicle(dto, updateContext);
    }
}
