/*
 * Signs in twice over one temporary storage folder, each time with a new service provider. Each
 * sign-in loads global storage and then the session storage for agency "agency" and user "alice",
 * starts the user session and notifies the session-aware parts. The test pushes the gateway's
 * change messages through BoloStream and checks the mapped bolo fields, subject labels, filters
 * and in-place updates. Disposing the first provider and signing in again shows what the storage
 * kept. The evidence service records each attachment lookup as "id:kind" in _evidence.
 */
using DynamicData;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.Services.Bolo.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Util.Json;
using Pelravel.Responder.Tests.App;
using Pelravel.Responder.Tests.Storage;
using Xunit;

namespace Pelravel.Responder.Tests.Bolo;

/// <summary>
/// The BOLO services as AddBoloServiceComponents registers them, over the system and identity
/// parts and the storage of StorageTestHost. What other parts hand in is replaced: the streaming
/// channel (the test pushes the gateway's messages, read from JSON as the channel reads them) and
/// the evidence items of the attachments.
/// </summary>
public class BoloTests : IDisposable
{
    /// <summary>
    /// A new folder for each test instance. Both sign-ins share it, so the second reads what the
    /// first stored, and Dispose deletes it.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("pelravel-bolo-").FullName;
    private readonly List<string> _evidence = new();

    /// <summary>
    /// Two bolos: b-1 is an active vehicle bolo with one image attachment, and b-2 is a closed
    /// person bolo whose subject has a moniker and an age, used for the label format.
    /// </summary>
    private const string Changes = """
        { "type": "BoloChanges", "responseId": "s-1", "addBolos": [
          { "id": "b-1", "etag": "e-1", "bolo": { "boloRefNumber": "B-100", "agencyId": "agency", "data": {
              "title": "Stolen pickup", "narrative": "Taken overnight", "priority": "HIGH", "status": "ACTIVE",
              "subjects": [{ "type": "VEHICLE", "id": "v", "licensePlate": "ABC123", "licenseState": "WA", "make": "Ford", "primaryColor": "Blue",
                "attachments": [{ "id": "att-1", "driveId": "d-1", "evidenceId": "ev-1", "fileName": "truck.jpg", "mimeType": "image/jpeg",
                                  "display": { "width": 640, "height": 480 } }] }] } } },
          { "id": "b-2", "etag": "e-2", "bolo": { "boloRefNumber": "B-101", "data": {
              "title": "Missing person", "priority": "LOW", "status": "CLOSED",
              "subjects": [{ "type": "PERSON", "id": "p", "firstName": "Ann", "moniker": "Red", "lastName": "Lee", "age": "34" }] } } }
        ] }
        """;

    /// <summary>
    /// Removes b-1 and sends b-2 again with etag e-3, a new title and a subject that has no moniker
    /// and no age.
    /// </summary>
    private const string Update = """
        { "type": "BoloChanges", "responseId": "s-2", "removeBolos": ["b-1"], "addBolos": [
          { "id": "b-2", "etag": "e-3", "bolo": { "boloRefNumber": "B-101", "data": {
              "title": "Found", "priority": "LOW", "status": "CLOSED",
              "subjects": [{ "type": "PERSON", "id": "p", "firstName": "Ann", "lastName": "Lee" }] } } }
        ] }
        """;

    /// <summary>
    /// The gateway's changes are kept for the session and stored: an update changes the same bolo in
    /// place, a removal drops it, and a new sign-in over the same storage brings back what is left.
    /// The filter matches a bolo by its status and by the text of its fields or subjects.
    /// </summary>
    [Fact]
    public async Task A_bolo_update_from_the_server_reaches_the_list_and_the_filter_hides_what_it_should()
    {
        var (services, stream) = await SignInAsync();
        var service = services.GetRequiredService<IBoloService>();
        await stream.PushAsync(Changes);

        // The change stream is turned into a cache keyed by bolo id, which the lookups and filters
        // below read.
        var bolos = service.ConnectToBoloChanges().AsObservableCache();
        var pickup = bolos.Lookup("b-1").Value;
        var missing = bolos.Lookup("b-2").Value;
        Assert.Equal(("B-100", BoloPriority.High, BoloStatus.Active), (pickup.BoloRef, pickup.Priority, pickup.Status));
        var vehicle = Assert.IsAssignableFrom<IBoloVehicleSubject>(Assert.Single(pickup.Subjects.Values));
        // The vehicle label is the plate, a comma and the state: ABC123 and WA give "ABC123, WA".
        Assert.Equal(("ABC123, WA", "Ford"), (vehicle.Label, vehicle.Make));
        var photo = Assert.Single(vehicle.Attachments.Values);
        Assert.Equal(("truck.jpg", 640, 480), (photo.FileName, photo.Width, photo.Height));
        // The service asked the evidence service for attachment att-1 once, as a Photo.
        Assert.Equal(["att-1:Photo"], _evidence);
        // The person label is first name, moniker in quotes, last name, then a comma and the age.
        Assert.Equal("Ann \"Red\" Lee, 34", Assert.Single(missing.Subjects.Values).Label);

        // "ford" matches b-1's make and "red" matches b-2's moniker. A filter with both text and a
        // status must match both, so ford with Closed matches nothing, and the empty filter
        // matches every bolo.
        Assert.Equal(["b-1"], Matching(bolos, new BoloFilter("ford")));
        Assert.Equal(["b-2"], Matching(bolos, new BoloFilter("red")));
        Assert.Equal(["b-2"], Matching(bolos, new BoloFilter(status: BoloStatus.Closed)));
        Assert.Empty(Matching(bolos, new BoloFilter("ford", BoloStatus.Closed)));
        Assert.Equal(["b-1", "b-2"], Matching(bolos, BoloFilter.Empty));

        var changed = 0;
        // Counts the change notices of b-2's existing object, to check that the update changes it
        // in place.
        missing.ContentsChanged += (_, _) => changed++;
        await stream.PushAsync(Update);

        Assert.Equal(["b-2"], bolos.Keys);
        // The same object is kept for b-2, so views bound to it see the update without being
        // replaced.
        Assert.Same(missing, bolos.Lookup("b-2").Value);
        Assert.Equal(("Found", 1), (missing.Title, changed));
        // The existing bolos reported to the gateway now hold b-2 only, with its new etag.
        Assert.Equal(("b-2", "e-3"), (Assert.Single(service.GetExistingBolos()).Id, service.GetExistingBolos().Single().Etag));

        // The first provider is disposed before the second sign-in opens the same folder.
        await services.DisposeAsync();
        (services, _) = await SignInAsync();
        var stored = services.GetRequiredService<IBoloService>().ConnectToBoloChanges().AsObservableCache();
        // Only b-2 was stored, with its updated subject, so its label has neither moniker nor age.
        Assert.Equal("Ann Lee", Assert.Single(stored.Items).Subjects.Values.Single().Label);
        await services.DisposeAsync();
    }

    /// <summary>
    /// Ids are sorted so the comparison does not depend on the cache's order.
    /// </summary>
    private static IEnumerable<string> Matching(IObservableCache<IBolo, string> bolos, BoloFilter filter) =>
        bolos.Items.Where(b => b.MatchesFilter(filter)).Select(b => b.Id).Order();

    private async Task<(ServiceProvider, BoloStream)> SignInAsync()
    {
        var stream = new BoloStream();
        var storage = StorageTestHost.AddStorage(new ServiceCollection(), _root, "None");
        var services = storage
            .AddLogging()
            .AddSystemInfrastructureComponents()
            .AddIdentityInfrastructureComponents()
            .AddBoloServiceComponents()
            .AddSingleton<IStreamingResponseRegister>(stream)
            .AddSingleton(Fake.Of<IEvidenceService>(null, ("GetOrCreateItem", (Func<object?[], object?>)(args =>
            {
                // Records the item id and kind the service asked for; every call gets a new item
                // back.
                _evidence.Add($"{args[0]}:{args[1]}");
                return Fake.Of<IEvidenceItem>();
            }))))
            .BuildServiceProvider();
        // Global storage is loaded first, then the session storage for the agency and user. The
        // session start and the load notification follow, after which the BOLO service is used.
        var manager = services.GetRequiredService<Infrastructure.Storage.Manager.IStorageManager>();
        await manager.LoadGlobalStorageAsync();
        await manager.LoadSessionStorageAsync("agency", "alice");
        await services.GetRequiredService<IUserSessionService>().StartSessionAsync();
        await services.GetRequiredService<ISessionAwareNotifier>().NotifyLoadAsync();
        return (services, stream);
    }

    /// <summary>The streaming channel, which hands the messages the test pushes to their handlers.</summary>
    private sealed class BoloStream : IStreamingResponseRegister
    {
        private readonly List<Func<StreamingResponse, Task>> _handlers = new();

        /// <summary>
        /// Each handler is wrapped so it receives only responses of its own type T; any other
        /// response completes at once. The handler's second argument is passed as default.
        /// </summary>
        public void RegisterForResponse<T>(StreamingResponseHandler<T> responseHandler) where T : StreamingResponse =>
            _handlers.Add(response => response is T typed ? responseHandler(typed, default) : Task.CompletedTask);

        public Task PushAsync(string json)
        {
            // The JSON is read as the base StreamingResponse with the same serializer settings as
            // the channel, so each handler checks the resulting object against its own type.
            var response = JsonConvert.DeserializeObject<StreamingResponse>(json, NewtonsoftSerializerSettings.DefaultSettings())!;
            // PushAsync completes once every handler has, so after awaiting it the pushed change
            // has been fully handled.
            return Task.WhenAll(_handlers.Select(handler => handler(response)));
        }
    }

    public void Dispose() => Directory.Delete(_root, true);
}
