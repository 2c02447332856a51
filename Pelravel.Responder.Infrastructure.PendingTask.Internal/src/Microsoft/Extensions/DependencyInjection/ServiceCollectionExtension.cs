/*
 * Registers the pending-task runner factory and the enable conditions it hands to each runner; the
 * session condition also listens to the session as a session-aware component.
 */
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner;
using Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.EnabledConditions;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;

namespace Microsoft.Extensions.DependencyInjection;

public static class ServiceCollectionExtension
{
    public static IServiceCollection AddPendingTaskInfrastructureComponents(this IServiceCollection services)
    {
        services.AddSingleton<IPendingTaskRunnerFactory, PendingTaskRunnerFactory>();
        services.AddSingleton<ITaskRunnerEnableCondition, AvailableCommsTaskRunnerCondition>();
        services.AddSingleton<ITaskRunnerEnableCondition, AvailableNetworkTaskRunnerCondition>();
        services.AddSingleton<ITaskRunnerEnableCondition, ISessionAware, SessionStartedTaskRunnerCondition>();
        return services;
    }
}
