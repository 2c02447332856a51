/*
 * Provisioning service that is also a server provisioning component. It can be updated
 * asynchronously, with cancellation, from a CADProvisioningV2 object.
 */
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

public interface ICadProvisioningServiceInternal : ICadProvisioningService, IServerProvisioningComponent
{
    Task UpdateProvisioningAsync(CADProvisioningV2 dto, CancellationToken cancellationToken);
}
