/*
 * Turns NMEA data arriving on a blocking stream into location fixes by way of the ArcGIS Runtime
 * NMEA data source. StartParserAsync wraps the stream in an NmeaLocationDataSource, subscribes to
 * its events and starts it. Only location events with a position become GeoLocations, which are
 * passed to SetLastKnownLocation. Heading and error events are only logged. StopParserAsync
 * detaches the handlers, stops the data source and clears the reference, so it expects
 * StartParserAsync to have run first and is a no-op otherwise.
 */
using Esri.ArcGISRuntime.Location;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.Util.Number;
using Pelravel.Responder.Infrastructure.Util.Streams;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;

#nullable enable

public class ArcGisNmeaUdpLocationSource(
    ILogger<ArcGisNmeaUdpLocationSource> logger, 
    Responder.Infrastructure.System.Timers.ITimeProvider timeProvider) : BaseNmeaUdpLocationSource(logger, timeProvider, LocationSourceType.ArcGis)
{
    private readonly ILogger<ArcGisNmeaUdpLocationSource> _logger = logger;

    /// <summary>
    /// Holds the running data source between start and stop; it is read and written only under the
    /// base class's shared Lock.
    /// </summary>
    private NmeaLocationDataSource? _nmeaParser;
    private NmeaLocationDataSource? NmeaParser
    {
        get
        {
            lock (Lock)
            {
                return _nmeaParser;
            }
        }
        set
        {
            lock (Lock)
            {
                _nmeaParser = value;
            }
        }
    }

    protected override async Task StartParserAsync(BlockingStream stream)
    {
        // The first callback hands the blocking stream to the data source when it opens, and the
        // second disposes that stream when the data source closes it.
        NmeaLocationDataSource s = NmeaLocationDataSource.FromStreamCreator(
            _ => Task.FromResult(stream as global::System.IO.Stream), 
            _ =>
            {
                stream.Dispose();
                return Task.CompletedTask;
            });
        
        NmeaParser = s;
        // Handlers are attached before StartAsync so that no event raised while starting is
        // missed.
        s.LocationChanged += NmeaParserOnOnNewPosition;
        s.HeadingChanged += NmeaParserOnOnNewHeading;
        s.ErrorChanged += NmeaParserOnOnParserError;
        await s.StartAsync();
    }

    private void NmeaParserOnOnNewHeading(object? sender, double e)
    {
        _logger.LogInformation($"NmeaParserOnOnNewHeading: {e}");
    }

    private void NmeaParserOnOnParserError(object? sender, Exception ex)
    {
        _logger.LogWarning(ex, $"Error received from ArcGisNmeaParser");
    }

    private void NmeaParserOnOnNewPosition(object? sender, Esri.ArcGISRuntime.Location.Location location)
    {
        // Locations that are not NmeaLocation, or that have no Position, are dropped without
        // updating the last known location.
        if (location is NmeaLocation nmea
            && location.Position is {} position)
        {
            _logger.LogInformation($"Received NmeaLocation: {nmea}");
            // Position.Y is passed as latitude and Position.X as longitude, following the map
            // point's axis order.
            GeoLocation geoLocation = new()
            {
                CaptureTime = DateTimeOffset.Now,
                Source = PositionSource.Satellite,
                GeoCoordinate = new GeoCoordinate(position.Y, position.X),
                Speed = ((double?)nmea.Velocity).ToSanitizedFloat(),
                Altitude = ((double?)position.Z).ToSanitizedFloat(),
                Direction = ((double?)nmea.Course).ToSanitizedFloat(),
                HorizontalAccuracy = (float)nmea.HorizontalAccuracy
            };
            SetLastKnownLocation(geoLocation);
        }
    }

    protected override async Task StopParserAsync()
    {
        // The current parser is read once, so a concurrent clear cannot change it between the null
        // check and the unsubscribes.
        NmeaLocationDataSource? current = NmeaParser;
        if(current != null)
        {
            // Handlers are removed before StopAsync so that nothing raised during shutdown reaches
            // this instance.
            current.LocationChanged -= NmeaParserOnOnNewPosition;
            current.HeadingChanged -= NmeaParserOnOnNewHeading;
            current.ErrorChanged -= NmeaParserOnOnParserError;
            await current.StopAsync();
            NmeaParser = null;
        }
    }
}
