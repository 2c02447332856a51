/*
 * Registers the distribution part: the settings of the "Distribution" section (the distribution
 * client's base address and the retry backoff), the pending items and their repositories, the
 * change, index and batch services, the liveness check that the comms status poller calls, and
 * the two required components that start the job: the service that takes the changes pushed on
 * the stream, and the retrier. The processors come from the parts that own the resources.
 */
using Pelravel.Responder.Core.Distribution.Internal.Context;
using Pelravel.Responder.Core.Distribution.Internal.Models.Item;
using Pelravel.Responder.Core.Distribution.Internal.Repositories;
using Pelravel.Responder.Core.Distribution.Internal.Services;
using Pelravel.Responder.Core.Distribution.Internal.Services.Changes;
using Pelravel.Responder.Core.Distribution.Internal.Services.Indexes;
using Pelravel.Responder.Core.Distribution.Internal.Status;
using Pelravel.Responder.Core.Distribution.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Distribution;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddDistributionComponents(this IServiceCollection services)
    {
        services.AddOptions<DistributionSettings>().BindConfiguration("Distribution");
        services.AddBaseAddressConfig<IDistributionClient, DistributionSettings>(settings => settings.BaseUrl);

        services.AddSingleton<IDistributionChangesRepository, DistributionChangesRepository>();
        services.AddSingleton<IDistributionIndexRepository, DistributionIndexRepository>();
        services.AddSingleton<IDistributionItemFactory, DistributionItemFactory>();
        services.AddSingleton<IPendingDistributionItems, IDistributionStatusService, PendingDistributionItems>();

        services.AddSingleton<IDistributionBatchRunner, DistributionBatchRunner>();
        services.AddSingleton<IDistributionChangeService, ISessionAware, DistributionChangeService>();
        services.AddSingleton<IDistributionIndexService, IDistributionLatestIndexService, ISessionAware, DistributionIndexService>();

        services.AddSingleton<IConnectionChecker, DistributionConnectionChecker>();
        services.AddSingleton<IRequiredComponent, DistributionService>();
        services.AddSingleton<IRequiredComponent, DistributionRetrier>();
        return services;
    }
}
