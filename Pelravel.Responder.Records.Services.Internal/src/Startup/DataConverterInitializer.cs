/*
 * A startup hook that, on a thread-pool task, logs an initialization message. It then converts a
 * length of one foot into a meters string and logs that as well, so the Length unit conversion
 * runs once at startup.
 */
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Units;

namespace Pelravel.Responder.Records.Services.Internal.Startup;

public class DataConverterInitializer : IStartupAware
{
    private readonly ILogger<DataConverterInitializer> _logger;

    public DataConverterInitializer(ILogger<DataConverterInitializer> logger)
    {
        _logger = logger;
    }

    public Task StartupAsync()
    {
        return Task.Run(() =>
        {
            _logger.LogInformation("Initializing data converters");

            // One foot is 0.3048 meters, and the exact text that is logged depends on
            // ToStringMeters.
            var length = new Length(1.0, Length.UnitType.Feet);
            _logger.LogInformation("Test conversion: {length}", length.ToStringMeters());
        });
    }
}
