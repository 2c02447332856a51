/*
 * Adds a person to an incident as an edit transaction. The subject is shown at once on the local
 * incident. Its key is captured so that a revert can remove that person again. The subject is
 * converted to the client's DTO before it is sent.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Transactions;
using Pelravel.Responder.App.Services.Internal.Cad.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Extensions;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Incident.Transactions;

public partial class AddPersonTransaction : BaseIncidentEditTransaction<Subject>, IAddPersonTransaction
{
    private string _key;
    public AddPersonTransaction(ICadContextInternal context, ICadIncidentInternal incident) : base(context, incident)
    {
    }

    /// <summary>
    /// Returns the key captured in PrepareRevert, so it reflects the most recently prepared
    /// subject.
    /// </summary>
    public override string TransactionKey => _key;
    
    public override IncidentTransactionType TransactionType => IncidentTransactionType.AddPerson;
    
    /// <summary>
    /// Null when no value is set, because of the null-conditional call.
    /// </summary>
    public override string TransactionSummary => Value?.GetTransactionSummary(Context);

    protected override void PrepareRevert(Subject dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        // Revert depends on this step having run first, because it removes the person by this
        // stored key.
        _key = dto.Key;
    }

    protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        // Undoes DisplayUpdate by removing the person with the key captured earlier.
        incident.RemovePerson(_key, updateContext);
    }

    protected override Task<string> SendUpdateToServerAsync(Pelravel.Responder.App.Services.Internal.Cad.SimpleClient.ISimpleCadClient cadClient, ICadIncidentKey incidentKey, Subject dto,
        CancellationToken token)
    {
        // Converts the subject with ToCadSubjectDto, and passes the string the client returns back
        // to the base class.
        return cadClient.AddSubjectAsync(incidentKey, dto.ToCadSubjectDto(), token);
    }

    protected override void DisplayUpdate(Subject dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
    { 
        // Shows the person locally before the server confirms, which is why a revert has to remove
        // it.
        incident.AddOrUpdatePerson(dto, updateContext, true);
    }
}
