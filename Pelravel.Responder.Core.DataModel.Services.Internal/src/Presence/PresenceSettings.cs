/*
 * Holds the task runner settings of the presence update sender; the property starts with a
 * default-constructed config, so it is not null.
 */
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Presence;

public class PresenceSettings
{
    public AppSettingsTaskRunnerConfig SendRunner { get; } = new();
}
