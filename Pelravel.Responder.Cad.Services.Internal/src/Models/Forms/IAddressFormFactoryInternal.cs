/*
 * Builds an address form for an existing incident, passed through its public interface.
 */
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public interface IAddressFormFactoryInternal
{
    ICadIncidentAddressForm CreateAddressForm(ICadIncident incident);
}
