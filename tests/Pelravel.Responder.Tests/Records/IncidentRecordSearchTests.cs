/*
 * Checks a server-backed incident record search. A stubbed gateway answers the search route with
 * one record, and the test host signs in. The search service's results are watched through an
 * observable cache while the test waits for the search to finish. It then requires the
 * server-complete state, exactly one listed record with its case number and document id, and a
 * single null entry for its one officer code.
 */
using System.Net;
using DynamicData;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.Tests.Media;
using Xunit;

namespace Pelravel.Responder.Tests.Records;

public class IncidentRecordSearchTests : IDisposable
{
    /// <summary>
    /// Each test gets a fresh class instance, and so its own temporary folder, which Dispose
    /// deletes with all its contents.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("records-search").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    /// <summary>
    /// The records the server finds are listed with the device's own; officers whose codes the
    /// code tables cannot describe (here no table is downloaded) are listed without a name.
    /// </summary>
    [Fact]
    public async Task ASearch_ListsTheRecordsTheServerFinds()
    {
        var gateway = new Gateway().Reply("POST", "/records/v3/incidentRecords/search", HttpStatusCode.OK, """
            [{ "documentId": "doc-1", "creationTime": "2026-12-18T09:30:00Z",
               "data": { "caseNumber": "26-0042", "respondingPersonnels": ["p-7"] } }]
            """);
        await using var host = new RecordsTestHost(_root, gateway);
        await host.SignInAsync();
        using var search = host.Get<IIncidentRecordSearch>();
        // The cache is connected before Search is called, so the record the search produces flows
        // into it.
        using var records = search.ConnectToIncidentRecords().AsObservableCache();

        search.Search("26-0042");

        // Waiting for either complete state lets the wait end even when only the local search
        // finished; the next assert then fails on the state instead of timing out.
        await RecordsTestHost.UntilAsync(() => search.State is IncidentRecordSearchState.SearchComplete or IncidentRecordSearchState.SearchCompleteLocal);
        Assert.Equal(IncidentRecordSearchState.SearchComplete, search.State);
        var record = Assert.Single(records.Items);
        Assert.Equal(("26-0042", "doc-1"), (record.CaseNumber, record.DocumentId));
        Assert.Equal(new string?[] { null }, record.RespondingOfficers);
    }
}
