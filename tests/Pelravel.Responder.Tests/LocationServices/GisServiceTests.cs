/*
 * Exercises the GIS address search and verification services on CoreLocationTestHost, choosing the
 * geocoder through the spec's data source. Each test queues gateway replies in request order and
 * calls the service. It then checks both what the service answered and the JSON bodies the gateway
 * recorded. Results come back through callbacks or return values, and the helpers at the end build
 * a device position and a verified place with CAD boundaries.
 */
using System.Net;
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;
using Pelravel.Responder.Core.GatewayClients.Generated.Location;
using Pelravel.Responder.Core.LocationServices.Gis;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.LocationServices.Service;
using Xunit;

namespace Pelravel.Responder.Tests.LocationServices;

public class GisServiceTests
{
    /// <summary>
    /// A suggestion the GIS service gives for typed text is read back, and verifying it asks for the
    /// CAD boundaries of the agency and answers the best-scored match that has a place.
    /// </summary>
    [Fact]
    public async Task SuggestedAddress_IsParsed_AndVerifiedAgainstTheCadBoundary()
    {
        // With the Utah data source, the request is expected to name the Intrado geocoder, as
        // asserted further down.
        await using var host = new CoreLocationTestHost(new GisSpec { DataSource = DataSource.UtahGeocoder });
        await host.SignInAsync();
        // The device position 40.76, -111.89 becomes the search location because the request asks
        // for Near proximity, which is sent as CallerLocation.
        host.Get<IDemoLocationSource>().SetDemoLocation(Fix(40.76, -111.89));
        // Two replies are queued in order: the first answers the suggest request and the second
        // the verify request. Of the three matches, the one scored 99 has no place and is passed
        // over, and 95 beats 60, so the result is the B1 place.
        host.Gis.Reply(new[]
            {
                new AddressSuggestMatch
                {
                    AddressMatch = "100 S MAIN ST, SALT LAKE CITY", Address = "100 S MAIN ST", City = "SALT LAKE CITY",
                    State = "UT", ZipCode = "84101", LocationMark = LocationMark.ADDRESSPOINT, MagicKey = "key-7",
                },
            })
            .Reply(new[]
            {
                new VerifiedAddressMatch { Score = 99 },
                new VerifiedAddressMatch { Score = 60, Verified = false, MatchLocation = Place("100 S MAIN", "B9") },
                new VerifiedAddressMatch { Score = 95, Verified = true, MatchLocation = Place("100 S MAIN ST", "B1") },
            });

        IGisSuggestedAddressResults? suggestions = null;
        await host.Get<IGisServiceAddressSearch>().GetSuggestedAddressesAsync(
            new GisAddressRequest("100 s main", "Salt Lake City", AddressFieldTypeProximity.Near), results => suggestions = results);
        var suggestion = Assert.Single(suggestions!.Suggestions);
        Assert.Equal(("100 S MAIN ST, SALT LAKE CITY", "ADDRESSPOINT", "84101"), (suggestion.AddressMatch, suggestion.LocationMark, suggestion.ZipCode));

        IGisVerifyAddressResult? verified = null;
        // The agency key AG1 goes out as LookupCADBoundariesForAgencyKey with LookupBoundaries
        // true, and the suggestion's magic key is carried into the verify request.
        await host.Get<IGisServiceAddressVerification>().VerifySuggestAddressAsync(suggestion, false, result => verified = result, "AG1");

        // Lat and Lng come from the place's Y and X, 40.761 and -111.891, and the jurisdiction
        // comes from its boundaries.
        Assert.Equal(("100 S MAIN ST", true, 40.761, -111.891, "SLC"),
            (verified!.Address, verified.IsVerified, verified.Lat, verified.Lng, verified.Jurisdiction));
        var boundary = Assert.Single(verified.AddressCadBoundaries);
        Assert.Equal(("A1", "S1", "B1"), (boundary.AreaKey, boundary.SectorKey, boundary.BeatKey));

        var suggest = host.Gis.Sent<AddressSuggestRequest>(0);
        // The path is the base address's /location/ prefix followed by the client's suggest path.
        Assert.Equal("/location/v1/addresses/suggest", host.Gis.Received[0].Path);
        Assert.Equal(("Salt Lake City", Geocoders.Intrado, Proximity.CallerLocation, 40.76),
            (suggest.City, suggest.Geocoder, suggest.Proximity, suggest.SearchLocation.Latitude));
        var verify = host.Gis.Sent<VerifyAddressRequest>(1);
        Assert.Equal(("100 S MAIN ST", "key-7", true, "AG1"),
            (verify.Address, verify.MagicKey, verify.LookupBoundaries, verify.LookupCADBoundariesForAgencyKey));
    }

    /// <summary>
    /// Input too short to match, or a bare house number, asks nothing; a failing GIS service is
    /// reported as an error. A geocoder that takes no city is sent none, and a far search no proximity.
    /// </summary>
    [Fact]
    public async Task Suggestions_AreAskedOnlyForInputThatCanMatch_AndAFailureIsReported()
    {
        // The Esri data source maps to the Esri geocoder, which is sent no city.
        await using var host = new CoreLocationTestHost(new GisSpec { DataSource = DataSource.EsriOnline });
        await host.SignInAsync();
        var gis = host.Get<IGisService>();

        // Neither input reaches the gateway, and each gives an empty result that is not an error.
        foreach (var input in new[] { " a b ", "12 3" })
        {
            var none = await gis.GetSuggestedAddressesAsync(new GisAddressRequest(input, "Provo", null), default);
            Assert.False(none.HasError);
            Assert.Empty(none.Suggestions);
        }
        Assert.Empty(host.Gis.Received);

        // A 500 reply makes the result carry HasError rather than throwing.
        host.Gis.Reply(new { message = "unavailable" }, HttpStatusCode.InternalServerError);
        // Far proximity is sent as Proximity.None.
        var failed = await gis.GetSuggestedAddressesAsync(new GisAddressRequest("12 Elm", "Provo", AddressFieldTypeProximity.Far), default);

        Assert.True(failed.HasError);
        var sent = host.Gis.Sent<AddressSuggestRequest>(0);
        Assert.Equal(("12 Elm", null, Geocoders.Esri, Proximity.None), (sent.Address, sent.City, sent.Geocoder, sent.Proximity));
    }

    /// <summary>
    /// Looking up the address at a point waits briefly, so that only the last of quick requests is
    /// asked; an intersection lookup asks for the street there and the agency's CAD boundaries.
    /// </summary>
    [Fact]
    public async Task AddressLookup_AsksOnlyForTheLastOfQuickRequests_AtItsPoint()
    {
        await using var host = new CoreLocationTestHost(new GisSpec { DataSource = DataSource.PelravelGeocoder });
        await host.SignInAsync();
        // Only one reply is queued, so a second gateway request would find the queue empty and
        // throw, which also backs the single-request assertion.
        host.Gis.Reply(new[] { new VerifiedAddressMatch { Score = 80, Verified = true, MatchLocation = Place("MAIN ST & 1ST AVE", "B2") } });
        var lookups = host.Get<IGisServiceAddressVerification>();
        var answers = new List<IGisVerifyAddressResult?>();

        // Both lookups start without being awaited. The second arrives within the first one's
        // wait, so only the second is asked and only one answer reaches the callback.
        var first = lookups.LookupAddressForLocationAsync(new GisLookupRequest(40.1, -111.1, false), answers.Add);
        var last = lookups.LookupAddressForLocationAsync(
            new GisLookupRequest(40.2, -111.2, false, GisLocationRequestLookupType.Intersection, "AG1"), answers.Add);
        await Task.WhenAll(first, last);

        Assert.Equal("MAIN ST & 1ST AVE", Assert.Single(answers)!.Address);
        Assert.Single(host.Gis.Received);
        var sent = host.Gis.Sent<LookupRequest>(0);
        // The intersection lookup goes out as a Street lookup with boundaries requested for AG1,
        // using the Local geocoder that the Pelravel data source maps to.
        Assert.Equal((40.2, -111.2, LookupRequestLookupType.Street, Geocoders.Local, true, "AG1"),
            (sent.Latitude, sent.Longitude, sent.LookupType, sent.Geocoder, sent.LookupBoundaries, sent.LookupCADBoundariesForAgencyKey));
    }

    /// <summary>
    /// Builds a satellite position captured now, which these tests use as the demo device position.
    /// </summary>
    internal static GeoLocation Fix(double latitude, double longitude) => new()
    {
        CaptureTime = DateTimeOffset.Now,
        GeoCoordinate = new GeoCoordinate(latitude, longitude),
        Source = PositionSource.Satellite,
    };

    /// <summary>
    /// X holds the longitude and Y the latitude, and the beat argument is what tells the matches
    /// apart.
    /// </summary>
    private static VerifiedAddress Place(string address, string beat) => new()
    {
        Address = address, City = "SALT LAKE CITY", State = "UT", ZipCode = "84101", X = -111.891, Y = 40.761,
        Boundaries = new() { Jurisdiction = "SLC", ReportingDistrict = "RD4" },
        CadBoundaries = [new CADBoundary { AreaKey = "A1", SectorKey = "S1", BeatKey = beat }],
    };
}
