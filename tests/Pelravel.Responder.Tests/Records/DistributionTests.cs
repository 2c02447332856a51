/*
 * Checks a server-pushed record change. The gateway answers the form GET with ServerForm. After
 * DistributeAsync the form must appear in the workspace cache with the server's state and data, be
 * marked as managed by distribution, and be saved locally.
 */
using System.Net;
using DynamicData;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Tests.Media;
using Xunit;

namespace Pelravel.Responder.Tests.Records;

public class DistributionTests : IDisposable
{
    /// <summary>
    /// The id and ccRmsName here must match the GET path stubbed in the test for the fetch to
    /// succeed.
    /// </summary>
    private const string FormChange = """{ "index": "9", "type": "DOCUMENT", "operation": "UPDATE", "expiryDate": "2099-01-01T00:00:00Z", "additionalData": { "id": "f-9", "ccRmsName": "FIELD_REPORT" } }""";

    /// <summary>
    /// The meta state COMPLETED with sentStatus RECEIVED and data.summary are what the test asserts
    /// after distribution.
    /// </summary>
    private const string ServerForm = """
    {
      "form": {
        "meta": {
          "documentId": "f-9", "formName": "fieldReport", "ccRmsName": "FIELD_REPORT", "formatVersion": "3.0.0", "tenant": "agency",
          "created": { "timestamp": "2026-12-18T08:00:00Z", "user": "asmith", "system": "CCRecords" },
          "lastModified": { "lastModifiedTimestamp": "2026-12-18T08:30:00Z", "user": "asmith", "system": "CCRecords" },
          "currentState": { "state": "COMPLETED", "sentStatus": "RECEIVED" },
          "entities": []
        },
        "data": { "summary": "Shared by the supervisor" }
      },
      "amsPaths": ["/agency"]
    }
    """;

    private readonly string _root = Directory.CreateTempSubdirectory("records-distribution").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task ARecordUpdatePushedByTheServer_ReachesTheWorkspace()
    {
        // The reply matches only this method and this exact path, including the query.
        var gateway = new Gateway().Reply("GET", "/records/v3/forms/f-9?ccRmsName=FIELD_REPORT", HttpStatusCode.OK, ServerForm);
        await using var host = new RecordsTestHost(_root, gateway);
        await host.SignInAsync();
        // Connects to form changes before distributing, so the cache sees the form arrive.
        var workspace = host.Get<IFormsService>().ConnectToFormChanges().AsObservableCache();

        await host.DistributeAsync(FormChange);

        var form = Assert.Single(workspace.Items);
        Assert.Equal(("f-9", ClientFormState.Completed, CurrentStateV3SentStatus.Received),
            (form.Id, form.Workflow.WorkflowState.State, form.Workflow.SentStatus));
        // data.summary on the server maps to the field path main/summary.
        Assert.Equal("Shared by the supervisor", FormTests.Field(form, "main/summary").Value);
        Assert.True(form.SyncManager.IsManagedByDistribution);
        // Exactly one form is saved locally, and it is the distributed one.
        var saved = Assert.Single(await host.Get<ISavedFormRepository>().GetAllAsync());
        Assert.Equal("f-9", saved.FormId);
    }
}
