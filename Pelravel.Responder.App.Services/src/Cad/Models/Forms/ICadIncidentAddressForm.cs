/*
 * CAD form over a streaming Address record, exposing the address field it edits.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Cad.Models.Forms
{
    public interface ICadIncidentAddressForm : ICadForm<Address>
    {
        IAddressField AddressField { get; }
    }
}
