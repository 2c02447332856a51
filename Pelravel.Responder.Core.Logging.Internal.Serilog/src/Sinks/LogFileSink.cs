/*
 * The program's log file: events in compact JSON, one a line, in Global/Logs/log<date>.json under
 * the app data folder, a new file each day, each file encrypted for the Global scope as the log
 * upload reads it. The folder and the keys come from storage, so events logged before global
 * storage has loaded are held in memory and written, in order, when the file is started.
 */
using System.IO;
using System.Text;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Logging;
using Serilog;
using Serilog.Configuration;
using Serilog.Core;
using Serilog.Events;
using Serilog.Formatting.Compact;
using Serilog.Sinks.File;

namespace Pelravel.Responder.Core.Logging.Internal.Serilog.Sinks;

public class LogFileSink : ILogEventSink, IDisposable
{
    private readonly Lock _lock = new();
    private readonly List<LogEvent> _heldEvents = [];
    private ILogEventSink? _fileSink;

    public void Emit(LogEvent logEvent)
    {
        using var _ = _lock.EnterScope();
        if (_fileSink == null)
        {
            _heldEvents.Add(logEvent);
        }
        else
        {
            _fileSink.Emit(logEvent);
        }
    }

    /// <summary>
    /// Starts the file in the folder, then writes the events held so far.
    /// </summary>
    public void Start(string directory)
    {
        using var _ = _lock.EnterScope();
        _fileSink ??= LoggerSinkConfiguration.CreateSink(sink => sink.File(new CompactJsonFormatter(),
            Path.Combine(directory, "log.json"), rollingInterval: RollingInterval.Day, hooks: new EncryptingHooks()));
        _heldEvents.ForEach(_fileSink.Emit);
        _heldEvents.Clear();
    }

    /// <summary>
    /// Closes the file; both the logger and the container that created this sink dispose it.
    /// </summary>
    public void Dispose()
    {
        using var _ = _lock.EnterScope();
        (_fileSink as IDisposable)?.Dispose();
        _fileSink = null;
    }

    /// <summary>
    /// Wraps each file as it opens in the stream encryption that storage hands to logging.
    /// </summary>
    private sealed class EncryptingHooks : FileLifecycleHooks
    {
        public override Stream OnFileOpened(Stream underlyingStream, Encoding encoding)
        {
            return LoggingStreamEncryption.Get()
                .CreateEncryptingStream(underlyingStream, EncryptedContentType.Logs, RepositoryScope.Global);
        }
    }
}
