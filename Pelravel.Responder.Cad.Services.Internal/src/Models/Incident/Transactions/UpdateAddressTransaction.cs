/*
 * Changes an incident's address as a transaction. PrepareRevert snapshots the current address into
 * the base's _revertDto, DisplayUpdate applies the new address to the local incident, and Revert
 * applies the snapshot through the same method. SendUpdateToServerAsync maps the address before
 * sending it.
 */
using System.Threading;
using System.Threading.Tasks;

using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Internal.SimpleClient;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Incident.Transactions;

#nullable disable

public class UpdateAddressTransaction : BaseIncidentEditTransaction<Address>, IUpdateAddressTransaction
{
    public UpdateAddressTransaction(ICadContextInternal context, ICadIncidentInternal incident) : base(context, incident) { }

    /// <summary>
    /// Takes the key of the address being edited, and is null while Value is null.
    /// </summary>
    public override string Key => Value?.Key;

    protected override void PrepareRevert(Address dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        // The snapshot is null when the incident has no location or no address. The incoming dto
        // is not consulted.
        _revertDto = incident.Location?.Address?.GetDto();
    }

    protected override void Revert(ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        incident.UpdateFromAddressEditDto(_revertDto, updateContext);
    }

    /// <summary>
    /// The Address parameter is the streaming model, so Context.Mapper converts it to the gateway's
    /// Cad Address, which the client call takes.
    /// </summary>
    protected override Task<string> SendUpdateToServerAsync(ISimpleCadClient cadClient, ICadIncidentKey incidentKey, Address dto, CancellationToken token) =>
        cadClient.UpdateIncidentAddressAsync(incidentKey, Context.Mapper.Map<Core.GatewayClients.Generated.Cad.Address>(dto), token);

    protected override void DisplayUpdate(Address dto, ICadIncidentInternal incident, ICadUpdateContext updateContext)
    {
        incident.UpdateFromAddressEditDto(dto, updateContext);
    }
}
