/*
 * Runs code-table provisioning end to end through ConfigurationTestHost. After the spec download,
 * the tables the spec marks as downloadable but the service lacks are counted as outstanding.
 * Pushed CodeTable changes handed straight to the distribution processor then fetch those tables
 * from the fake gateway. Two changes at once are fetched with one POST listing their names, and a
 * lone change with a GET by name. The results are served by ICodeTableService and kept in
 * ICodeTableRepository. xUnit makes a new instance for each test, so each gets its own temporary
 * folder, removed in Dispose.
 */
using Pelravel.Responder.Core.Configuration.Internal.CodeTables.Repository;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Processor;
using Xunit;

namespace Pelravel.Responder.Tests.Configuration;

public sealed class CodeTableServiceTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("pelravel-config-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    /// <summary>
    /// Mimics a server push: the table name travels in AdditionalData under "codeTableId" and is
    /// also appended to the URL.
    /// </summary>
    private static PushedChange CodeTableChange(string id) =>
        new(ResourceType.CodeTable, "codetables/" + id, new Dictionary<string, object> { ["codeTableId"] = id });

    [Fact]
    public async Task CodeTables_PushedByTheServer_AreDownloadedInABatchOrAlone_StoredAndServed_UntilTheSpecsAreAllIn()
    {
        await using var host = new ConfigurationTestHost(_root);
        // Widens the downloadable list from race alone to race, make and model. That leaves make
        // and model outstanding after the download; the Replace only works if the text matches the
        // spec exactly.
        host.ServeSpec(AgencySpecJson.Spec.Replace("\"downloadableCodeTables\": [\"race\"]", "\"downloadableCodeTables\": [\"race\", \"make\", \"model\"]"));
        // The batch reply gives make one code with an attribute and model no codes, with model
        // depending on make.
        host.Gateway.On("POST", "/codetables/v1/tenants/agency/codetables", """
            [{ "name": "make", "codes": [{ "id": "9", "code": "FORD", "description": "Ford", "attributes": [{ "name": "origin", "value": "US" }] }] },
             { "name": "model", "codes": [], "dependentCodeTable": "make" }]
            """);
        // The single-table reply gives make two codes, unlike the batch, so the later check can
        // tell which endpoint filled the table.
        host.Gateway.On("GET", "/codetables/v1/tenants/agency/codetables/make", """
            { "name": "make", "codes": [{ "id": "9", "code": "FORD", "description": "Ford" }, { "id": "10", "code": "KIA", "description": "Kia" }] }
            """);
        await host.StartAsync();
        await host.SignInAsync();
        var codeTables = host.Get<ICodeTableService>();
        // Single fails if no processor, or more than one, claims the CodeTable resource type.
        var processor = host.Get<IEnumerable<IDistributionChangeProcessor>>().Single(p => p.SupportedTypes.Contains(ResourceType.CodeTable));

        await host.Get<ISpecService>().DownloadAsync();
        // The outstanding tables are worked out in the background after the download, so the test
        // polls, for at most 10 seconds.
        await ConfigurationTestHost.Until(() => codeTables.OutstandingCodeTableNames.Count == 2);
        Assert.Equal("White", codeTables.GetCodeTable("race")!.Codes.Single().Description);
        // Race is already served, but provisioning is not complete while make and model are
        // outstanding.
        Assert.False(codeTables.IsProvisioned());

        // Both changes in one call make the processor fetch them together, through the POST.
        await processor.ProcessChangesAsync([CodeTableChange("make"), CodeTableChange("model")], default);

        Assert.True(codeTables.IsProvisioned());
        var make = await codeTables.GetCodeTableAsync("make", default);
        Assert.Equal("US", make!.Codes.Single().Attributes!.Single().Value);
        Assert.Equal("make", codeTables.GetCodeTable("model")!.DependentCodeTable);
        // Only one POST was sent, and its body is the JSON array of the two names.
        Assert.Equal("[\"make\",\"model\"]", host.Gateway.Received.Single(r => r.Method == "POST").Body);

        // A single change goes through the GET by name and replaces make with the two-code
        // version.
        await processor.ProcessChangesAsync([CodeTableChange("make")], default);

        Assert.Equal(["FORD", "KIA"], codeTables.GetCodeTable("make")!.Codes.Select(c => c.Code1));
        var stored = await host.Get<ICodeTableRepository>().GetAllAsync();
        // Order() is used because the repository's order is not relied on; race is not among the
        // stored tables.
        Assert.Equal(["make", "model"], stored.Select(t => t.Name).Order());
        Assert.Equal(2, (await host.Get<ICodeTableRepository>().GetAsync("make")).Codes.Count);
    }
}
