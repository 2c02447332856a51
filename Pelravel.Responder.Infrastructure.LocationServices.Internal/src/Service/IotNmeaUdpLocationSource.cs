/*
 * Decodes NMEA 0183 with the Iot.Device parser reading the receiver's stream. Valid GGA and GSA
 * sentences only refresh a cached HDOP value with a timestamp. Valid RMC sentences produce
 * positions and combine them with that HDOP, when it is under one minute old, to estimate
 * horizontal accuracy. The resulting GeoLocation is stored through the base SetLastKnownLocation.
 * Stop detaches the handlers and disposes the parser.
 */
using Iot.Device.Common;
using Iot.Device.Nmea0183;
using Iot.Device.Nmea0183.Sentences;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.LocationServices.Internal.Service.Models;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Number;
using Pelravel.Responder.Infrastructure.Util.Streams;
using UnitsNet;

namespace Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;

public class IotNmeaUdpLocationSource : BaseNmeaUdpLocationSource
{
    private readonly ILogger<IotNmeaUdpLocationSource> _logger;
    // Maximum age of the HDOP sentence we'll use to calculate the horizontal accuracy.
    private readonly TimeSpan _maxHdopAge = TimeSpan.FromMinutes(1);
    /// <summary>
    /// GGA sets the timestamp from the sentence's own DateTime, while GSA uses TimeProvider local
    /// time. The age check later compares both against TimeProvider.
    /// </summary>
    private HdopInformation? _lastHdop;
    private NmeaParser? _nmeaParser;

    public IotNmeaUdpLocationSource(ILogger<IotNmeaUdpLocationSource> logger, ITimeProvider timeProvider) : base(
        logger, timeProvider, LocationSourceType.IotNmea)
    {
        _logger = logger;
    }

    private NmeaParser? NmeaParser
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

    protected override Task StartParserAsync(BlockingStream stream)
    {
        NmeaParser parser = new("udp-interface", stream, null);
        NmeaParser = parser;
        parser.OnNewSequence += NmeaParserOnNewSequence;
        parser.OnParserError += NmeaParserOnOnParserError;
        // No decoding is awaited here; the method returns a completed task once decoding has been
        // started.
        parser.StartDecode();

        return Task.CompletedTask;
    }

    private void NmeaParserOnNewSequence(NmeaSinkAndSource source, NmeaSentence sentence)
    {
        switch (sentence)
        {
            case GlobalPositioningSystemFixData gpggaSentence:
                // An invalid GGA keeps the previous cached HDOP.
                if (!sentence.Valid) return;
                _lastHdop = new HdopInformation()
                {
                    Hdop = gpggaSentence.Hdop, DateTime = sentence.DateTime
                };
                break;

            case RecommendedMinimumNavigationInformation rmcSentence:
                if (!sentence.Valid) return;
                UpdatePositionAndMovement(rmcSentence.Position, rmcSentence.TrackMadeGoodInDegreesTrue, rmcSentence.SpeedOverGround);
                break;

            case RawSentence rawSentence:
                // GSA is matched by its sentence id on a RawSentence and parsed separately from
                // its readable content.
                if (rawSentence.SentenceId.Id == "GSA" && rawSentence.Valid)
                {
                    ParseGsaSentence(rawSentence);
                }
                break;
            default:
                // All other sentence types are ignored.
                return;
        }
    }

    private void ParseGsaSentence(RawSentence rawSentence)
    {
        // If the GSA cannot be parsed, the cached HDOP stays unchanged.
        if (GsaSentence.TryParse(rawSentence.ToReadableContent(), out var gsaSentence))
        {
            _lastHdop = new HdopInformation
            {
                Hdop = gsaSentence.Hdop,
                DateTime = TimeProvider.GetLocalNow()
            };
        }
    }

    private void NmeaParserOnOnParserError(NmeaSinkAndSource source, string message, NmeaError errorType)
    {
        // Parser errors are only logged at trace level and do not affect availability.
        _logger.LogTrace("Error received from NmeaParser, type: {ErrorType}, message: {Message}", errorType, message);
    }

    private void UpdatePositionAndMovement(GeographicPosition position, Angle? track, Speed? speed)
    {
        float? horizontalAccuracy = default;
        // With no cached HDOP, the lifted sum is null and the comparison is false, so accuracy
        // stays null. Example: HDOP stamped 12:00:00 is used at 12:00:45 but not at 12:01:10.
        if (_lastHdop?.DateTime + _maxHdopAge > TimeProvider.GetLocalNow())
        {
            // 4.7 is an approximation of the User Equivalent Range (UERE) for a GPS receiver.
            // A characteristic of dilution equation usage is that the DOP factors only scale the error if you want a more conservative estimate.
            // Many situations will require some clinical experience in order to choose appropriate conservative factors.
            // (See https://en.wikipedia.org/wiki/Dilution_of_precision_(navigation)).
            horizontalAccuracy = (float)_lastHdop.Value.Hdop * 4.7f;
        }

        // Without a valid position nothing is stored, although the cached HDOP remains for later
        // RMC sentences.
        if (position.ContainsValidPosition())
        {
            // Speed is converted to metres per second and track to degrees. Speed, altitude and
            // track pass through NumberSanitiser, and the accuracy is whatever was computed above.
            var geoLocation = new GeoLocation
            {
                CaptureTime = DateTimeOffset.Now,
                Source = PositionSource.NmeaParser,
                GeoCoordinate = new GeoCoordinate(position.Latitude, position.Longitude),
                Speed = NumberSanitiser.ToSanitizedFloat(speed?.MetersPerSecond),
                Altitude = NumberSanitiser.ToSanitizedFloat(position.EllipsoidalHeight),
                Direction = NumberSanitiser.ToSanitizedFloat(track?.Degrees),
                HorizontalAccuracy = horizontalAccuracy
            };

            SetLastKnownLocation(geoLocation);
        }
    }

    protected override Task StopParserAsync()
    {
        if (NmeaParser is { } parser)
        {
            parser.OnNewSequence -= NmeaParserOnNewSequence;
            parser.OnParserError -= NmeaParserOnOnParserError;
            // Handlers are detached before disposal so no callback runs on a disposed parser. The
            // receiver itself is stopped afterwards by the base StopAsync.
            parser.Dispose();
            NmeaParser = null;
        }

        return Task.CompletedTask;
    }
}
