/*
 * Pushes generated PDF captures through the upload path against the host's Gateway. The Gateway
 * answers each request from queued routes, once each and in the order added, and records every
 * request with its body. The tests check the request order, the initiate size and the chunk bodies
 * for a clean upload. They also show that a refused chunk or a failed chain-of-custody check
 * starts the whole upload again under a new evidence id.
 */
using System.Net;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Media.Capture.Generated;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Upload;
using Xunit;

namespace Pelravel.Responder.Tests.Media;

/// <summary>
/// The upload of captured evidence, through the media part as the host registers it: the capture
/// is stored, initiated with the gateway, sent in the chunks the gateway hands out, completed and
/// verified.
/// </summary>
public class EvidenceUploadTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("media-").FullName;
    /// <summary>
    /// There are 250 lines of the form "line" plus five digits plus a newline, each 10 bytes, which
    /// makes 2500 bytes. This matches the chunks 0–1000 and 1000–2500 and the size of 2500 checked
    /// below.
    /// </summary>
    private readonly byte[] _pdf = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Range(0, 250).Select(i => $"line{i:D5}\n")));

    public void Dispose() => Directory.Delete(_root, true);

    /// <summary>
    /// Builds the initiate reply: the evidence id, an expiry well ahead, and the chunk list. With a
    /// $$ raw string, the interpolation holes are {{ }}, so the JSON's single braces stay literal.
    /// </summary>
    private static string Initiated(string evidenceId, params string[] chunks) =>
        $$"""{"evidenceId":"{{evidenceId}}","expiryTime":"2999-01-01T00:00:00Z","chunks":[{{string.Join(",", chunks)}}]}""";

    /// <summary>
    /// Each chunk gives its byte offset and length in the file, a PUT url, and one header. Gateway
    /// matches on path and query only, so the blob host in the url plays no part in routing.
    /// </summary>
    private static string Chunk(string url, long offset, long length) =>
        $$"""{"offset":{{offset}},"length":{{length}},"method":"PUT","url":"https://blob.test{{url}}","headers":[{"key":"x-blob-type","value":"block"}]}""";

    [Fact]
    public async Task ACapturedFile_IsSentInTheGatewaysChunks_AndMarkedUploaded()
    {
        await using var host = new MediaTestHost(_root, s => s.AddMediaComponents());
        // The routes are listed in the order the upload must call them; a request with no
        // remaining route would get 404.
        host.Gateway
            .Reply("POST", "/v1/files", HttpStatusCode.OK, Initiated("ev-1", Chunk("/c0", 0, 1000), Chunk("/c1", 1000, 1500)))
            .Reply("PUT", "/c0", HttpStatusCode.Created)
            .Reply("PUT", "/c1", HttpStatusCode.Created)
            .Reply("POST", "/v1/files/ev-1/complete", HttpStatusCode.OK)
            .Reply("GET", "/v1/files/ev-1/chainOfCustody", HttpStatusCode.OK, """{"status":"SUCCESS"}""");
        await host.SignInAsync();

        var item = await host.Get<IGeneratedPdfCaptureService>().StartCaptureAndQueueForUploadAsync(new MemoryStream(_pdf), "report.pdf");
        // UntilAsync polls every 20 ms and throws once ten seconds pass, so a stalled upload fails
        // the test instead of hanging it.
        await MediaTestHost.UntilAsync(() => item.State == EvidenceState.UploadComplete);

        Assert.Equal("ev-1", item.EvidenceId);
        Assert.Equal(EvidenceUploadStage.Complete, item.UploadMonitor!.Stage);
        Assert.Equal(
            ["POST /v1/files", "PUT /c0", "PUT /c1", "POST /v1/files/ev-1/complete", "GET /v1/files/ev-1/chainOfCustody"],
            host.Gateway.Requests);
        var received = host.Gateway.Received.ToList();
        // received[0] is the initiate POST; its body reports the whole 2500-byte size.
        Assert.Contains("\"size\":2500", Encoding.UTF8.GetString(received[0].Body));
        // Chunk bodies are slices of the file at the offsets handed out: bytes 0–999 go to /c0 and
        // 1000–2499 go to /c1.
        Assert.Equal(_pdf[..1000], received[1].Body);
        Assert.Equal(_pdf[1000..], received[2].Body);
    }

    [Fact]
    public async Task AFailedChunk_StartsTheUploadAgain()
    {
        // An in-memory setting overrides appsettings.json so the upload runner retries after 0.1
        // s, well inside UntilAsync's ten seconds.
        await using var host = new MediaTestHost(_root, s => s.AddMediaComponents(),
            ("Evidence:UploadEvidenceRunner:InitialRetryInterval", "PT0.1S"));
        // /c1 is refused with 403. The second initiate then gives a new id and one chunk covering
        // all 2500 bytes, so a completed run proves the upload restarted from the beginning rather
        // than resuming at /c1.
        host.Gateway
            .Reply("POST", "/v1/files", HttpStatusCode.OK, Initiated("ev-1", Chunk("/c0", 0, 1000), Chunk("/c1", 1000, 1500)))
            .Reply("PUT", "/c0", HttpStatusCode.Created)
            .Reply("PUT", "/c1", HttpStatusCode.Forbidden)
            .Reply("POST", "/v1/files", HttpStatusCode.OK, Initiated("ev-2", Chunk("/d0", 0, 2500)))
            .Reply("PUT", "/d0", HttpStatusCode.Created)
            .Reply("POST", "/v1/files/ev-2/complete", HttpStatusCode.OK)
            .Reply("GET", "/v1/files/ev-2/chainOfCustody", HttpStatusCode.OK, """{"status":"SUCCESS"}""");
        await host.SignInAsync();

        var item = await host.Get<IGeneratedPdfCaptureService>().StartCaptureAndQueueForUploadAsync(new MemoryStream(_pdf), "report.pdf");
        await MediaTestHost.UntilAsync(() => item.State == EvidenceState.UploadComplete);

        Assert.Equal("ev-2", item.EvidenceId);
        Assert.Equal(
            ["POST /v1/files", "PUT /c0", "PUT /c1", "POST /v1/files", "PUT /d0", "POST /v1/files/ev-2/complete", "GET /v1/files/ev-2/chainOfCustody"],
            host.Gateway.Requests);
        // Index 4 is PUT /d0 in the request list, which carries the whole file in a single chunk.
        Assert.Equal(_pdf, host.Gateway.Received.ToList()[4].Body);
    }

    [Fact]
    public async Task AFailedVerification_StartsTheUploadAgain()
    {
        await using var host = new MediaTestHost(_root, s => s.AddMediaComponents());
        host.Gateway
            .Reply("POST", "/v1/files", HttpStatusCode.OK, Initiated("ev-1", Chunk("/c0", 0, 2500)))
            .Reply("PUT", "/c0", HttpStatusCode.Created)
            .Reply("POST", "/v1/files/ev-1/complete", HttpStatusCode.OK)
            // The check takes the server a moment: the upload's run has ended when it answers.
            .Reply("GET", "/v1/files/ev-1/chainOfCustody", () =>
            {
                Thread.Sleep(300);
                // A status other than SUCCESS leads to a second initiate, shown by the item ending
                // with id ev-3.
                return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent("""{"status":"NOT_BALANCED"}""") };
            })
            .Reply("POST", "/v1/files", HttpStatusCode.OK, Initiated("ev-3", Chunk("/d0", 0, 2500)))
            .Reply("PUT", "/d0", HttpStatusCode.Created)
            .Reply("POST", "/v1/files/ev-3/complete", HttpStatusCode.OK)
            .Reply("GET", "/v1/files/ev-3/chainOfCustody", HttpStatusCode.OK, """{"status":"SUCCESS"}""");
        await host.SignInAsync();

        var item = await host.Get<IGeneratedPdfCaptureService>().StartCaptureAndQueueForUploadAsync(new MemoryStream(_pdf), "report.pdf");
        await MediaTestHost.UntilAsync(() => item.State == EvidenceState.UploadComplete);

        Assert.Equal("ev-3", item.EvidenceId);
        // The count is eight: two attempts, each with an initiate, one chunk, a complete and a
        // chain-of-custody check.
        Assert.Equal(8, host.Gateway.Requests.Count());
    }
}
