/*
 * Creates an involved-person form on an incident. The Subject argument is optional and defaults to
 * null.
 */
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public interface IPersonFormFactoryInternal
{
    ICadInvolvedPersonForm CreatePersonForm(ICadIncident incident, Subject? subject = null);
}
