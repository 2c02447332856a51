using System.Net;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.Logging.Internal.Upload.Context;
using Pelravel.Responder.Core.Logging.Internal.Upload.LogSender;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Tests.Media;
using Xunit;

namespace Pelravel.Responder.Tests.Logging;

/// <summary>
/// The upload of the program's log files, through the log upload part as the host registers it:
/// the finished files of the logs folder, written encrypted as the log sink writes them, are sent
/// to the gateway while the comms are up, and a file is forgotten once the gateway has it.
/// </summary>
public class LogUploadTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("logs-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    private string LogsFolder => Path.Combine(_root, "Global", "Logs");

    /// <summary>
    /// The gateway answers the upload with the given status. The program starts with a finished
    /// log file from an earlier run in the folder and signs in; once the comms are up, the log sink
    /// starts the next file.
    /// </summary>
    private async Task<MediaTestHost> StartWithAFinishedLogAsync(HttpStatusCode reply, params string[] lines)
    {
        var host = new MediaTestHost(_root, s => s.AddLogUploadComponents());
        host.Gateway.Reply("POST", "/v1/logs", reply);
        // Created at start-up, before the comms come up, as the host's required components are.
        host.Get<ILogUploadService>();
        await host.StartAsync();
        await WriteLogAsync(host, "log20260101.json", lines);
        // The upload service hears the comms come up before this later listener does.
        var connected = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        host.Get<ICommsStatusManager>().StatusChanged += (_, change) =>
        {
            if (change.NewStatus == CommsStatus.Connected)
                connected.TrySetResult();
        };
        await host.SignInAsync();
        await connected.Task.WaitAsync(TimeSpan.FromSeconds(10));
        await WriteLogAsync(host, "log20260102.json", """{"message":"current"}""");
        return host;
    }

    private async Task WriteLogAsync(MediaTestHost host, string name, params string[] lines)
    {
        var encryption = host.Get<IStreamEncryption>();
        await using var file = File.Create(Path.Combine(LogsFolder, name));
        await using var writer = new StreamWriter(encryption.CreateEncryptingStream(file, EncryptedContentType.Logs, RepositoryScope.Global));
        foreach (var line in lines)
            await writer.WriteLineAsync(line);
    }

    [Fact]
    public async Task AFinishedLogFile_IsSentWithItsSender_AndThenForgotten()
    {
        await using var host = await StartWithAFinishedLogAsync(HttpStatusCode.OK,
            """{"level":"Information","message":"signed in"}""", "{\"level\":", """{"level":"Error","message":"no fix"}""");
        await MediaTestHost.UntilAsync(() => !File.Exists(Path.Combine(LogsFolder, "log20260101.json")));

        var (request, body) = Assert.Single(host.Gateway.Received);
        Assert.Equal("POST /v1/logs", request);
        var sent = JObject.Parse(Encoding.UTF8.GetString(body));
        Assert.Equal(["signed in", "no fix"], sent["logs"]!.Select(l => (string)l["message"]!));
        Assert.Equal(("device-1", "Car 12", "MDT", "install-1"),
            ((string)sent["metadata"]!["deviceId"]!, (string)sent["metadata"]!["deviceName"]!, (string)sent["metadata"]!["deviceType"]!, (string)sent["metadata"]!["appInstallId"]!));
        Assert.True(File.Exists(Path.Combine(LogsFolder, "log20260102.json")));
    }

    /// <summary>
    /// A refusal that sending again can't change drops the file; any other failure keeps it for the
    /// next try.
    /// </summary>
    [Theory]
    [InlineData(HttpStatusCode.BadRequest, false)]
    [InlineData(HttpStatusCode.NotImplemented, true)]
    public async Task AFailedSend_KeepsTheFileOnlyWhenItMaySucceedLater(HttpStatusCode status, bool kept)
    {
        await using var host = await StartWithAFinishedLogAsync(status, """{"message":"signed in"}""");

        await MediaTestHost.UntilAsync(() => host.Gateway.Received.Count == 1);
        await Task.Delay(300);

        Assert.Equal(kept, File.Exists(Path.Combine(LogsFolder, "log20260101.json")));
    }
}
