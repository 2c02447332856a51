/*
 * Handles CAD configuration changes by downloading the full provisioning document and handing it
 * to the internal provisioning service. Like the current-session processor, it builds on the
 * singleton download base class. The change notice supplies no data used here, because the
 * download step takes only a cancellation token. No log-scope overrides are given.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Internal.SimpleClient;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Cad.Services.Internal.Distribution;

/// <summary>
/// Distribution change processor for CAD provisioning changes.
/// </summary>
/// <inheritdoc />
public class CadProvisioningDistributionChangeProcessor(
    ILogger<CadProvisioningDistributionChangeProcessor> logger,
    ICadProvisioningServiceInternal provisioningService,
    ISimpleCadClient client)
    : BaseSingletonDownloadDistributionChangeProcessor<CADProvisioningV2>(
        logger, ResourceType.CadConfiguration, ItemType.CadProvisioning)
{
    private readonly ICadProvisioningServiceInternal _provisioningService = provisioningService;
    private readonly ISimpleCadClient _client = client;

    /// <summary>
    /// Fetches the whole provisioning document on every change, whatever the change details hold.
    /// </summary>
    protected override Task<CADProvisioningV2> DownloadDtoAsync(CancellationToken cancellationToken)
    {
        return _client.GetProvisioningAsync(cancellationToken);
    }

    /// <summary>
    /// Hands the downloaded document to the provisioning service, which applies it to the model.
    /// </summary>
    protected override Task UpdateModelAsync(CADProvisioningV2 dto, CancellationToken cancellationToken)
    {
        return _provisioningService.UpdateProvisioningAsync(dto, cancellationToken);
    }
}
