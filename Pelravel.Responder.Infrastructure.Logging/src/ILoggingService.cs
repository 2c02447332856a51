/*
 * Contract for a logging backend that can flush pending entries and shut down.
 */
namespace Pelravel.Responder.Infrastructure.Logging {
    public interface ILoggingService {
        void FlushAndCloseLogging();
    }
}
