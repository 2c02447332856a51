/*
 * Fetches the current active CAD plans and passes them to the internal active-plans service. The
 * constructor ties this processor to the CadActivePlans resource and item types. The two overrides
 * supply the download step and the apply step that the base class expects.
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
    public class CadActivePlansDistributionChangeProcessor : BaseSingletonDownloadDistributionChangeProcessor<ActivePlans>
    {
        private readonly ISimpleCadClient _client;
        private readonly ICadActivePlansServiceInternal _activePlansService;

        /// <summary>
        /// CadActivePlans is passed as both the resource type and the item type, so this processor
        /// is bound to active-plan change notices.
        /// </summary>
        public CadActivePlansDistributionChangeProcessor(ILogger<CadActivePlansDistributionChangeProcessor> logger, 
            ISimpleCadClient client, ICadActivePlansServiceInternal activePlansService) 
            : base(logger, ResourceType.CadActivePlans, ItemType.CadActivePlans)
        {
            _client = client;
            _activePlansService = activePlansService;
        }

        protected override Task<ActivePlans?> DownloadDtoAsync(CancellationToken cancellationToken)
        {
            // Downloads the whole active-plans document rather than a delta. The nullable return
            // type allows the client to yield no plans.
            return _client.GetActivePlansAsync(cancellationToken);
        }

        protected override Task UpdateModelAsync(ActivePlans dto, CancellationToken cancellationToken)
        {
            // Applies the downloaded plans through the internal active-plans service.
            return _activePlansService.UpdateActivePlansAsync(dto);
        }
    }
}
