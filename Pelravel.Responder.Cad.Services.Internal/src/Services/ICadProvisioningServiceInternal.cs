/*
 * Internal provisioning service that is also a server provisioning component. It updates
 * provisioning from a CADProvisioningV2, the same type ISimpleCadClient.GetProvisioningAsync
 * returns.
 */
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.Configuration.Models.Base;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Cad.Services.Internal.Provisioning;

namespace Pelravel.Responder.Cad.Services.Internal.Services;

public interface ICadProvisioningServiceInternal : ICadProvisioningService, IServerProvisioningComponent
{
    Task UpdateProvisioningAsync(CADProvisioningV2 dto, CancellationToken cancellationToken);
}
