/*
 * Shares UDP listening among the NMEA location sources, and each subclass supplies its own parser.
 * StartAsync creates a receiver on the current ListenPort and stores it. It then hands the
 * receiver's stream to the subclass parser and only after that starts receiving. StopAsync stops
 * the parser before the receiver and then drops the reference. Setting a different port while a
 * receiver exists runs a stop followed by a start. The receiver and port fields are read and
 * written under the base class Lock.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.Util.Streams;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;

public abstract class BaseNmeaUdpLocationSource(
    ILogger<BaseNmeaUdpLocationSource> logger,
    Responder.Infrastructure.System.Timers.ITimeProvider timeProvider,
    LocationSourceType locationSourceType)
    : BaseLocationSource(logger, timeProvider, locationSourceType), INmeaLocationSource
{
    /// <summary>
    /// Kept so that restart failures can be logged, and passed on to each receiver.
    /// </summary>
    private readonly ILogger<BaseNmeaUdpLocationSource> _logger = logger;

    /// <summary>
    /// This port is used until ListenPort is given another value.
    /// </summary>
    private const int DefaultListenPort = 10110;
    
    private NmeaUdpReceiver? _receiver;
    private NmeaUdpReceiver? Receiver
    {
        get
        {
            lock (Lock)
            {
                return _receiver;
            }
        }
        set
        {
            lock (Lock)
            {
                _receiver = value;
            }
        }
    }

    /// <summary>
    /// Gives false while no receiver exists, that is before the first start or after a stop.
    /// </summary>
    public bool HasReceivedData => Receiver?.HasReceivedData ?? false;
    
    private int _listenPort = DefaultListenPort;
    public int ListenPort
    {
        get
        {
            lock (Lock)
            {
                return _listenPort;
            }
        }
        set
        {
            bool restart = false;
            lock (Lock)
            {
                if (_listenPort != value)
                {
                    _listenPort = value;
                    // When no receiver exists, the new port is only stored and is picked up by the
                    // next StartAsync.
                    restart = _receiver != null;
                }
            }
            
            if (restart)
            {
                // The restart is not awaited, so the setter returns before the new port is
                // listening. A failure only reaches the log.
                _ = RestartAsync().ContinueWith(
                    t => _logger.LogError(t.Exception, "Restarting NMEA UDP source on port {Port} failed", value),
                    TaskContinuationOptions.OnlyOnFaulted);
            }
        }
    }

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

        // The parser is attached before StartReceive so that it is already reading when data
        // begins to arrive.
        await StartParserAsync(receiver.Stream);
        
        receiver.StartReceive();
    }

    public override async Task StopAsync()
    {
        // The parser stops first, while its stream still has a receiver behind it.
        await StopParserAsync();
        
        Receiver?.StopReceive();
        Receiver = null;
    }

    protected abstract Task StartParserAsync(BlockingStream source);
    protected abstract Task StopParserAsync();
}
