/*
 * Sends gateway requests through AddStandardHandlers with authentication off to CommsTestHost's
 * scripted server, and checks from the recorded requests and the status manager how retry,
 * correlation ids, comms status reporting and the dev-tool switch behave. Each test queues the
 * replies it expects in order; a reply that throws HttpRequestException acts as an unreachable
 * server.
 */
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Xunit;

namespace Pelravel.Responder.Tests.Comms;

/// <summary>
/// Gateway calls through the standard handlers: retry, request id, comms status and the dev-tool
/// connection switch.
/// </summary>
public class HttpPipelineTests
{
    /// <summary>
    /// Authentication is off so no tokens need queuing; retry defaults to on and status reporting
    /// to Always.
    /// </summary>
    private static Func<IHttpClientBuilder, IHttpClientBuilder> Handlers(
        bool retry = true, UpdateCommsStatusOption status = UpdateCommsStatusOption.Always) =>
        b => b.AddStandardHandlers(retry: retry, authenticate: false, updateCommsStatus: status);

    [Fact]
    public async Task TransientFailure_IsRetried_AndCommsStatusTurnsOfflineThenOnline()
    {
        await using var host = new CommsTestHost(Handlers());
        // Starts at NotLoggedIn, so the assertion fails if the second reply never ran.
        var statusWhileRetrying = CommsStatus.NotLoggedIn;
        host.Server
            .Reply(_ => throw new HttpRequestException("no route to host"))
            .Reply(_ =>
            {
                // Read inside the second reply, after the first failure but before the retried
                // request completes.
                statusWhileRetrying = host.StatusManager.Status;
                return new HttpResponseMessage(HttpStatusCode.OK);
            });
        var client = await host.StartAsync();

        var response = await client.GetAsync("incidents");

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal(CommsStatus.ConnectionFailing, statusWhileRetrying);
        Assert.Equal(CommsStatus.Connected, host.StatusManager.Status);
    }

    [Fact]
    public async Task RetriedRequest_KeepsItsCorrelationIdWithTheAttemptNumber()
    {
        await using var host = new CommsTestHost(Handlers());
        host.Server.Reply(HttpStatusCode.ServiceUnavailable).Reply(HttpStatusCode.OK);
        var client = await host.StartAsync();

        await client.GetAsync("incidents");

        // If the first attempt carries GUID G, the retry must carry G-1.
        var first = host.Server.Received[0].RequestId!;
        Assert.True(Guid.TryParse(first, out _));
        Assert.Equal(first + "-1", host.Server.Received[1].RequestId);
    }

    [Fact]
    public async Task ClientError_IsNotRetried()
    {
        await using var host = new CommsTestHost(Handlers());
        // Only one reply is queued, so a retry would find the queue empty and throw.
        host.Server.Reply(HttpStatusCode.BadRequest);
        var client = await host.StartAsync();

        var response = await client.GetAsync("incidents");

        Assert.Equal(HttpStatusCode.BadRequest, response.StatusCode);
        Assert.Single(host.Server.Received);
    }

    [Fact]
    public async Task ServerErrorAndUnauthorized_CountAsReachedAndLeaveTheStatus()
    {
        await using var host = new CommsTestHost(Handlers(retry: false));
        // The 500 comes first and counts as reaching the server, giving Connected; the 401 comes
        // after the status is forced to ConnectionFailing and leaves it there.
        host.Server.Reply(HttpStatusCode.InternalServerError).Reply(HttpStatusCode.Unauthorized);
        var client = await host.StartAsync();

        await client.GetAsync("incidents");
        Assert.Equal(CommsStatus.Connected, host.StatusManager.Status);

        host.StatusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.Error);
        await client.GetAsync("incidents");
        Assert.Equal(CommsStatus.ConnectionFailing, host.StatusManager.Status);
    }

    [Fact]
    public async Task OnlyIfSuccess_DoesNotReportFailures()
    {
        await using var host = new CommsTestHost(Handlers(retry: false, status: UpdateCommsStatusOption.OnlyIfSuccess));
        host.Server.Reply(HttpStatusCode.OK).Reply(_ => throw new HttpRequestException("no route to host"));
        var client = await host.StartAsync();

        await client.GetAsync("incidents");
        // The exception still reaches the caller; with OnlyIfSuccess the status keeps the
        // Connected from the first call.
        await Assert.ThrowsAsync<HttpRequestException>(() => client.GetAsync("incidents"));

        Assert.Equal(CommsStatus.Connected, host.StatusManager.Status);
    }

    [Fact]
    public async Task Failure_BeforeSignIn_LeavesTheStatusNotLoggedIn()
    {
        // loggedIn false skips the session start in StartAsync.
        await using var host = new CommsTestHost(Handlers(retry: false), loggedIn: false);
        host.Server.Reply(_ => throw new HttpRequestException("no route to host"));
        var client = await host.StartAsync();

        await Assert.ThrowsAsync<HttpRequestException>(() => client.GetAsync("incidents"));

        Assert.Equal(CommsStatus.NotLoggedIn, host.StatusManager.Status);
    }

    [Fact]
    public async Task DevToolSwitchedOff_FailsRequestsWithoutSendingThem()
    {
        await using var host = new CommsTestHost(Handlers(retry: false));
        var client = await host.StartAsync();
        // Resolved as its concrete type and switched off only after the client exists.
        host.Services.GetRequiredService<ConnectionValidator>().IsConnectionValid = false;

        await Assert.ThrowsAsync<HttpRequestException>(() => client.GetAsync("incidents"));

        // Nothing reaches the scripted server, yet the failure still counts against the comms
        // status.
        Assert.Empty(host.Server.Received);
        Assert.Equal(CommsStatus.ConnectionFailing, host.StatusManager.Status);
    }
}
