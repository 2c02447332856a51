/*
 * Adds a new involved vehicle to an incident optimistically. The vehicle is shown locally first
 * and then sent to the dispatch server, and on failure Revert takes it out again. The only state
 * the revert needs is the vehicle's key, which is remembered in PrepareRevert before the display
 * step.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.Services.Internal.Cad.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.SimpleClient;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Identity.Session;
using System.Threading;
using System.Threading.Tasks;
using ICadIncidentKey = Pelravel.Responder.Core.DataModel.Services.Cad.ICadIncidentKey;
namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions;
public partial class AddVehicleTransaction(ICadContextInternal context, ICadIncidentInternal incident) : BaseIncidentEditTransaction<InvolvedVehicle>(context, incident), IAddVehicleTransaction {
    private string _key;
    /// <summary>
    /// This is null until PrepareRevert has run for the first time, because _key is set only there.
    /// </summary>
    public override string TransactionKey => _key;
    public override IncidentTransactionType TransactionType => IncidentTransactionType.AddVehicle;
    /// <summary>
    /// This is null while Value is null, which the error notification then receives as the summary.
    /// </summary>
    public override string TransactionSummary => Value?.GetTransactionSummary(Context);
    protected override void PrepareRevert(InvolvedVehicle dto, ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        _key = dto.Key;
    }
    protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        // This removes by key rather than restoring anything, so the vehicle shown by
        // DisplayUpdate disappears entirely; if the key already named a vehicle,
        // AddOrUpdateVehicle overwrote it and this removes that one too.
        incident.RemoveVehicle(_key, updateContext);
    }
    protected override Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient, ICadIncidentKey incidentKey, InvolvedVehicle dto, CancellationToken token) 
        => cadClient.AddVehicleAsync(incidentKey, dto.ToCadInvolvedVehicleDto(), token);
    protected override void DisplayUpdate(InvolvedVehicle dto, ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        incident.AddOrUpdateVehicle(dto, updateContext);
    }
}
