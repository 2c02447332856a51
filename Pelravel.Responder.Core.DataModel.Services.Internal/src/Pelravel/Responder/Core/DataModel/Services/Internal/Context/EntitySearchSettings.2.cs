/*
 * Options holding the task runner config that builds the shared entity search runner.
 */
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Context
{
    public class EntitySearchSettings
    {
        public AppSettingsTaskRunnerConfig RmsSearchRunner { get; } = new();
    }
}
