/*
 * Edits an existing involved person optimistically. The current version of the person with the
 * same key is snapshotted, and the edited Subject is shown through AddOrUpdatePerson and sent to
 * the server. On failure the snapshot is written back.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.Services.Internal.Cad.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Transactions;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.SimpleClient;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions;
public partial class UpdatePersonTransaction(ICadContextInternal context, ICadIncidentInternal incident) : BaseIncidentEditTransaction<Subject>(context, incident), IUpdatePersonTransactionInternal {
    private Subject? _revertDto;
    public override string TransactionKey => Value?.Key;
    public override IncidentTransactionType TransactionType => IncidentTransactionType.UpdatePerson;
    public override string TransactionSummary => Value?.GetTransactionSummary(Context);
    protected override void PrepareRevert(Subject dto, ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        // Looks the person up by key among the incident's involved people; if keys repeat, the
        // first match wins. When there is no match, the snapshot stays null.
        var subject = incident.InvolvedPeople.Values.FirstOrDefault(x => x.Key == dto.Key);
        _revertDto = subject?.GetDto();
    }
    protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        // A null snapshot means no earlier version was found, so nothing is restored and the
        // person shown by DisplayUpdate stays in place.
        if (_revertDto != null) {
            incident.AddOrUpdatePerson(_revertDto, updateContext, false);
        }
    }
    protected override Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient, ICadIncidentKey incidentKey, Subject dto, CancellationToken token) 
        => cadClient.UpdateSubjectAsync(incidentKey, dto.ToCadSubjectDto(), token);
    protected override void DisplayUpdate(Subject dto, ICadIncidentInternal incident, ICadUpdateContext updateContext) {
        // This call omits the third argument that Revert sets to false.
        incident.AddOrUpdatePerson(dto, updateContext);
    }
}
