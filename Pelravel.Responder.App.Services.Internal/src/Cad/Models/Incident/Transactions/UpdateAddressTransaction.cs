/*
 * Replaces an incident's address optimistically. The previous address is snapshotted, the new one
 * is shown locally and sent to the server, and on failure the snapshot is applied back. Both
 * display and revert go through the same UpdateFromAddressEditDto call.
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
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Identity.Session;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions;
public partial class UpdateAddressTransaction(ICadContextInternal context, ICadIncidentInternal incident) : BaseIncidentEditTransaction<Address>(context, incident), IUpdateAddressTransaction {
    private Address _revertDto;
    /// <summary>
    /// TransactionSummary is not overridden, so error notifications for this edit carry the base's
    /// empty summary.
    /// </summary>
    public override string TransactionKey => Value?.Key;
    public override IncidentTransactionType TransactionType => IncidentTransactionType.UpdateAddress;
    protected override void PrepareRevert(Address dto, ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        // When the incident has no location or no address, the snapshot is null and Revert
        // passes null to UpdateFromAddressEditDto.
        _revertDto = incident.Location?.Address?.GetDto();
    }
    protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        incident.UpdateFromAddressEditDto(_revertDto, updateContext);
    }
    protected override Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient, ICadIncidentKey incidentKey, Address dto, CancellationToken token)
        => cadClient.UpdateIncidentAddressAsync(incidentKey, dto.ToCadAddressDto(), token);
    protected override void DisplayUpdate(Address dto, ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        incident.UpdateFromAddressEditDto(dto, updateContext);
    }
}
