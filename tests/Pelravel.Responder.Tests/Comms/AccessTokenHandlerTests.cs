/*
 * Exercises the authentication handler with retry off against CommsTestHost's scripted server,
 * with token sets queued on the fake source and one taken per fetch. The tests check the bearer
 * header sent, that a 401 marks the refused set failed and resends once with the next set, and
 * that sets marked invalid end in 401 with nothing sent.
 */
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using static Pelravel.Responder.Tests.Comms.CommsTestHost;

namespace Pelravel.Responder.Tests.Comms;

/// <summary>
/// The authentication handler of the standard gateway pipeline.
/// </summary>
public class AccessTokenHandlerTests
{
    /// <summary>
    /// Retry is off so the server sees only the attempts the authentication handler makes.
    /// </summary>
    private static CommsTestHost NewHost() => new(b => b.AddStandardHandlers(retry: false));

    [Fact]
    public async Task Request_CarriesTheAccessTokenAsBearer()
    {
        await using var host = NewHost();
        host.Tokens.Issued.Enqueue(new FakeTokens("token-1"));
        host.Server.Reply(HttpStatusCode.OK);
        var client = await host.StartAsync();

        await client.GetAsync("incidents");

        Assert.Equal("Bearer token-1", host.Server.Received.Single().Authorization);
    }

    [Fact]
    public async Task RefusedToken_IsReportedAndTheRequestSentOnceMoreWithFreshTokens()
    {
        await using var host = NewHost();
        var refused = new FakeTokens("expired");
        host.Tokens.Issued.Enqueue(refused);
        host.Tokens.Issued.Enqueue(new FakeTokens("token-2"));
        // Replies are used in order: the 401 answers the first attempt, the 200 the resend.
        host.Server.Reply(HttpStatusCode.Unauthorized).Reply(HttpStatusCode.OK);
        var client = await host.StartAsync();

        var response = await client.GetAsync("incidents");

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal(1, refused.AuthenticationFailures);
        Assert.Equal(["Bearer expired", "Bearer token-2"], host.Server.Received.Select(r => r.Authorization));
    }

    [Fact]
    public async Task InvalidToken_IsNeverSent()
    {
        await using var host = NewHost();
        host.Tokens.Issued.Enqueue(new FakeTokens("old", isAccessValid: false));
        // A second invalid set is queued in case of a second fetch, because Dequeue throws on an
        // empty queue.
        host.Tokens.Issued.Enqueue(new FakeTokens("old", isAccessValid: false));
        // No reply is scripted, so any sent request would show up in Received.
        var client = await host.StartAsync();

        var response = await client.GetAsync("incidents");

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        Assert.Empty(host.Server.Received);
    }
}
