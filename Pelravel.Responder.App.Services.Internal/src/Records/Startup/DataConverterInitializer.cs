/*
 * At startup, logs a message and runs one conversion of a one-meter Length on a thread-pool
 * thread, then logs the text result. The returned task completes when that run ends.
 */
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Units;

namespace Pelravel.Responder.App.Services.Internal.Records.Startup;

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
            // The converted value is only logged and is not kept.
            var length = new Length(1, Length.UnitType.Meters);
            _logger.LogInformation("Test conversion: {length}", length.ToStringMeters());
        });
    }
}
