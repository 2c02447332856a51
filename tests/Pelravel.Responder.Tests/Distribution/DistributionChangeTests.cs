/*
 * Tests the distribution change pipeline through DistributionTestHost. Changes are added, stored
 * per audience and counted as inactive by the status. They are then processed by the
 * RecordingProcessor or BatchedProcessor registered for their resource type, and these processors
 * write lines to a shared log. The tests check processing order, replacement of an older change
 * for the same URL, failure counting and retry, reloading of stored changes at sign-in, the latest
 * index per audience, and batched downloads. Each log line reads type:url@index, with "delete"
 * before the url for deletes.
 */
using System.Collections.Concurrent;
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Distribution.Change;
using Pelravel.Responder.Core.Distribution.Internal.Services.Indexes;
using Pelravel.Responder.Core.Distribution.Services;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Xunit;
using static Pelravel.Responder.Tests.Distribution.DistributionTestHost;

namespace Pelravel.Responder.Tests.Distribution;

public class DistributionChangeTests
{
    /// <summary>
    /// Each test gets its own queue, because xUnit creates a new class instance for each test; a
    /// ConcurrentQueue lets processors write from other threads.
    /// </summary>
    private readonly ConcurrentQueue<string> _log = new();

    [Fact]
    public async Task Changes_ReachTheirProcessorOnce_TenantFirstAndPreferencesLast()
    {
        await using var host = new DistributionTestHost(
            new RecordingProcessor(ResourceType.Form, _log),
            new RecordingProcessor(ResourceType.Spec, _log),
            new RecordingProcessor(ResourceType.Preferences, _log));
        await host.SignInAsync();

        await host.Changes.AddChangesAsync([
            Change("prefs", "03", "PREFERENCES"),
            Change("form/1", "02", "DOCUMENT"),
            Change("spec", "01", "SPEC", AudienceCategory.Tenant)]);
        Assert.Equal(3, host.Status.InactiveChangeCount);
        // The second pass finds nothing left, so each change is logged once; the log lists spec,
        // form, then preferences, the reverse of the order in which they were added.
        await host.Changes.ProcessInactiveChangesAsync(default);
        await host.Changes.ProcessInactiveChangesAsync(default);

        Assert.Equal(new[] { "Spec:spec@01", "Form:form/1@02", "Preferences:prefs@03" }, _log);
        Assert.Equal(0, host.Status.InactiveChangeCount);
        Assert.Empty(await host.Stored.GetAllUserAsync());
        Assert.Empty(await host.Stored.GetAllAgencyAsync());
    }

    [Fact]
    public async Task NewerChange_ForTheSameUrl_ReplacesTheOlder_AndCancelsItWhileItRuns()
    {
        var forms = new RecordingProcessor(ResourceType.Form, _log) { Gate = new() };
        await using var host = new DistributionTestHost(forms);
        await host.SignInAsync();

        await host.Changes.AddChangesAsync([Change("form/1", "05", "DOCUMENT")]);
        var running = host.Changes.ProcessInactiveChangesAsync(default);
        // Gate holds the running processor, and Held collects each held call's cancellation token.
        // Waiting for one held call ensures @05 is under way before the newer changes arrive.
        await WaitUntil(() => forms.Held.Count == 1);
        await host.Changes.AddChangesAsync([Change("form/1", "04", "DOCUMENT"), Change("form/1", "07", "DOCUMENT")]);
        await running;
        await host.Changes.ProcessInactiveChangesAsync(default);

        // The running @05 had its token cancelled, and neither it nor @04 appears in the log; only
        // @07 is processed.
        Assert.True(forms.Held[0].IsCancellationRequested);
        Assert.Equal(new[] { "Form:form/1@07" }, _log);
        Assert.Empty(await host.Stored.GetAllUserAsync());
    }

    /// <summary>
    /// A failed change stays stored with its failure counted and waits inactive; once comms are
    /// connected, the retrier runs it again. A 4xx answer (but 401 and 408) is not retried.
    /// </summary>
    [Theory]
    [InlineData(0, true)]
    [InlineData(503, true)]
    [InlineData(404, false)]
    public async Task FailedChange_IsRetriedWhenCommsConnect_UnlessTheServerRefusedIt(int status, bool retried)
    {
        var forms = new RecordingProcessor(ResourceType.Form, _log);
        // With status 0 the processor's first call throws an IOException; otherwise it throws an
        // ApiException with that status.
        forms.Failures.Enqueue(status == 0 ? new IOException() : new ApiException("refused", status, "", null!, null!));
        await using var host = new DistributionTestHost(forms);
        await host.SignInAsync();

        await host.Changes.AddChangesAsync([Change("form/1", "01", "DOCUMENT")]);
        await host.Changes.ProcessInactiveChangesAsync(default);

        Assert.Equal(retried, host.Status.HasErrorsAwaitingRetry);
        // A retried failure leaves one stored change with a failure count of 1; a refused one
        // leaves none.
        Assert.Equal(retried ? 1 : 0, (await host.Stored.GetAllUserAsync()).SingleOrDefault()?.FailureCount ?? 0);
        host.Comms.Set(CommsStatus.Connected);
        // Connecting comms wakes the retrier. In the refused case there is no log line to wait
        // for, so a fixed delay shows that nothing runs.
        if (retried)
            await WaitUntil(() => !_log.IsEmpty);
        else
            await Task.Delay(500);

        string[] processed = retried ? ["Form:form/1@01"] : [];
        Assert.Equal(processed, _log);
        // The change leaves the store after the status counts it done.
        await WaitUntil(() => host.Status.InactiveChangeCount == 0 && !host.Status.HasErrorsAwaitingRetry
            && !host.Stored.GetAllUserAsync().GetAwaiter().GetResult().Any());
    }

    [Fact]
    public async Task StoredChanges_ComeBackAtTheNextSignIn_AndUnknownTypesStayStored()
    {
        await using var host = new DistributionTestHost(new RecordingProcessor(ResourceType.Form, _log));
        await host.SignInAsync();
        await host.Changes.AddChangesAsync([
            Change("form/1", "01", "DOCUMENT", operation: ChangeOperation.DELETE),
            Change("later", "02", "SOMETHING_NEW", AudienceCategory.Tenant)]);
        await host.SignOutAsync();
        // Signing out drops the inactive count to zero, even though the changes are still stored.
        Assert.Equal(0, host.Status.InactiveChangeCount);

        await host.SignInAsync();
        // Signing in reloads both stored changes, user and tenant, into the inactive count.
        Assert.Equal(2, host.Status.InactiveChangeCount);
        await host.Changes.ProcessInactiveChangesAsync(default);
        // Only the delete is processed. SOMETHING_NEW has no processor, yet after the next sign-in
        // it is still stored and counted.
        Assert.Equal(new[] { "Form:delete form/1@01" }, _log);
        Assert.Equal(0, host.Status.InactiveChangeCount);
        await host.SignOutAsync();

        await host.SignInAsync();
        Assert.Equal("later", Assert.Single(await host.Stored.GetAllAgencyAsync()).Url);
        Assert.Equal(1, host.Status.InactiveChangeCount);
    }

    [Fact]
    public async Task LatestIndexes_FollowTheLastChangeOfEachAudience_AndAreKeptAcrossSignIns()
    {
        await using var host = new DistributionTestHost();
        await host.SignInAsync();
        var indexes = host.Services.GetRequiredService<IDistributionIndexService>();

        await indexes.UpdateIndexesAsync([
            Change("a", "u1", "DOCUMENT"), Change("b", "t1", "SPEC", AudienceCategory.Tenant),
            Change("c", "u2", "NOTE"), Change("d", "t2", "PICKLIST", AudienceCategory.Tenant)]);
        await host.SignOutAsync();
        var latest = host.Services.GetRequiredService<IDistributionLatestIndexService>();
        // The latest indexes are empty while signed out and come back at sign-in.
        Assert.Null(latest.LatestUserIndex);
        await host.SignInAsync();

        // u2 and t2 are the last user and tenant changes in the list given to UpdateIndexesAsync.
        Assert.Equal(("u2", "t2"), (latest.LatestUserIndex, latest.LatestTenantIndex));
    }

    [Theory]
    [InlineData(false, new[] { "batch a,b,c" })]
    [InlineData(true, new[] { "batch a,b,c", "single a", "single b", "single c" })]
    public async Task KeyedChanges_AreDownloadedInOneBatch_OrOneByOneWhenTheBatchFails(bool batchFails, string[] downloads)
    {
        await using var host = new DistributionTestHost(new BatchedProcessor(_log, batchFails));
        await host.SignInAsync();

        await host.Changes.AddChangesAsync([
            Change("a", "1", "PICKLIST"), Change("b", "2", "PICKLIST"), Change("c", "3", "PICKLIST"),
            Change("d", "4", "PICKLIST", operation: ChangeOperation.DELETE)]);
        // The three upserts a, b and c go in one batch, and the delete d downloads nothing; when
        // the batch fails, each upsert is fetched singly.
        await host.Changes.ProcessInactiveChangesAsync(default);

        // Order() sorts the log, so the assertion does not depend on which single download
        // finishes first.
        Assert.Equal(downloads, _log.Order());
        Assert.Equal(0, host.Status.InactiveChangeCount);
    }
}
