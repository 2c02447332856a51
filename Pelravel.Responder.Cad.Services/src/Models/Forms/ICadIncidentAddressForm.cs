/*
 * Incident address form whose DTO is the streaming Address type, with the address entry exposed as
 * an IAddressField.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Models.Forms;

public interface ICadIncidentAddressForm : ICadForm<Address>
{
    IAddressField AddressField { get; }
}
