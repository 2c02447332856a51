/*
 * Supplies the shared UDP listening for NMEA sources. StartAsync creates an NmeaUdpReceiver on
 * ListenPort, passes its stream to the subclass parser and only then starts receiving. StopAsync
 * stops the parser first and the receiver second. Changing ListenPort while a receiver exists
 * restarts the whole chain. The receiver and port fields are guarded by the base Lock.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Streams;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;

public abstract class BaseNmeaUdpLocationSource : BaseLocationSource, INmeaLocationSource
{
    // IANA-registered default port for NMEA0183 over UDP streaming
    // See https://en.wikipedia.org/wiki/NMEA_0183 for more info.
    private const int DefaultListenPort = 10110;
    private readonly ILogger<BaseNmeaUdpLocationSource> _logger;
    private NmeaUdpReceiver? _receiver;

    public BaseNmeaUdpLocationSource(
        ILogger<BaseNmeaUdpLocationSource> logger,
        ITimeProvider timeProvider,
        LocationSourceType locationSourceType) : base(logger, timeProvider, locationSourceType)
    {
        _logger = logger;
    }

    private NmeaUdpReceiver? Receiver
    {
        get
        {
            lock (Lock) return _receiver;
        }
        set
        {
            lock (Lock) _receiver = value;
        }
    }

    public bool HasReceivedData => Receiver?.HasReceivedData ?? false;

    private int _listenPort = DefaultListenPort;

    public int ListenPort
    {
        get
        {
            lock (Lock) return _listenPort;
        }
        set
        {
            var restart = false;
            lock (Lock)
            {
                if (_listenPort != value)
                {
                    _listenPort = value;
                    // A restart is triggered only if the port actually changed and a receiver
                    // currently exists.
                    restart = _receiver != null;
                }
            }

            if (restart)
            {
                // The restart is not awaited, so the setter returns before the receiver on the new
                // port is listening.
                _ = RestartAsync().ContinueWith(
                    t => _logger.LogError(t.Exception, "Restarting NMEA UDP source on port {Port} failed", value),
                    TaskContinuationOptions.OnlyOnFaulted);
            }
        }
    }

    protected abstract Task StartParserAsync(BlockingStream source);

    protected abstract Task StopParserAsync();

    private async Task RestartAsync()
    {
        await StopAsync();
        await StartAsync();
    }

    public override async Task StartAsync()
    {
        NmeaUdpReceiver receiver;
        lock (Lock)
        {
            receiver = new NmeaUdpReceiver(_logger, ListenPort);
            Receiver = receiver;
        }

        // The parser is attached to the stream before StartReceive, so it is already reading when
        // data starts to flow.
        await StartParserAsync(receiver.Stream);

        receiver.StartReceive();
        return;
    }

    public override async Task StopAsync()
    {
        // The parser is stopped before the receiver, then the reference is cleared; calling it
        // when never started only runs the subclass stop, which itself checks for a parser.
        await StopParserAsync();
        Receiver?.StopReceive();
        Receiver = null;
    }
}
