/*
 * Uploads one encrypted log file as a pending task. Initialize stores the path and marks the task
 * pending. When the task runs, the file is decrypted and read line by line, and each line that
 * parses as a JSON object joins a body. The body is wrapped with sender metadata and posted
 * through a logging client. The file is deleted after a successful send or a non-retryable gateway
 * error, unless cancellation was requested, and is kept for every soft error.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.GatewayClients.Generated.Logging;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Session;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Newtonsoft.Json.Linq;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace Pelravel.Responder.Core.Logging.Internal.Upload.LogSender
{
    public class LogUploadPendingTask:BasePendingTask, IParameterized<string>
    {
        private readonly IFactory<ILoggingClient> _clientFactory;
        private readonly IDeviceService _deviceService;
        private readonly IAppInstallInfoService _appInstallInfoService;
        private readonly IStreamEncryption _streamEncryption;
        private string _filePath;

        /// <summary>
        /// The base task gets a no-op logger, so its own log output is dropped.
        /// </summary>
        public LogUploadPendingTask(IFactory<ILoggingClient> clientFactory, IDeviceService deviceService, IAppInstallInfoService appInstallInfoService, IStreamEncryption streamEncryption):base(NullLogger<LogUploadPendingTask>.Instance)
        {
            _clientFactory = clientFactory;
            _deviceService = deviceService;
            _appInstallInfoService = appInstallInfoService;
            _streamEncryption = streamEncryption;
        }

        /// <summary>
        /// Must be called before the task runs, because _filePath is set only here and every
        /// execution step reads it.
        /// </summary>
        public void Initialize(string filePath)
        {
            _filePath = filePath;
            SetPending(true);
        }

        protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
        {
            try
            {
                if (!cancellationToken.IsCancellationRequested)
                {
                    await SendLogFile(_filePath, cancellationToken);
                }
                else
                {
                    // If cancellation is seen before the send, the task returns SoftError without
                    // opening the file.
                    return ExecutionResult.SoftError;
                }

                // Reached only when the send returned without throwing.
                DeleteLogFile(_filePath, cancellationToken);
                return ExecutionResult.Success;
            }
            catch (ApiException e) when (!e.StatusCode.IsRetryable())
            {
                // A gateway status that IsRetryable rejects ends in HardError, and the file is
                // removed so it cannot be uploaded again.
                DeleteLogFile(_filePath, cancellationToken);
                return ExecutionResult.HardError;
            }
            catch (OperationCanceledException)
            {
                return ExecutionResult.SoftError;
            }
            catch
            {
                // Cancellation and every other exception, including retryable gateway statuses and
                // read or decryption errors, return SoftError and keep the file.
                return ExecutionResult.SoftError;
            }
        }

        private async Task SendRequest(LogEntries request, CancellationToken cancellationToken)
        {
            if (request != null)
            {
                cancellationToken.ThrowIfCancellationRequested();

                // A client is created from the factory for each send rather than held by the task.
                var client = _clientFactory.Create();
                await client.AddLogsAsync(request, cancellationToken);
            }
        }

        private async Task<LogEntries> GetRequest(string filePath, CancellationToken cancellationToken)
        {
            LogEntries logEntries = null;
            var body = await LoadBody(filePath, cancellationToken);

            if (body != null)
            {
                logEntries = new LogEntries
                {
                    Metadata = GetSenderMetaData(),
                    Logs = body
                };
            }

            return logEntries;
        }

        private Metadata GetSenderMetaData()
        {
            // These values are read at send time from the install info, the application session
            // and the device.
            return new Metadata
            {
                AppInstallId = _appInstallInfoService.AppInstallationInfo.AppInstallId,
                AppSessionId = ApplicationSession.SessionId,
                DeviceId = _deviceService.Device.Id,
                DeviceName = _deviceService.Device.Description,
                DeviceType = _deviceService.Device.Type
            };
        }

        private async Task<Body> LoadBody(string filePath, CancellationToken cancellationToken)
        {
            var body = new Body();
            await ForEachLine(filePath, line => AddLine(body, line), cancellationToken);
            return body;
        }

        private void AddLine(Body body, string line)
        {
            try
            {
                // A line that is not a complete JSON object is skipped. For example, the lines
                // {"a":1}, a truncated fragment and {"b":2} give a body of two entries.
                var logEntry = JObject.Parse(line);
                body.Add(logEntry);
            }
            catch (Exception)
            {
                // ignore bad lines
            }
        }

        private async Task ForEachLine(string filePath, System.Action<string> lineAction, CancellationToken cancellationToken)
        {
            // The file is opened for asynchronous reads with a 4096-byte buffer and shared read
            // access, decrypted as a logging JSON file, and read as UTF-8. The nested usings
            // dispose them in reverse order.
            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, true))
            using (var decryptedStream = _streamEncryption.CreateDecryptingStream(stream, EncryptedContentType.LoggingJsonFile))
            using (var reader = new StreamReader(decryptedStream, Encoding.UTF8))
            {
                string line;
                while ((line = await reader.ReadLineAsync()) != null)
                {
                    // Cancellation is checked after each line is read and before it is handled;
                    // the OperationCanceledException becomes SoftError.
                    cancellationToken.ThrowIfCancellationRequested();
                    lineAction(line);
                }
            }
        }

        private async Task SendLogFile(string filePath, CancellationToken cancellationToken)
        {
            var request = await GetRequest(filePath, cancellationToken);
            await SendRequest(request, cancellationToken);
        }

        private void DeleteLogFile(string filePath, CancellationToken cancellationToken)
        {
            // When cancellation is requested, the file stays on disk while the caller still
            // returns Success or HardError.
            if (cancellationToken.IsCancellationRequested)
                return;

            File.Delete(filePath);
        }
    }
}
