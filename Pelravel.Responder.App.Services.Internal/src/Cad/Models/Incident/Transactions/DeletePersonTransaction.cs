/*
 * Removes an involved person from an incident optimistically. The person disappears from the local
 * view at once and the deletion is sent to the server by key. On failure the copy saved beforehand
 * is put back.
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
public partial class DeletePersonTransaction(ICadContextInternal context, ICadIncidentInternal incident) : BaseIncidentEditTransaction<ICadIncidentInvolvedPerson>(context, incident), IDeletePersonTransaction {
    private Core.GatewayClients.Generated.Streaming.Subject _revertDto;
    /// <summary>
    /// This is null while Value is null.
    /// </summary>
    public override string TransactionKey => Value?.Key;
    public override IncidentTransactionType TransactionType => IncidentTransactionType.DeletePerson;
    public override string TransactionSummary => Value?.GetTransactionSummary(Context);
    protected override void PrepareRevert(ICadIncidentInvolvedPerson dto, ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        // Takes a DTO copy of the person before DisplayUpdate removes it; Revert re-adds the
        // person from this copy.
        _revertDto = dto.GetDto();
    }
    protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        // Re-adds the removed person from the snapshot taken in PrepareRevert, passing false as
        // the third argument.
        incident.AddOrUpdatePerson(_revertDto, updateContext, false);
    }
    protected override Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient, ICadIncidentKey incidentKey, ICadIncidentInvolvedPerson dto, CancellationToken token) 
        => cadClient.DeleteSubjectAsync(incidentKey, dto.Key, token);
    protected override void DisplayUpdate(ICadIncidentInvolvedPerson dto, ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        incident.RemovePerson(dto, updateContext);
    }
}
