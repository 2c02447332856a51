/*
 * Holds the task runner settings used for RMS searches; the property starts with a
 * default-constructed config, so it is not null.
 */
using Microsoft.Extensions.Options;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Context;

public class EntitySearchSettings
{
    public AppSettingsTaskRunnerConfig RmsSearchRunner { get; } = new();
}
