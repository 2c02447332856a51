/*
 * Adapts the ArcGIS Runtime NMEA data source to the shared UDP base. The base hands in the
 * receiver's blocking stream, which becomes the data source's input. Each reported location that
 * carries a position becomes a GeoLocation and is stored through SetLastKnownLocation, which
 * raises the availability and update events. Start attaches the handlers before starting the data
 * source, and stop detaches them, stops it and then clears the reference, which is guarded by the
 * base Lock.
 */
using System.IO;
using Esri.ArcGISRuntime.Location;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Number;
using Pelravel.Responder.Infrastructure.Util.Streams;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;

public class ArcGisNmeaUdpLocationSource : BaseNmeaUdpLocationSource
{
    private readonly ILogger<ArcGisNmeaUdpLocationSource> _logger;
    private NmeaLocationDataSource? _nmeaParser;

    public ArcGisNmeaUdpLocationSource(ILogger<ArcGisNmeaUdpLocationSource> logger, ITimeProvider timeProvider) : base(
        logger, timeProvider, LocationSourceType.ArcGisNmea)
    {
        _logger = logger;
    }

    private NmeaLocationDataSource? NmeaParser
    {
        get
        {
            lock (Lock) return _nmeaParser;
        }
        set
        {
            lock (Lock) _nmeaParser = value;
        }
    }

    protected override async Task StartParserAsync(BlockingStream stream)
    {
        // The stream creator returns the same receiver stream on every call, and the close
        // callback disposes that stream, so stopping the data source also disposes the stream the
        // receiver writes into.
        var nmeaDataSource = NmeaLocationDataSource.FromStreamCreator(_ => Task.FromResult<Stream>(stream),
            _ =>
            {
                stream.Dispose();
                return Task.CompletedTask;
            });
        // Stored before starting so that StopParserAsync can find and stop the data source even if
        // StartAsync has not finished.
        NmeaParser = nmeaDataSource;
        // Handlers are attached before StartAsync so that no location reported early is missed.
        nmeaDataSource.LocationChanged += NmeaParserOnOnNewPosition;
        nmeaDataSource.HeadingChanged += NmeaParserOnOnNewHeading;
        nmeaDataSource.ErrorChanged += NmeaParserOnOnParserError;
        await nmeaDataSource.StartAsync();
    }


    private void NmeaParserOnOnNewHeading(object? sender, double e)
    {
        _logger.LogInformation($"NmeaParserOnOnNewHeading: {e}");
    }

    private void NmeaParserOnOnParserError(object? sender, Exception ex)
    {
        _logger.LogWarning(ex, "Error received from ArcGisNmeaParser");
    }

    private void NmeaParserOnOnNewPosition(object? sender, Esri.ArcGISRuntime.Location.Location location)
    {
        // Only NmeaLocation updates that carry a position are used; every other update is dropped
        // without logging.
        if (location is NmeaLocation nmeaLocation)
        {
            var position = location.Position;
            if (position != null)
            {
                _logger.LogInformation($"Received NmeaLocation: {nmeaLocation}");
                // GeoCoordinate receives Y then X. Speed, altitude and course pass through
                // NumberSanitiser, while HorizontalAccuracy is cast directly.
                GeoLocation geoLocation = new()
                {
                    CaptureTime = DateTimeOffset.Now,
                    Source = PositionSource.NmeaParser,
                    GeoCoordinate = new GeoCoordinate(position.Y, position.X),
                    Speed = NumberSanitiser.ToSanitizedFloat(nmeaLocation.Velocity),
                    Altitude = NumberSanitiser.ToSanitizedFloat(position.Z),
                    Direction = NumberSanitiser.ToSanitizedFloat(nmeaLocation.Course),
                    HorizontalAccuracy = (float)nmeaLocation.HorizontalAccuracy
                };
                SetLastKnownLocation(geoLocation);
            }
        }
    }

    protected override async Task StopParserAsync()
    {
        // Does nothing if the parser was never started or has already been stopped.
        if (NmeaParser is { } parser)
        {
            parser.LocationChanged -= NmeaParserOnOnNewPosition;
            parser.HeadingChanged -= NmeaParserOnOnNewHeading;
            parser.ErrorChanged -= NmeaParserOnOnParserError;
            await parser.StopAsync();
            NmeaParser = null;
        }
    }
}
