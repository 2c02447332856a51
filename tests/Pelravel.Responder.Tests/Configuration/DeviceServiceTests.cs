/*
 * Checks device setup end to end through a ConfigurationTestHost rooted in a fresh temporary
 * folder. In each test the gateway is given a canned reply for the setup POST before the host is
 * started and signed in, and then the device service is driven. The first test checks the request
 * body, the id taken from the reply, and that a stored id is restored after sign-out and sign-in
 * without a second request. The second test checks how a Forbidden reply and a DENIED status reach
 * the caller as DeviceSetupException.
 */
using System.Net;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.Configuration.Device;
using Pelravel.Responder.Core.Configuration.Internal.Device;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Xunit;

namespace Pelravel.Responder.Tests.Configuration;

public sealed class DeviceServiceTests : IDisposable
{
    private const string Path = "/devicesetup/v1/deviceSetup";
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own root folder and no
    /// stored device leaks between tests; Dispose deletes the folder recursively.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("pelravel-config-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task DeviceSetup_TakesTheIdTheServerGives_StoresIt_AndRestoresItAtTheNextSignIn()
    {
        await using var host = new ConfigurationTestHost(_root);
        host.Gateway.On("POST", Path, """{ "status": "OKAY", "deviceId": "device-42" }""");
        await host.StartAsync();
        await host.SignInAsync();
        var devices = host.Get<IDeviceService>();

        await devices.RequestDeviceSetupAsync(false);

        Assert.Equal("device-42", devices.DeviceInfo.Id);
        var sent = JObject.Parse(host.Gateway.Received.Single().Body!);
        // The four body fields are read in this order and compared as strings; a field missing
        // from the body reads as null and fails the match.
        Assert.Equal(["MDT-7", "Car 7", "install-1", "OSM"],
            new[] { "deviceId", "deviceAlias", "appInstallId", "deviceType" }.Select(name => (string?)sent[name]));

        await host.SignOutAsync();
        await host.SignInAsync();
        // After signing in again the id must come from storage: the Assert.Single below proves
        // this second setup call never reached the gateway.
        await devices.RequestDeviceSetupAsync(false);

        Assert.Equal("device-42", (await devices.GetDeviceInfoAsync()).Id);
        Assert.Single(host.Gateway.Received);
    }

    [Fact]
    public async Task DeviceSetup_Refused_ListsTheAgenciesNotArchived_AndADenialSetsNoId()
    {
        await using var host = new ConfigurationTestHost(_root);
        host.Gateway.On("POST", Path, """
            { "message": "wrong agency", "allowedAgencies": [
              { "id": "north", "name": "North", "archived": true },
              { "id": "south", "name": "South", "isAccountActive": false },
              { "id": "east", "name": "East", "archived": false } ] }
            """, HttpStatusCode.Forbidden);
        await host.StartAsync();
        await host.SignInAsync();
        var devices = host.Get<IDeviceService>();

        var refused = await Assert.ThrowsAsync<DeviceSetupException>(() => devices.RequestDeviceSetupAsync(false));
        // North is archived, so it is dropped. East has no isAccountActive field yet shows True,
        // so a missing flag reads as an active account.
        Assert.Equal(["south:False", "east:True"], refused.AllowedAgencies!.Select(a => a.Id + ":" + a.IsAccountActive));

        // Registering the same route again changes the reply for later requests, so this call gets
        // the DENIED body and no agency list.
        host.Gateway.On("POST", Path, """{ "status": "DENIED" }""");
        var denied = await Assert.ThrowsAsync<DeviceSetupException>(() => devices.RequestDeviceSetupAsync(false));
        Assert.Null(denied.AllowedAgencies);
        // Neither the refusal nor the denial stored a device.
        Assert.Null(await host.Get<IDeviceRepository>().TryGetAsync());
    }
}
