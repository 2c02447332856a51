/*
 * Drives the streaming service through the gateway-clients test host. Each test starts a session,
 * resolves the streaming service and the web-socket response processor, and starts processing
 * before anything is fed in. Raw JSON strings go in through ProcessResponse. The tests learn that
 * dispatch has finished only from TaskCompletionSource signals set inside registered handlers,
 * each bounded by a five-second wait. Outgoing traffic and connection effects are read back from
 * the host's socket, which records each sent message and counts back-off reconnects and resets.
 */
using System.Net;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.Comms.WebSocket;
using Pelravel.Responder.Infrastructure.Comms.WebSocket.Messages;
using Pelravel.Responder.Infrastructure.Comms.WebSocket.Processor;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using Xunit;

namespace Pelravel.Responder.Tests.GatewayClients;

/// <summary>
/// The streaming channel: messages the web socket receives reach the handlers of their type, and
/// requests go out keyed by their type; on connecting, the device registers itself.
/// </summary>
public class StreamingTests
{
    /// <summary>
    /// Returns the host without disposing it; each caller disposes it with await using at the end
    /// of its test.
    /// </summary>
    private static async Task<(GatewayClientsTestHost Host, IStreamingService Streaming, IClientWebSocketResponseProcessor Processor)> StartAsync()
    {
        var host = new GatewayClientsTestHost();
        await host.StartSessionAsync();
        var streaming = host.Services.GetRequiredService<IStreamingService>();
        var processor = host.Services.GetRequiredService<IClientWebSocketResponseProcessor>();
        processor.StartProcessing(CancellationToken.None);
        return (host, streaming, processor);
    }

    [Fact]
    public async Task PushedMessages_ReachTheHandlerOfTheirType_InOrder_WithTheirEventSubtypes()
    {
        var (host, streaming, processor) = await StartAsync();
        await using var _ = host;
        var handled = new List<StreamingResponse>();
        var done = new TaskCompletionSource();
        streaming.RegisterForResponse<EventChanges>((response, _) => { handled.Add(response); return Task.CompletedTask; });
        // The echo message is fed last, so this handler's signal marks the end of the batch, and
        // the order assertion below checks that the event-changes handler ran before it.
        streaming.RegisterForResponse<EchoResponse>((response, _) => { handled.Add(response); done.SetResult(); return Task.CompletedTask; });

        processor.ProcessResponse(new ClientWebSocketResponse(
            "{\"type\":\"EventChanges\",\"responseId\":\"r-1\",\"payload\":{\"addCad\":[" +
            "{\"type\":\"Incident\",\"entityId\":\"i-1\",\"source\":\"cad\",\"time\":\"2024-03-05T10:00:00Z\"}," +
            "{\"type\":\"Unit\",\"entityId\":\"u-1\",\"source\":\"cad\",\"time\":\"2024-03-05T10:00:00Z\",\"data\":{\"unitDetail\":{\"callSign\":\"A1\"}}}]}}"), CancellationToken.None);
        // No handler is registered for this type; the assertion that only r-1 and r-3 were handled
        // shows it is passed over without stopping the message after it.
        processor.ProcessResponse(new ClientWebSocketResponse("{\"type\":\"SomethingNew\",\"responseId\":\"r-2\"}"), CancellationToken.None);
        processor.ProcessResponse(new ClientWebSocketResponse("{\"type\":\"EchoResponse\",\"responseId\":\"r-3\",\"payload\":{\"correlationId\":\"c-3\"}}"), CancellationToken.None);
        // WaitAsync throws TimeoutException after five seconds, which fails the test if the echo
        // handler never runs.
        await done.Task.WaitAsync(TimeSpan.FromSeconds(5));

        Assert.Equal(new[] { "r-1", "r-3" }, handled.Select(r => r.ResponseId));
        // Each element of addCad is read as the subtype named by its own type field: Incident
        // gives EventResponseIncident, and Unit gives EventResponseUnit with its nested data, so
        // the call sign A1 comes through.
        var added = ((EventChanges)handled[0]).Payload.AddCad.ToList();
        Assert.IsType<EventResponseIncident>(added[0]);
        Assert.Equal("A1", Assert.IsType<EventResponseUnit>(added[1]).Data.UnitDetail.CallSign);
        processor.StopProcessing();
    }

    [Fact]
    public async Task Request_IsSentKeyedByItsType()
    {
        var (host, streaming, _) = await StartAsync();
        await using var _ = host;

        await streaming.SendRequestAsync(new EchoRequest { RequestId = "q-1", Payload = new EchoRequestPayload { CorrelationId = "c-1" } }, CancellationToken.None);

        // Single fails unless exactly one message went out, so the request is neither dropped nor
        // sent twice.
        var sent = host.Socket.Sent.Single();
        Assert.Equal(("q-1", "EchoRequest"), (sent.Id, sent.RequestType));
        var json = JObject.Parse(sent.Message);
        // The serialized request must put the type property first, ahead of the payload.
        Assert.Equal("type", json.Properties().First().Name);
        Assert.Equal("EchoRequest", (string?)json["type"]);
        Assert.Equal("c-1", (string?)json["payload"]!["correlationId"]);
    }

    [Fact]
    public async Task ConnectedSocket_RegistersTheDevice_AndTheReplyDecidesTheBackOff()
    {
        var (host, streaming, processor) = await StartAsync();
        await using var _ = host;
        var replies = new List<int?>();
        var registered = new TaskCompletionSource();
        // The program builds its required components at start; the connection set-up is one.
        var requiredComponents = host.Services.GetServices<IRequiredComponent>().ToList();
        streaming.RegisterForResponse<ConnectionResponse>((response, _) =>
        {
            replies.Add(response.Payload.Result);
            // Two replies are fed below, so the signal fires only once both the refusal and the
            // acceptance have been handled.
            if (replies.Count == 2) registered.SetResult();
            return Task.CompletedTask;
        });

        // Moving the socket to Connected is what triggers the registration request, and the test
        // waits until the socket has recorded it before feeding any reply.
        host.Socket.ChangeState(ClientWebSocketState.Connected);
        await WaitUntil(() => host.Socket.Sent.Count == 1);
        // The 503 reply is expected to cost one back-off reconnect and the 200 reply one back-off
        // reset, which the counts asserted below pin down as (1, 1).
        processor.ProcessResponse(new ClientWebSocketResponse(Reply(HttpStatusCode.ServiceUnavailable)), CancellationToken.None);
        processor.ProcessResponse(new ClientWebSocketResponse(Reply(HttpStatusCode.OK)), CancellationToken.None);
        await registered.Task.WaitAsync(TimeSpan.FromSeconds(5));

        var sent = host.Socket.Sent.Single();
        // There is still exactly one sent message, so the refused reply did not lead to a second
        // registration request here.
        Assert.Equal(("connect-1", "ConnectionRequest"), (sent.Id, sent.RequestType));
        Assert.Equal((1, 1), (host.Socket.BackOffReconnects, host.Socket.BackOffResets));
        Assert.Equal(StreamingState.FullyConnected, streaming.State);
        // Resolving the required components above forces them to be built, and the list must not
        // be empty.
        Assert.NotEmpty(requiredComponents);
        processor.StopProcessing();
    }

    /// <summary>
    /// Puts the numeric status code in payload.result, for example 503 for ServiceUnavailable and
    /// 200 for OK, and the handler reads it back as an int.
    /// </summary>
    private static string Reply(HttpStatusCode status) =>
        "{\"type\":\"ConnectionResponse\",\"responseId\":\"r\",\"payload\":{\"correlationId\":\"correlation-1\",\"result\":" + (int)status + "}}";

    private static async Task WaitUntil(Func<bool> condition)
    {
        // Polls up to 100 times at 50 ms, about five seconds, then checks once more, so a
        // condition that is still false fails the assertion instead of returning quietly.
        for (var i = 0; i < 100 && !condition(); i++)
            await Task.Delay(50);
        Assert.True(condition());
    }
}
