/*
 * Drives the search services end to end through SearchTestHost. Each test queues the gateway's
 * replies by path, signs in, fills a person search form and submits it, then hands the host a
 * distributed change so the service downloads the response. Assertions check both what the gateway
 * recorded as sent and what the service exposes afterwards: its searches, databases, responses and
 * alert summaries. Two tests dispose a first host and build a second one over the same folder, to
 * check what the store keeps across sign-ins. Each test gets its own temporary folder, which
 * Dispose deletes.
 */
using System.Net;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using DynamicData;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.App.Services.Search.Factories;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Permissions;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Xunit;

namespace Pelravel.Responder.Tests.Search;

public class SearchTests : IDisposable
{
    /// <summary>
    /// These paths are matched exactly against each request's absolute path. A request to a path
    /// with no queued reply fails in SearchGateway.SendAsync, because that method indexes its reply
    /// table directly.
    /// </summary>
    internal const string QueryPath = "/search/v2/query";
    /// <summary>
    /// This is the download path of response r-1, named by the change below, with both the tenant
    /// and user segments empty.
    /// </summary>
    internal const string ResponsePath = "/search/v2/tenants//users//responses/r-1";
    internal const string LoginPath = "/v1/stateQuery/login";
    /// <summary>
    /// The status check asks at the login path followed by the fake device's id.
    /// </summary>
    internal const string LoginStatusPath = "/v1/stateQuery/login/" + SearchTestHost.DeviceId;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets a fresh folder, and Dispose
    /// removes it with all its contents.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("pelravel-search-").FullName;

    /// <summary>
    /// Builds the query the gateway sends back on submit: the id the search is expected to take,
    /// expiry times counted from now so the search is still live during the test, and content with
    /// the surname and a header naming the form, the destinations and the fake user as submitter.
    /// </summary>
    internal static object Query(string id, params object[] destinations) => new
    {
        id,
        timestamp = DateTimeOffset.Now,
        activeExpires = DateTimeOffset.Now.AddHours(1),
        responsesExpire = DateTimeOffset.Now.AddDays(1),
        expires = DateTimeOffset.Now.AddDays(1),
        content = new
        {
            surname = "DOE",
            header = new
            {
                searchInputForm = "personSearch",
                destinations,
                submitter = new { userGuid = SearchTestHost.UserId, userFullName = "Alice Ames" },
            },
        },
    };

    /// <summary>
    /// A common-query destination to NCIC with one request type; the first test expects the sent
    /// header to carry exactly these three values.
    /// </summary>
    internal static readonly object National = new { type = "commonQuery", destination = "NCIC", requestTypes = new[] { "QW" } };

    /// <summary>
    /// One parsed NCIC result for request q-1, with two alerts (level 2, then level 1) and one
    /// highlight. The first test expects them to be read as Caution Low and Wanted High, in that
    /// order, with ARMED after them.
    /// </summary>
    internal const string Response = """
        { "id": "r-1", "header": { "requestId": "q-1", "category": "commonQuery" },
          "data": { "source": "NCIC", "messageStatus": { "status": "SUCCESS" },
            "models": [{ "id": "p-1", "type": "person", "data": { "name": "JOHN DOE" },
              "alerts": [{ "id": "a-1", "level": 2, "additionalInformation": "Caution" },
                         { "id": "a-2", "level": 1, "additionalInformation": "Wanted" }] }] },
          "highlights": [{ "level": "HIGH", "text": "ARMED", "positions": [{ "index": 0, "character": 4 }] }],
          "rawResponse": ["JOHN DOE ARMED"] }
        """;

    /// <summary>
    /// Announces an update of result r-1 with an expiry far ahead; DistributeAsync hands it to the
    /// processor registered for SEARCH_RESULT.
    /// </summary>
    internal const string ResponseChange = """{ "index": "8", "type": "SEARCH_RESULT", "operation": "UPDATE", "expiryDate": "2099-01-01T00:00:00Z", "additionalData": { "id": "r-1" } }""";

    /// <summary>
    /// Takes a snapshot of the searches the service holds now: the change stream is turned into a
    /// cache and its items are copied into a list, so later changes leave the result alone.
    /// </summary>
    private static IReadOnlyCollection<ISearch> Searches(SearchTestHost host) =>
        host.Get<ISearchService>().ConnectToSearchChanges().AsObservableCache().Items.ToList();

    private static ISearchInputForm PersonForm(SearchTestHost host, string? firstName = null)
    {
        // The form is activated for editing before any value is set, and values go in through
        // SetValueFromEdit, as a user's edit would.
        var form = host.Get<ISearchFormFactory>().CreateSearchInputForm("personSearch");
        form.Activate(ActivationReason.Edit);
        ((ITextField)form.FindNode("surname")!).SetValueFromEdit("Doe");
        // Only a first name makes the form need the state destination, as the state link test
        // checks.
        if (firstName != null)
            ((ITextField)form.FindNode("firstName")!).SetValueFromEdit(firstName);
        return form;
    }

    /// <summary>
    /// The query carries the entered values, the form's name and the destinations they select; the
    /// response the server then distributes is downloaded, filed under its database's label, and
    /// its result's alerts keep the server's order, ahead of the response's highlights, with the
    /// highest of them summing up the search.
    /// </summary>
    [Fact]
    public async Task A_person_search_sends_the_entered_fields_and_its_results_come_back_with_their_alerts_in_order()
    {
        // Each path has a single reply, and SendAsync repeats it for every later request, since it
        // dequeues only while more than one reply is queued.
        var gateway = new SearchTestHost.SearchGateway().Reply(QueryPath, Query("q-1", National)).Reply(ResponsePath, Response);
        await using var host = new SearchTestHost(_root, gateway);
        await host.SignInAsync();

        var search = PersonForm(host).CreateSearch();
        await search.SubmitAsync();

        // Sent parses the body of the last request to the path. The surname is compared
        // upper-cased because the form was given Doe.
        var content = gateway.Sent(QueryPath)["content"]!;
        Assert.Equal("DOE", ((string?)content["surname"])?.ToUpperInvariant());
        Assert.Equal("personSearch", (string?)content["header"]!["searchInputForm"]);
        var destination = Assert.Single(content["header"]!["destinations"]!);
        Assert.Equal(("commonQuery", "NCIC", "QW"), ((string?)destination["type"], (string?)destination["destination"], (string?)destination["requestTypes"]![0]));
        Assert.Equal(("q-1", SearchState.InProgress, true), (search.Id, search.SearchState, search.IsSubmittedByCurrentUser));
        Assert.Same(search, Assert.Single(Searches(host)));

        // The change makes the service fetch ResponsePath. The assertions that follow rely on the
        // response being filed by the time DistributeAsync returns.
        await host.DistributeAsync(ResponseChange);

        var database = Assert.Single(search.Databases);
        Assert.Equal(("NCIC", "National", SearchDatabaseCategory.CommonQuery), (database.Source, database.Label, database.DatabaseCategory));
        var response = Assert.Single(database.Responses);
        Assert.Equal(SearchResponseType.Parsed, response.ResponseType);
        var result = Assert.Single(response.Results);
        // LoadValues runs before Summary is read, so the title is there to display.
        result.LoadValues();
        Assert.Equal("JOHN DOE", result.Summary.Title.ToDisplayValue());
        Assert.Equal([("Caution", SearchAlertLevel.Low), ("Wanted", SearchAlertLevel.High)],
            result.AlertSummary.SearchAlerts.Select(a => (a.Label, a.AlertLevel)));
        Assert.Equal(["Caution", "Wanted", "ARMED"], response.AlertSummary.SearchAlerts.Select(a => a.Label));
        // Worked count: Caution, Wanted and ARMED give 3 priority alerts from the one parsed
        // result, and the highest level, High, makes Wanted the summary.
        Assert.Equal((SearchAlertLevel.High, "Wanted", 3, 1), (search.AlertSummary.AlertLevel,
            search.AlertSummary.PriorityAlertSummary, search.AlertSummary.NumOfPriorityAlerts, search.AlertSummary.NumOfParsedResults));
        Assert.True(search.HasNewResponses);
    }

    /// <summary>
    /// Entering a first name selects the state destination, which needs state link sign-in: the
    /// form says so before the search goes, the sign-in form sends the device, the interface name and
    /// the password (and the token where the link takes one), and the status follows the server's
    /// check to authenticated.
    /// </summary>
    [Theory]
    [InlineData(StateLinkAuthenticationType.Password, null)]
    [InlineData(StateLinkAuthenticationType.PinAndToken, "T-42")]
    public async Task A_search_that_needs_state_link_authentication_asks_for_it_first(StateLinkAuthenticationType type, string? token)
    {
        // Two status replies are queued. The first check dequeues NOT_APPROVED; after that,
        // APPROVED is the last reply and repeats, so every later check, retried every 0.1 s under
        // the host's settings, sees it.
        var gateway = new SearchTestHost.SearchGateway()
            .Reply(LoginStatusPath, new { state = "NOT_APPROVED" }).Reply(LoginStatusPath, new { state = "APPROVED" })
            .Reply(LoginPath, new { state = "APPROVED" });
        await using var host = new SearchTestHost(_root, gateway, type);
        await host.SignInAsync();
        var authentication = host.Get<IStateLinkAuthenticationService>();
        // The handler is attached before anything is submitted, so an early Authenticated update
        // is not missed. TrySetResult lets the event fire more than once without throwing.
        var authenticated = new TaskCompletionSource();
        authentication.StatusUpdated += (_, status) =>
        {
            if (status == StateLinkAuthenticationStatus.Authenticated)
                authenticated.TrySetResult();
        };

        // The form without a first name must not need state sign-in, which isolates the effect of
        // the first name below.
        Assert.False(PersonForm(host).RequiresStateLinkAuthenticatedDestination);
        var form = PersonForm(host, "John");
        Assert.True(form.RequiresStateLinkAuthenticatedDestination);
        Assert.Equal(["national", "state"], form.EvaluateSearchDestinations());
        Assert.Equal(StateLinkAuthenticationStatus.NotAuthenticated, authentication.AuthenticationStatus);

        // The sign-in form comes from the service and is filled like the search form: it is
        // activated for editing, then given the password and, only in the PinAndToken case, the
        // token.
        var signIn = authentication.GetAuthenticationForm();
        signIn.Activate(ActivationReason.Edit);
        ((ITextField)signIn.FindNode("ContainerRecord/Password")!).SetValueFromEdit("secret");
        if (token != null)
            ((ITextField)signIn.FindNode("ContainerRecord/Token")!).SetValueFromEdit(token);
        await authentication.SubmitAuthenticationRequestAsync(signIn.ToDto());

        // In the Password case the token is expected null. The string cast gives null both when
        // the key is absent and when its value is null.
        var sent = gateway.Sent(LoginPath);
        Assert.Equal((SearchTestHost.DeviceId, "secret", token, "DOL"),
            ((string?)sent["deviceId"], (string?)sent["password"], (string?)sent["token"], (string?)sent["interfaceName"]));
        await authenticated.Task.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal(StateLinkAuthenticationStatus.Authenticated, authentication.AuthenticationStatus);
    }

    /// <summary>
    /// The submitted query and the reference to its downloaded response are stored for the user, so
    /// a new sign-in over the same storage brings the search back with its form and downloads its
    /// response again.
    /// </summary>
    [Fact]
    public async Task A_saved_search_reappears_in_history_after_the_service_is_built_again_over_the_same_storage()
    {
        var gateway = new SearchTestHost.SearchGateway().Reply(QueryPath, Query("q-1", National)).Reply(ResponsePath, Response);
        // The first host is disposed at the end of this block. That ends its session and unloads
        // session storage before the second host opens the same folder.
        await using (var first = new SearchTestHost(_root, gateway))
        {
            await first.SignInAsync();
            await PersonForm(first).CreateSearch().SubmitAsync();
            await first.DistributeAsync(ResponseChange);
        }

        // The same gateway serves the second host, and its single replies repeat, so the response
        // can be downloaded again.
        await using var second = new SearchTestHost(_root, gateway);
        // This is built before sign-in, so the download that sign-in starts cannot be missed.
        // AutoRefreshOnObservable re-emits a search each time its DatabasesUpdated event fires,
        // and the first collection in which any search has a database completes the task.
        var downloaded = second.Get<ISearchService>().ConnectToSearchChanges()
            .AutoRefreshOnObservable(s => Observable.FromEventPattern(h => s.DatabasesUpdated += h, h => s.DatabasesUpdated -= h))
            .ToCollection().Where(s => s.Any(x => x.Databases.Count > 0)).FirstAsync().ToTask();
        await second.SignInAsync();

        var search = Assert.Single(Searches(second));
        Assert.Equal(("q-1", "personSearch", "Person search"), (search.Id, search.SearchInputFormName, search.TimelineTitle));
        // The stored query brings back the form holding the surname it was submitted with.
        Assert.Equal("DOE", ((ITextField)search.SearchInputForm!.FindNode("surname")!).Value?.ToUpperInvariant());
        await downloaded.WaitAsync(TimeSpan.FromSeconds(10));
        Assert.Equal("r-1", search.Databases.Single().Responses.Single().Id);
    }

    /// <summary>
    /// A response whose status is not a success is filed by that status: no record is a plain no
    /// match, and a failure or a missing state link sign-in is an error with the server's message
    /// under its own title.
    /// </summary>
    [Theory]
    [InlineData("SUCCESS_NO_RECORD", SearchResponseType.NoMatch, null)]
    [InlineData("ERROR", SearchResponseType.Error, "Error")]
    [InlineData("LOGIN_REQUIRED", SearchResponseType.NotAuthenticated, "State authentication required")]
    public async Task A_response_without_results_is_filed_by_its_status(string status, SearchResponseType type, string? errorTitle)
    {
        // In the $$ raw string, {{status}} is the interpolation hole and single braces stay JSON.
        // Every case carries the same error message.
        var response = $$"""
            { "id": "r-1", "header": { "requestId": "q-1", "category": "commonQuery" },
              "data": { "source": "NCIC", "messageStatus": { "status": "{{status}}", "errorMessage": "Link down" } } }
            """;
        var gateway = new SearchTestHost.SearchGateway().Reply(QueryPath, Query("q-1", National)).Reply(ResponsePath, response);
        await using var host = new SearchTestHost(_root, gateway);
        await host.SignInAsync();
        var search = PersonForm(host).CreateSearch();
        await search.SubmitAsync();

        await host.DistributeAsync(ResponseChange);

        var summary = search.AlertSummary;
        Assert.Equal(type, search.Databases.Single().Responses.Single().ResponseType);
        // Worked cases: SUCCESS_NO_RECORD expects no error and a null title and summary, while
        // ERROR expects an error titled Error with Link down as its summary.
        Assert.Equal((errorTitle != null, errorTitle, errorTitle == null ? null : "Link down"),
            (summary.HasError, summary.ErrorTitle, summary.ErrorSummary));
    }

    /// <summary>
    /// A response that comes without a data block is still filed, as a text search with no results.
    /// </summary>
    [Fact]
    public async Task A_response_without_a_data_block_is_filed_as_a_text_search()
    {
        // Carries only the header and raw text, with no data block, so there is no source, status
        // or model.
        var response = """{ "id": "r-1", "header": { "requestId": "q-1", "category": "commonQuery" }, "rawResponse": ["NO DATA"] }""";
        var gateway = new SearchTestHost.SearchGateway().Reply(QueryPath, Query("q-1", National)).Reply(ResponsePath, response);
        await using var host = new SearchTestHost(_root, gateway);
        await host.SignInAsync();
        var search = PersonForm(host).CreateSearch();
        await search.SubmitAsync();

        await host.DistributeAsync(ResponseChange);

        var filed = search.Databases.Single().Responses.Single();
        Assert.Equal((SearchResponseType.Parsed, 0, "NO DATA"), (filed.ResponseType, filed.Results.Count, filed.RawResponse.Single()));
    }

    /// <summary>
    /// A query the gateway rejects leaves the search failed with the gateway's message, out of the
    /// history, and the caller sees the rejection.
    /// </summary>
    [Fact]
    public async Task A_search_the_gateway_rejects_fails_with_its_message()
    {
        // Every query gets BadRequest with a message body. ThrowsAnyAsync accepts any exception
        // type, derived ones included.
        var gateway = new SearchTestHost.SearchGateway().Reply(QueryPath, new { message = "Surname too short" }, HttpStatusCode.BadRequest);
        await using var host = new SearchTestHost(_root, gateway);
        await host.SignInAsync();
        var search = PersonForm(host).CreateSearch();

        await Assert.ThrowsAnyAsync<Exception>(search.SubmitAsync);

        Assert.Equal((SearchState.FailedToSubmit, "Surname too short"), (search.SearchState, search.ErrorMessage));
        // A search that failed to submit is not in the service's list.
        Assert.Empty(Searches(host));
    }

    /// <summary>
    /// When a search's expiry time passes it leaves the history and the store, so the next sign-in
    /// does not bring it back.
    /// </summary>
    [Fact]
    public async Task An_expired_search_leaves_the_history_and_the_store()
    {
        // Starts with no replies; the query reply is queued after sign-in, once its expiry can be
        // set a few seconds ahead.
        var gateway = new SearchTestHost.SearchGateway();
        await using (var first = new SearchTestHost(_root, gateway))
        {
            await first.SignInAsync();
            // Subscribed before the submit, so the first change set with at least one remove
            // completes the task whenever it comes.
            var removed = first.Get<ISearchService>().ConnectToSearchChanges()
                .Where(changes => changes.Removes > 0).FirstAsync().ToTask();
            var query = JObject.FromObject(Query("q-1", National));
            // The expiry is set three seconds from now, inside the ten-second wait below. The
            // query is queued as a string, which Reply passes on without serializing it again.
            query["expires"] = DateTimeOffset.Now.AddSeconds(3);
            gateway.Reply(QueryPath, query.ToString());
            await PersonForm(first).CreateSearch().SubmitAsync();

            await removed.WaitAsync(TimeSpan.FromSeconds(10));
            Assert.Empty(Searches(first));
        }

        // The second host opens the same folder, where the expired search must no longer be
        // stored.
        await using var second = new SearchTestHost(_root, gateway);
        await second.SignInAsync();
        Assert.Empty(Searches(second));
    }

    public void Dispose() => Directory.Delete(_root, true);
}
