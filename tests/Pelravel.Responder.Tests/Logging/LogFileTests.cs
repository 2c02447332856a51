using System.Net;
using System.Text;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.Core.Logging.Internal.Upload.Context;
using Pelravel.Responder.Core.Logging.Internal.Upload.LogSender;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Session;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Internal.Encryption;
using Pelravel.Responder.Tests.Media;
using Xunit;

namespace Pelravel.Responder.Tests.Logging;

/// <summary>
/// The program's log file, through the Serilog part as the host registers it: what the program
/// logs goes, enriched, into an encrypted file of the logs folder once global storage has loaded,
/// in the form the log upload reads and sends. The host's logger is also Serilog's static logger,
/// so tests that set or close that logger run one at a time.
/// </summary>
[Collection("Serilog's static logger")]
public class LogFileTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("logfile-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    private string LogsFolder => Path.Combine(_root, "Global", "Logs");

    [Fact]
    public async Task WhatTheProgramLogs_IsWrittenEncryptedAndEnriched_AndSentByTheLogUpload()
    {
        await using var host = new MediaTestHost(_root, s => s.AddLoggingInfrastructureComponents()
            .AddSerilogComponents()
            .AddLogUploadComponents());
        StartLoggingEncryption(host);
        host.Gateway.Reply("POST", "/v1/logs", HttpStatusCode.OK);
        host.Get<ILogUploadService>();
        await host.StartAsync();

        host.Get<ILogger<LogFileTests>>().LogWarning("No fix for {Unit}", "car-12");
        // As at shutdown: the file is closed.
        host.Get<ILoggingService>().FlushAndCloseLogging();
        var file = Assert.Single(Directory.GetFiles(LogsFolder, "log?*.json"));

        // Signed in, with the comms up, the next day's file is started: this one is finished.
        var connected = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        host.Get<ICommsStatusManager>().StatusChanged += (_, change) =>
        {
            if (change.NewStatus == CommsStatus.Connected)
                connected.TrySetResult();
        };
        await host.SignInAsync();
        await connected.Task.WaitAsync(TimeSpan.FromSeconds(10));
        await File.WriteAllBytesAsync(Path.Combine(LogsFolder, "log99991231.json"), []);
        await MediaTestHost.UntilAsync(() => !File.Exists(file));

        var (_, body) = Assert.Single(host.Gateway.Received);
        var logs = JObject.Parse(Encoding.UTF8.GetString(body))["logs"]!;
        var noFix = logs.Single(l => (string?)l["@mt"] == "No fix for {Unit}");
        Assert.Equal(("Warning", "car-12", ApplicationSession.SessionId),
            ((string?)noFix["@l"], (string?)noFix["Unit"], (string?)noFix["appSessionId"]));
        Assert.Subset(((JObject)noFix).Properties().Select(p => p.Name).ToHashSet(),
            new HashSet<string> { "agency", "hostname", "deviceId", "appSessionId", "username", "environment", "appVersion", "oid" });
    }

    /// <summary>
    /// Until global storage has loaded there is no folder and no key: what is logged meanwhile is
    /// held, and written first, in order, when the file starts.
    /// </summary>
    [Fact]
    public async Task WhatIsLoggedBeforeStorageLoads_IsHeld_AndWrittenFirst()
    {
        await using var host = new MediaTestHost(_root, s => s.AddSerilogComponents());
        StartLoggingEncryption(host);
        var logger = host.Get<ILogger<LogFileTests>>();

        logger.LogInformation("Starting {Step}", 1);
        Assert.False(Directory.Exists(LogsFolder));
        await host.StartAsync();
        logger.LogInformation("Started {Step}", 2);

        var templates = ReadLog(host, Assert.Single(Directory.GetFiles(LogsFolder))).Select(l => (string?)l["@mt"]).ToList();
        Assert.Equal("Starting {Step}", templates[0]);
        Assert.Equal("Started {Step}", templates[^1]);
    }

    /// <summary>
    /// The start service creates the shutdown-aware components (through the shutdown service)
    /// before it loads global storage; logging needs the one that hands storage's encryption on.
    /// </summary>
    private static void StartLoggingEncryption(MediaTestHost host) =>
        ActivatorUtilities.CreateInstance<LoggingEncryptionManager>(host.Services);

    private static List<JObject> ReadLog(MediaTestHost host, string path)
    {
        using var file = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
        using var reader = new StreamReader(host.Get<IStreamEncryption>()
            .CreateDecryptingStream(file, EncryptedContentType.Logs, RepositoryScope.Global));
        var lines = new List<JObject>();
        while (reader.ReadLine() is { } line)
            lines.Add(JObject.Parse(line));
        return lines;
    }
}
