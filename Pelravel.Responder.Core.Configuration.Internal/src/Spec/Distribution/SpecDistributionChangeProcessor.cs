using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.Configuration.Internal.Spec.Distribution;

/// <summary>
/// This receives a notification that the agency spec has changed. In this case, the notification
/// doesn't include the change itself, so we need to download the spec from the gateway.
/// </summary>
public class SpecDistributionChangeProcessor : BaseIgnoreChangeDistributionChangeProcessor
{
    private readonly ISpecService _specService;

    public SpecDistributionChangeProcessor(
        ILogger<SpecDistributionChangeProcessor> logger,
        ISpecService specService)
        : base(logger, ResourceType.Spec, ItemType.AgencySpec)
    {
        _specService = specService;
    }

    protected override Task UpdateModelAsync(CancellationToken cancellationToken)
    {
        return _specService.DownloadAsync(cancellationToken);
    }
}
