/*
 * The service that queues the stored log files for upload; it works from its own events and is
 * registered to be created at start-up.
 */
namespace Pelravel.Responder.Core.Logging.Internal.Upload.LogSender
{
    public interface ILogUploadService
    {
    }
}
