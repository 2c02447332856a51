/*
 * Adds an involved person, given as a streaming Subject, to an incident. The person is shown
 * locally as soon as the transaction starts, and the gateway receives the mapped CAD Subject. If
 * the request fails, the person is removed again by the key captured before display.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Extensions;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Internal.SimpleClient;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Subject = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.Subject;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;

public partial class AddPersonTransaction : BaseIncidentEditTransaction<Subject>, IAddPersonTransaction
{
    public AddPersonTransaction(ICadContextInternal context, ICadIncidentInternal incident)
        : base(context, incident)
    {
    }

    /// <summary>
    /// Returns the key captured in PrepareRevert, so it has no value until a transaction has
    /// started.
    /// </summary>
    public override string Key => _key;

    public override string Summary => Value?.GetTransactionSummary(Context);

    protected override void PrepareRevert(Subject dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        _key = dto.Key;
    }

    protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        incident.RemovePerson(_key, updateContext);
    }

    protected override Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient, ICadIncidentKey incidentKey, 
        Subject dto, CancellationToken token)
    {
        // Context.Mapper converts the streaming Subject alias into the gateway's CAD Subject type
        // before it is sent.
        return cadClient.AddSubjectAsync(incidentKey, Context.Mapper.Map<Core.GatewayClients.Generated.Cad.Subject>(dto), token);
    }

    protected override void DisplayUpdate(Subject dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        incident.AddOrUpdatePerson(dto, updateContext);
    }
}
