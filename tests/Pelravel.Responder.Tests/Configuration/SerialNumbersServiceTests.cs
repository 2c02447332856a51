/*
 * Checks serial-number provisioning and allocation against a gateway that returns batches of
 * numbers for each pool type. The device id is stored before sign-in so that provisioning can run
 * once the user signs in. Requests sent to the serial-number path are parsed to check what the
 * device reports it still holds. Allocation takes numbers from the stored batch in order, and a
 * pool that falls below its minimum triggers a refill. Allocation failures are told apart by a
 * typed exception.
 */
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.Configuration.Internal.Device;
using Pelravel.Responder.Core.Configuration.Internal.SerialNumbers.Repository;
using Pelravel.Responder.Core.Configuration.Services;
using Xunit;
using static Pelravel.Responder.Tests.Configuration.ConfigurationTestHost;

namespace Pelravel.Responder.Tests.Configuration;

public sealed class SerialNumbersServiceTests : IDisposable
{
    private const string Path = "/serialnumbers/v1/serialNumbers";
    private readonly string _root = Directory.CreateTempSubdirectory("pelravel-config-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    /// <summary>Starts the program with the device id stored, then signs in.</summary>
    private static async Task SignInOnDeviceAsync(ConfigurationTestHost host)
    {
        await host.StartAsync();
        // The id is saved after start but before sign-in, so the request sent at provisioning
        // already carries it.
        await host.Get<IDeviceRepository>().PutAsync(new SavedDevice { Id = "device-7" });
        await host.SignInAsync();
    }

    /// <summary>
    /// Parses the body of the index-th request sent to the serial-number path, ignoring any other
    /// requests the gateway received; it throws if fewer requests were sent.
    /// </summary>
    private static JObject Sent(ConfigurationTestHost host, int index) =>
        JObject.Parse(host.Gateway.Received.Where(r => r.Path == Path).ElementAt(index).Body!);

    [Fact]
    public async Task SerialNumbers_FetchedAtProvisioning_AreStoredAndHandedOutInOrder_AndRefilledBelowTheMinimum()
    {
        await using var host = new ConfigurationTestHost(_root);
        host.Gateway.On("POST", Path, """
            { "serialNumberBatches": [{ "poolType": "citation", "minimumBatchSize": 2, "addSerialNumbers": ["C1", "C2", "C3"] }] }
            """);
        await SignInOnDeviceAsync(host);
        var serials = host.Get<ISerialNumbersService>();

        Assert.False(serials.IsProvisioned());
        // WaitAsync caps the wait at ten seconds, so a provisioning run that never finishes fails
        // the test instead of hanging it.
        await serials.WaitUntilProvisionedAsync(default).WaitAsync(TimeSpan.FromSeconds(10));

        var first = Sent(host, 0);
        Assert.Equal("device-7", (string?)first["deviceId"]);
        Assert.Equal("install-1", (string?)first["appInstallId"]);
        Assert.Empty(first["currentSerialBatches"]!);
        Assert.Equal(["C1", "C2", "C3"], (await host.Get<ISerialNumberBatchRepository>().GetAsync()).SerialNumberBatches["citation"].SerialNumbers);

        // The reply for the refill is registered before the allocations that trigger it.
        host.Gateway.On("POST", Path, """
            { "serialNumberBatches": [{ "poolType": "citation", "minimumBatchSize": 2, "addSerialNumbers": ["C4", "C5"], "removeSerialNumbers": ["C3"] }] }
            """);
        Assert.Equal("C1", serials.AllocateNextSerialNumber("citation"));
        // Three numbers minus two leaves one, C3, which is below the minimum of 2, so a refill
        // request is sent that reports C3 as still held.
        Assert.Equal("C2", serials.AllocateNextSerialNumber("citation"));

        await Until(() => host.Gateway.Received.Count(r => r.Path == Path) == 2);
        Assert.Equal(["C3"], Sent(host, 1)["currentSerialBatches"]!.Single()["serialNumbers"]!.Values<string>());
        // The refill removes C3 and adds C4 and C5. Waiting for C5 ensures the store has been
        // updated, so the next number handed out is C4 and not C3.
        await Until(async () => (await host.Get<ISerialNumberBatchRepository>().GetAsync()).SerialNumberBatches["citation"].SerialNumbers.Contains("C5"));
        Assert.Equal("C4", serials.AllocateNextSerialNumber("citation"));
    }

    [Fact]
    public async Task SerialNumberAllocation_Failures_ThrowTheirType_AndAskForAnUrgentRefill()
    {
        await using var host = new ConfigurationTestHost(_root);
        host.Gateway.On("POST", Path, """
            { "serialNumberBatches": [{ "poolType": "warning", "minimumBatchSize": 0, "addSerialNumbers": [] }] }
            """);
        await SignInOnDeviceAsync(host);
        var serials = host.Get<ISerialNumbersService>();
        serials.IsProvisioned();
        await serials.WaitUntilProvisionedAsync(default).WaitAsync(TimeSpan.FromSeconds(10));

        // The first call takes from an empty pool, the second names a pool the device does not
        // have, and the third names no pool; each failure has its own type. An empty pool also
        // asks for an urgent refill, shown by the second request awaited below.
        Assert.Equal(AllocationExceptionType.PoolEmpty, Assert.Throws<SerialNumberAllocationException>(() => serials.AllocateNextSerialNumber("warning")).Type);
        Assert.Equal(AllocationExceptionType.PoolMissing, Assert.Throws<SerialNumberAllocationException>(() => serials.AllocateNextSerialNumber("citation")).Type);
        Assert.Equal(AllocationExceptionType.PoolNotSpecified, Assert.Throws<SerialNumberAllocationException>(() => serials.AllocateNextSerialNumber(null!)).Type);
        await Until(() => host.Gateway.Received.Count(r => r.Path == Path) >= 2);

        // Once serial numbers are not required, the service reports itself provisioned. An
        // allocation from a pool it does hold is then refused with Permission.
        host.Permissions.RequireSerialNumbers = false;
        Assert.True(serials.IsProvisioned());
        Assert.Equal(AllocationExceptionType.Permission, Assert.Throws<SerialNumberAllocationException>(() => serials.AllocateNextSerialNumber("warning")).Type);
    }
}
