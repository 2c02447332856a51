/*
 * Creates an involved-person form for an incident. The subject is optional and defaults to null,
 * so the form can be built with or without one.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public interface IPersonFormFactoryInternal
{
    ICadInvolvedPersonForm CreatePersonForm(ICadIncident incident, Subject subject = null);
}
