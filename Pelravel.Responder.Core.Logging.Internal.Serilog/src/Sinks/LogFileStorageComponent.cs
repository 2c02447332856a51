/*
 * Starts the log file once global storage has loaded, in the folder the log upload reads.
 */
using Pelravel.Responder.Infrastructure.Storage.Manager;

namespace Pelravel.Responder.Core.Logging.Internal.Serilog.Sinks;

public class LogFileStorageComponent(LogFileSink logFileSink, IStorageLocationManager storageLocationManager)
    : IGlobalStorageComponent
{
    public Task LoadGlobalStorageAsync()
    {
        logFileSink.Start(storageLocationManager.CreateAppDataSubDirectory("Global/Logs"));
        return Task.CompletedTask;
    }
}
