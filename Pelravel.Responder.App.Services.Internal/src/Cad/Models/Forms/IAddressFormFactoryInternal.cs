/*
 * Creates the incident address form for the incident passed in. That incident is the factory's
 * only input.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Incident;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public interface IAddressFormFactoryInternal
{
    ICadIncidentAddressForm CreateAddressForm(ICadIncident incident);
}
