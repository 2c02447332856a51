/*
 * Tests the NMEA source, which receives sentences over UDP, and the GSA parser. Sentences are sent
 * over loopback to a fresh port. The tests check that a valid RMC fix becomes a position whose
 * speed, course and accuracy come from the RMC, GGA and GSA data. HDOP counts only while recent.
 * GsaSentence.TryParse is tested on its own for accepted and rejected text.
 */
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.LocationServices.Internal.Service.Models;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Xunit;
using static Pelravel.Responder.Tests.LocationServices.LocationServicesTestHost;

namespace Pelravel.Responder.Tests.LocationServices;

public class NmeaLocationSourceTests
{
    /// <summary>
    /// The GGA carries the HDOP, written with one decimal; its time lets a test make the HDOP old.
    /// </summary>
    private static string Gga(DateTime utc, double hdop) =>
        $"GPGGA,{utc:HHmmss},4807.038,N,01131.000,E,1,08,{hdop:0.0},545.4,M,46.9,M,,";

    /// <summary>
    /// The A status marks a valid fix; 022.4 is the speed in knots and 084.4 the course in degrees.
    /// </summary>
    private static string Rmc(DateTime utc) =>
        $"GPRMC,{utc:HHmmss},A,4807.038,N,01131.000,E,022.4,084.4,{utc:ddMMyy},003.1,W";

    /// <summary>
    /// The port is set before switching to IotNmea, so the source listens where the test sends. The
    /// handler is attached first, so no update is missed. The returned function waits for the next
    /// update and then arms a new completion source.
    /// </summary>
    private static async Task<(ILocationService Service, int Port, Func<Task<ILocation?>> NextAsync)> StartIotNmeaAsync(ServiceProvider provider)
    {
        var service = provider.GetRequiredService<ILocationService>();
        var port = FreeUdpPort();
        provider.GetRequiredService<INmeaLocationSource>().ListenPort = port;
        var next = new TaskCompletionSource<ILocation?>(TaskCreationOptions.RunContinuationsAsynchronously);
        service.LocationUpdated += (_, location) => next.TrySetResult(location);
        await service.SetSourceAsync(LocationSourceType.IotNmea);
        return (service, port, async () =>
        {
            var location = await WithinAsync(next.Task);
            next = new TaskCompletionSource<ILocation?>(TaskCreationOptions.RunContinuationsAsynchronously);
            return location;
        });
    }

    [Fact]
    public async Task SentencesReceivedOverUdp_BecomePositions_WithAccuracyFromTheFixsHdop()
    {
        await using var provider = await CreateAsync();
        var (service, port, nextAsync) = await StartIotNmeaAsync(provider);
        var now = DateTime.UtcNow;

        // A void RMC, with status V and empty fields, sits between the two valid sentences. The
        // first update awaited must still carry the valid fix.
        SendNmea(port, Gga(now, 0.9), $"GPRMC,{now:HHmmss},V,,,,,,,{now:ddMMyy},,,N", Rmc(now));
        var location = await nextAsync();

        Assert.NotNull(location);
        // NMEA latitude is degrees followed by minutes: 4807.038 gives 48 + 7.038/60 = 48.1173.
        // Likewise 01131.000 gives 11 + 31/60 = 11.516667.
        Assert.Equal(48.1173, location.GeoCoordinate.Latitude, 4);
        Assert.Equal(11.516667, location.GeoCoordinate.Longitude, 4);
        // Speed is converted from knots to metres per second: 22.4 × 1852 / 3600 ≈ 11.52.
        Assert.Equal(22.4 * 1852 / 3600, location.Speed!.Value, 2);
        Assert.Equal(84.4, location.Direction!.Value, 2);
        // Accuracy is expected as HDOP times 4.7: 0.9 gives 4.23.
        Assert.Equal(0.9 * 4.7, location.HorizontalAccuracy!.Value, 2);
        Assert.Equal(PositionSource.NmeaParser, location.Source);
        Assert.True(service.IsAvailable);
        Assert.True(((INmeaLocationSource)service.CurrentSource!).HasReceivedData);

        await service.SetSourceAsync(LocationSourceType.None);
    }

    [Fact]
    public async Task Hdop_CountsOnlyWhileUnderAMinuteOld_AndAlsoComesFromGsa()
    {
        await using var provider = await CreateAsync();
        var (service, port, nextAsync) = await StartIotNmeaAsync(provider);
        var now = DateTime.UtcNow;

        // This GGA is two minutes old, past the one-minute limit, so its HDOP gives no accuracy.
        SendNmea(port, Gga(now.AddMinutes(-2), 0.9), Rmc(now));
        Assert.Null((await nextAsync())?.HorizontalAccuracy);

        // In a GSA, the last three fields are PDOP 2.5, HDOP 1.3 and VDOP 2.1, so the accuracy is
        // 1.3 × 4.7 = 6.11.
        SendNmea(port, "GPGSA,A,3,04,05,,09,12,,,24,,,,,2.5,1.3,2.1", Rmc(now));
        Assert.Equal(1.3 * 4.7, (await nextAsync())!.HorizontalAccuracy!.Value, 2);

        await service.SetSourceAsync(LocationSourceType.None);
    }

    [Fact]
    public void GsaSentence_ReadsModeFixSatellitesAndDops_AndRejectsOtherText()
    {
        Assert.True(GsaSentence.TryParse("$GPGSA,A,3,13,11,22,19,,,,,,,,,2.31,1.22,1.97*35", out var gsa));
        Assert.Equal("A", gsa.Mode);
        Assert.Equal(3, gsa.FixType);
        // Empty satellite fields are skipped, leaving four ids.
        Assert.Equal([13, 11, 22, 19], gsa.SatelliteIds);
        Assert.Equal((2.31, 1.22, 1.97), (gsa.Pdop, gsa.Hdop, gsa.Vdop));

        // A non-GSA sentence and a GSA cut short after the satellite fields both fail to parse.
        Assert.False(GsaSentence.TryParse("$GPRMC,123519,A,4807.038,N,01131.000,E,022.4,084.4,230394,003.1,W", out _));
        Assert.False(GsaSentence.TryParse("$GPGSA,A,3,13,11", out _));
    }
}
