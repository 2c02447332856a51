/*
 * Preference settings whose save-runner config is created with the object and can be edited but
 * never replaced.
 */
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Core.Preferences.Internal.Context
{
    public class PreferencesSettings
    {
        public AppSettingsTaskRunnerConfig SaveRunner { get; } = new();
    }
}
