/*
 * Changes an incident's type details as a transaction. Before the change, the whole incident is
 * snapshotted as an edit dto. Both the new details and that snapshot are applied through
 * UpdateFromIncidentEditDto, and the server call takes the dto without mapping.
 */
using System.Threading;
using System.Threading.Tasks;

using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Internal.SimpleClient;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;

#nullable disable

public class UpdateDetailsTransaction : BaseIncidentEditTransaction<IncidentTypeUpdate>, IUpdateDetailsTransaction
{
    public UpdateDetailsTransaction(ICadContextInternal context, ICadIncidentInternal incident) : base(context, incident) { }

    /// <summary>
    /// A fixed key that does not depend on Value, unlike the item keys used by the address, person
    /// and vehicle transactions.
    /// </summary>
    public override string Key => "UpdateDetails";

    protected override void PrepareRevert(IncidentTypeUpdate dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        // The snapshot comes from the incident itself, not from dto, so reverting restores the
        // incident as ToIncidentEditDto captured it.
        _revertDto = incident.ToIncidentEditDto();
    }

    protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        incident.UpdateFromIncidentEditDto(_revertDto, updateContext);
    }

    /// <summary>
    /// No mapping is needed because IncidentTypeUpdate already comes from the gateway's Cad
    /// namespace, which the client accepts directly.
    /// </summary>
    protected override Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient, ICadIncidentKey incidentKey, IncidentTypeUpdate dto, CancellationToken token)  =>
        cadClient.UpdateIncidentTypeAsync(incidentKey, dto, token);

    protected override void DisplayUpdate(IncidentTypeUpdate dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        incident.UpdateFromIncidentEditDto(dto, updateContext);
    }
}
