/*
 * Builds a service provider from the same registration extensions the host uses, with a test
 * identity and a started user session. It also supplies the helpers the location tests share: test
 * positions, a free UDP port, and NMEA sentences sent over loopback.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.LocationServices.Internal.Service;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.Tests.LocationServices;

/// <summary>
/// The location parts as the host registers them, with a signed-in user and a started session.
/// </summary>
internal static class LocationServicesTestHost
{
    /// <summary>
    /// With signedIn false the identity source holds no user, which lets tests check behaviour
    /// while nobody is signed in.
    /// </summary>
    public static async Task<ServiceProvider> CreateAsync(bool signedIn = true)
    {
        var services = new ServiceCollection()
            .AddLogging()
            .AddUtilInfrastructureComponents()
            .AddSystemInfrastructureComponents()
            .AddIdentityInfrastructureComponents()
            .AddLocationServicesInfrastructureComponents();
        // The Windows geolocator's UI-thread dispatcher is a WPF service; no test starts that source.
        services.AddSingleton(sp => new WindowsLocationSource(sp.GetRequiredService<ILogger<WindowsLocationSource>>(),
            sp.GetRequiredService<ITimeProvider>(), null!));
        // The login part hands in the real identity source.
        services.AddSingleton<IIdentitySource>(new TestIdentitySource(signedIn ? new TestUser() : null));

        var provider = services.BuildServiceProvider();
        // The session is started before the provider is returned, so callers never see a provider
        // without a running session.
        await provider.GetRequiredService<IUserSessionService>().StartSessionAsync();
        return provider;
    }

    /// <summary>
    /// The age parameter moves the capture time into the past. For example, an age of one minute
    /// makes a position older than a 30-second maximum age.
    /// </summary>
    public static GeoLocation At(double latitude, double longitude, TimeSpan? age = null) => new()
    {
        CaptureTime = DateTimeOffset.Now - (age ?? TimeSpan.Zero),
        GeoCoordinate = new GeoCoordinate(latitude, longitude),
        Source = PositionSource.Manual
    };

    /// <summary>
    /// Caps any awaited task at 10 seconds; WaitAsync throws TimeoutException when the cap is
    /// passed.
    /// </summary>
    public static async Task<T> WithinAsync<T>(Task<T> task) => await task.WaitAsync(TimeSpan.FromSeconds(10));

    /// <summary>
    /// Binding to port 0 makes the operating system pick an unused port. The probe socket is closed
    /// on return, so the NMEA source can bind that port afterwards.
    /// </summary>
    public static int FreeUdpPort()
    {
        using var probe = new UdpClient(0);
        return ((IPEndPoint)probe.Client.LocalEndPoint!).Port;
    }

    /// <summary>
    /// Sends NMEA 0183 sentences, each given without '$' and checksum, as one UDP packet to this machine.
    /// </summary>
    public static void SendNmea(int port, params string[] sentences)
    {
        // Each sentence gets a leading '$' and, after '*', the XOR of all its characters as two
        // uppercase hex digits, then CRLF. For the body "AB", 0x41 XOR 0x42 gives "*03". The
        // sentences are joined into one text.
        var text = string.Concat(sentences.Select(s => $"${s}*{s.Aggregate(0, (sum, c) => sum ^ c):X2}\r\n"));
        using var client = new UdpClient();
        var bytes = Encoding.ASCII.GetBytes(text);
        // All sentences go to the loopback address as a single datagram.
        client.Send(bytes, bytes.Length, new IPEndPoint(IPAddress.Loopback, port));
    }

    private sealed class TestIdentitySource(IUser? user) : IIdentitySource
    {
        /// <summary>
        /// When constructed with null, User returns null despite the non-nullable type.
        /// </summary>
        public IUser User => user!;
        public DateTimeOffset LastOnlineAuthTime => DateTimeOffset.Now;
    }

    private sealed class TestUser : IUser
    {
        public string Id => "1";
        public string Username => "officer";
        public string Role => "";
        public string Agency => "";
        public string LastName => "";
        public string FirstName => "";
        public string Email => "";
        public string Customer => "";
        public string MiddleName => "";
        public string Title => "";
        public string Suffix => "";
    }
}
