/*
 * Fetches the full CAD provisioning document and passes it to the internal provisioning service.
 * The constructor binds this processor to the CadProvisioning resource and item types. The two
 * overrides supply the download step and the apply step that the base class expects.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.SimpleClient;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Cad.Distribution
{
    public class CadProvisioningDistributionChangeProcessor
        : BaseSingletonDownloadDistributionChangeProcessor<CADProvisioningV2>
    {
        private readonly ICadProvisioningServiceInternal _provisioningService;
        private readonly ISimpleCadClient _client;

        /// <summary>
        /// CadProvisioning is passed as both the resource type and the item type, so only
        /// provisioning notices reach this processor.
        /// </summary>
        public CadProvisioningDistributionChangeProcessor(ILogger<CadProvisioningDistributionChangeProcessor> logger,
            ICadProvisioningServiceInternal provisioningService, ISimpleCadClient client) 
            : base(logger, ResourceType.CadProvisioning, ItemType.CadConfiguration)
        {
            _provisioningService = provisioningService;
            _client = client;
        }

        protected override Task<CADProvisioningV2?> DownloadDtoAsync(CancellationToken cancellationToken)
        {
            // Downloads the complete provisioning document. The nullable return type allows the
            // client to yield nothing.
            return _client.GetProvisioningAsync(cancellationToken);
        }

        protected override Task UpdateModelAsync(CADProvisioningV2 dto, CancellationToken cancellationToken)
        {
            // Passes the cancellation token through, so a cancelled update can stop inside the
            // provisioning service.
            return _provisioningService.UpdateProvisioningAsync(dto, cancellationToken);
        }
    }
}
