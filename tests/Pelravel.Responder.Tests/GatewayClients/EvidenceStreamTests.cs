/*
 * Tests the evidence stream client's chunked upload against a host whose scripted gateway records
 * each request. Two links cut a ten-byte file into bytes 0–5 and 6–9, each with its own URL and
 * method. The tests check what each request carried, what the monitor heard and how a failed chunk
 * stops the rest.
 */
using System.Net;
using Pelravel.Responder.Core.GatewayClients.EvidenceStream;
using Pelravel.Responder.Core.GatewayClients.EvidenceStream.Chunk;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Xunit;

namespace Pelravel.Responder.Tests.GatewayClients;

/// <summary>
/// The evidence stream: a file goes up in the chunks the server links to, each its own slice of the
/// file, sent with the link's method and headers, its progress and completion reported.
/// </summary>
public class EvidenceStreamTests
{
    /// <summary>
    /// Bytes 0 through 9, so each sent slice can be compared by value.
    /// </summary>
    private static readonly byte[] s_file = Enumerable.Range(0, 10).Select(i => (byte)i).ToArray();

    /// <summary>
    /// Chunk 1 has Start 0 and Length 6, bytes 0–5; chunk 2 has Start 6 and Length 4, bytes 6–9;
    /// together they cover the whole file.
    /// </summary>
    private static ChunkLink[] Links() =>
    [
        new() { ChunkNumber = 1, Start = 0, Length = 6, Method = ChunkHttpMethod.PUT, Url = "https://storage.test/chunk/1",
            Headers = [new ChunkHeader { Key = "x-chunk-sign", Value = "s-1" }] },
        new() { ChunkNumber = 2, Start = 6, Length = 4, Method = ChunkHttpMethod.POST, Url = "https://storage.test/chunk/2", Headers = [] },
    ];

    [Fact]
    public async Task Upload_SendsEachSliceToItsLink_AndReportsItsProgress()
    {
        await using var host = new GatewayClientsTestHost();
        var bodies = new List<byte[]>();
        // One reply per chunk, in order, Created and then OK; each reply copies the body it
        // received.
        host.Gateway
            .Reply(r => { bodies.Add(r.Content!.ReadAsByteArrayAsync().Result); return new HttpResponseMessage(HttpStatusCode.Created); })
            .Reply(r => { bodies.Add(r.Content!.ReadAsByteArrayAsync().Result); return new HttpResponseMessage(HttpStatusCode.OK); });
        var client = await host.StartAsync<IEvidenceStreamClient>();
        var monitor = new Monitor();

        await client.UploadAsync(new MemoryStream(s_file), Links(), monitor, CancellationToken.None);

        var requests = host.Gateway.Received.Select(r => r.Request).ToList();
        Assert.Equal(new[] { HttpMethod.Put, HttpMethod.Post }, requests.Select(r => r.Method));
        Assert.Equal("https://storage.test/chunk/2", requests[1].RequestUri!.AbsoluteUri);
        Assert.Equal("s-1", requests[0].Content!.Headers.GetValues("x-chunk-sign").Single());
        // No bearer token is added to the requests sent to the chunk links.
        Assert.Null(requests[0].Headers.Authorization);
        Assert.Equal(new[] { s_file[..6], s_file[6..] }, bodies);
        // One progress report per chunk in this run, each with the chunk's full length: 6, then 4.
        Assert.Equal(new[] { (1L, 6L), (2L, 4L) }, monitor.BytesSent);
        Assert.Equal(new[] { 1L, 2L }, monitor.Completed);
    }

    [Fact]
    public async Task FailedChunk_EndsTheUpload_BeforeTheNextChunk()
    {
        await using var host = new GatewayClientsTestHost();
        // Only one reply is scripted, so the single recorded request shows that the second chunk
        // was never sent.
        host.Gateway.Reply(HttpStatusCode.Forbidden);
        var client = await host.StartAsync<IEvidenceStreamClient>();
        var monitor = new Monitor();

        var failure = await Assert.ThrowsAsync<ApiException>(() =>
            client.UploadAsync(new MemoryStream(s_file), Links(), monitor, CancellationToken.None));

        Assert.Equal(HttpStatusCode.Forbidden, failure.StatusCode);
        Assert.Single(host.Gateway.Received);
        // The refused chunk is not reported complete.
        Assert.Empty(monitor.Completed);
    }

    private sealed class Monitor : IEvidenceStreamUploadMonitor
    {
        public List<(long Chunk, long Bytes)> BytesSent { get; } = new();
        public List<long> Completed { get; } = new();

        public void ChunkBytesSent(ChunkLink chunkLink, long totalChunkBytesSent) => BytesSent.Add((chunkLink.ChunkNumber, totalChunkBytesSent));

        public Task ChunkUploadCompleteAsync(ChunkLink chunkLink, CancellationToken token)
        {
            Completed.Add(chunkLink.ChunkNumber);
            return Task.CompletedTask;
        }
    }
}
