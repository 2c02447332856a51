/*
 * Adds an asynchronous update of the active plans from a gateway object. The update takes no
 * cancellation token.
 */
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

public interface ICadActivePlansServiceInternal : ICadActivePlansService
{
    Task UpdateActivePlansAsync(ActivePlans dto);
}
