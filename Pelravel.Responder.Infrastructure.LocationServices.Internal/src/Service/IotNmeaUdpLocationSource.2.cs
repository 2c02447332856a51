/*
 * Decodes NMEA sentences from a blocking stream with the Iot.Device NmeaParser and turns valid
 * positions into GeoLocations that are passed to SetLastKnownLocation. StartParserAsync builds the
 * parser, subscribes to it and starts decoding, then returns at once. StopParserAsync detaches the
 * handlers and disposes the parser. The parser reference is read and written under the base
 * class's Lock.
 */
using Iot.Device.Nmea0183;
using Iot.Device.Nmea0183.Sentences;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.Util.Number;
using Pelravel.Responder.Infrastructure.Util.Streams;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;

public class IotNmeaUdpLocationSource(
    ILogger<IotNmeaUdpLocationSource> logger, 
    Responder.Infrastructure.System.Timers.ITimeProvider timeProvider) : BaseNmeaUdpLocationSource(logger, timeProvider, LocationSourceType.IotNmea)
{
    private readonly ILogger<IotNmeaUdpLocationSource> _logger = logger;
    private NmeaParser? _nmeaParser;
    private NmeaParser? NmeaParser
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
    
    protected override Task StartParserAsync(BlockingStream stream)
    {
        // The parser reads directly from the blocking stream, and null is passed as its third
        // constructor argument.
        NmeaParser s = new("udp-interface", stream, null);
		
        NmeaParser = s;
        s.OnNewPosition += NmeaParserOnOnNewPosition;
        s.OnParserError += NmeaParserOnOnParserError;
        // StartDecode begins decoding and this method completes immediately rather than waiting on
        // the parser.
        s.StartDecode();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Parser errors are logged only at Trace level and do not change availability.
    /// </summary>
    private void NmeaParserOnOnParserError(NmeaSinkAndSource source, string message, NmeaError errorType)
    {
        _logger.LogTrace($"Error received from NmeaParser, type: {{ErrorType}}, message: {{Message}}", errorType, message);
    }

    private void NmeaParserOnOnNewPosition(Iot.Device.Common.GeographicPosition position, UnitsNet.Angle? track, UnitsNet.Speed? speed)
    {
        // Positions that fail ContainsValidPosition are ignored. No horizontal accuracy is set on
        // fixes from this parser.
        if (position.ContainsValidPosition())
        {
            GeoLocation geoLocation = new GeoLocation
            {
                CaptureTime = DateTimeOffset.Now,
                Source = PositionSource.Satellite,
                GeoCoordinate = new GeoCoordinate(position.Latitude, position.Longitude),
                Speed = (speed?.MetersPerSecond).ToSanitizedFloat(),
                Altitude = ((double?)position.EllipsoidalHeight).ToSanitizedFloat(),
                Direction = (track?.Degrees).ToSanitizedFloat()
            };
            SetLastKnownLocation(geoLocation);
        }
    }

    protected override Task StopParserAsync()
    {
        NmeaParser? current = NmeaParser;
        if(current != null)
        {
            current.OnNewPosition -= NmeaParserOnOnNewPosition;
            current.OnParserError -= NmeaParserOnOnParserError;
            // Handlers are removed before Dispose, and the reference is cleared afterwards so that
            // a repeated stop does nothing.
            current.Dispose();
            NmeaParser = null;
        }
        
        return Task.CompletedTask;
    }
}
