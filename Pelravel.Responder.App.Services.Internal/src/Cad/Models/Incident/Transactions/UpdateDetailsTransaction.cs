/*
 * Changes an incident's type optimistically. The whole incident edit state is snapshotted with
 * ToIncidentEditDto, and the IncidentTypeUpdate is applied locally and sent to the server. On
 * failure the snapshot is reapplied.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.Services.Internal.Cad.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.SimpleClient;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions;
public partial class UpdateDetailsTransaction(ICadContextInternal context, ICadIncidentInternal incident) 
    : BaseIncidentEditTransaction<IncidentTypeUpdate>(context, incident), IUpdateDetailsTransaction {
    private IncidentTypeUpdate _revertDto;
    /// <summary>
    /// This is a fixed key rather than one taken from Value, so every details edit on the incident
    /// reports the same key.
    /// </summary>
    public override string TransactionKey => "UpdateDetails";
    /// <summary>
    /// The summary is left to the base, which gives an empty string.
    /// </summary>
    public override IncidentTransactionType TransactionType => IncidentTransactionType.UpdateDetails;
    protected override void PrepareRevert(IncidentTypeUpdate dto, ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        // The snapshot captures the full edit state, not just the type, and Revert reapplies that
        // whole state.
        _revertDto = incident.ToIncidentEditDto();
    }
    protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        incident.UpdateFromIncidentEditDto(_revertDto, updateContext);
    }
    protected override Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient, ICadIncidentKey incidentKey, IncidentTypeUpdate dto, CancellationToken token)
        => cadClient.UpdateIncidentTypeAsync(incidentKey, dto, token);
    protected override void DisplayUpdate(IncidentTypeUpdate dto, ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        incident.UpdateFromIncidentEditDto(dto, updateContext);
    }
}
