/*
 * Wraps Serilog's static logger so callers flush and close it through ILoggingService.
 */
using Pelravel.Responder.Infrastructure.Logging;
using Serilog;

namespace Infrastructure.Logging.Internal;

public class LoggingService : ILoggingService
{
    public void FlushAndCloseLogging()
    {
        Log.CloseAndFlush();
    }
}
