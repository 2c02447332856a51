/*
 * Uploads one encrypted log file as a retryable pending task. Initialize records the path and
 * marks the task pending. When the task runs, it opens and decrypts the file and parses each line
 * as a JSON object into a body. It wraps the body with sender metadata and posts it through a
 * newly created logging client. The file is deleted after a successful send or a non-retryable
 * gateway error, and stays on disk in every other case.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging.Abstractions;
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

namespace Pelravel.Responder.Core.Logging.Internal.Upload.LogSender
{
    public class LogUploadPendingTask : BasePendingTask, IParameterized<string>
    {
        private readonly IFactory<Pelravel.Responder.Core.GatewayClients.Generated.Logging.ILoggingClient>
            _clientFactory;

        private readonly IDeviceService _deviceService;
        private readonly IAppInstallInfoService _appInstallInfoService;
        private readonly IStreamEncryption _streamEncryption;
        private string _filePath;

        /// <summary>
        /// Passes a null logger to the base task, so anything the base class logs is discarded.
        /// </summary>
        public LogUploadPendingTask(
            IFactory<Pelravel.Responder.Core.GatewayClients.Generated.Logging.ILoggingClient> clientFactory,
            IDeviceService deviceService,
            IAppInstallInfoService appInstallInfoService,
            IStreamEncryption streamEncryption
        ) : base(NullLogger<LogUploadPendingTask>.Instance)
        {
            _clientFactory = clientFactory;
            _deviceService = deviceService;
            _appInstallInfoService = appInstallInfoService;
            _streamEncryption = streamEncryption;
        }

        /// <summary>
        /// Must run before the task executes, because _filePath is set only here; SetPending puts
        /// the base task into its pending state.
        /// </summary>
        public void Initialize(string filePath)
        {
            _filePath = filePath;
            SetPending();
        }

        protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Deletion follows only when SendLogFile returns without throwing.
                await SendLogFile(_filePath, cancellationToken);
                DeleteLogFile(_filePath);
                return ExecutionResult.Success;
            }
            catch (ApiException ex) when (!ex.StatusCode.IsRetryable())
            {
                // For a status that IsRetryable rejects, the file is removed and the task ends as
                // PermanentFailure instead of Failure, so it is not run again.
                DeleteLogFile(_filePath);
                return ExecutionResult.PermanentFailure;
            }
            catch (OperationCanceledException)
            {
                // Cancellation and every other failure, including retryable gateway statuses,
                // return Failure, to be retried, and leave the file in place.
                return ExecutionResult.Failure;
            }
            catch (Exception)
            {
                return ExecutionResult.Failure;
            }
        }

        private async Task SendRequest(LogEntries request, CancellationToken cancellationToken)
        {
            // A null request sends nothing; a file that could not be loaded has already thrown.
            if (request == null)
            {
                return;
            }

            // A fresh client is created for every send rather than one being held by the task.
            var loggingClient = _clientFactory.Create();
            await loggingClient.AddLogsAsync(request, cancellationToken);
        }

        private async Task<LogEntries> GetRequest(string filePath, CancellationToken cancellationToken)
        {
            LogEntries request = null;
            // A null body passes through as a null request.
            var body = await LoadBody(filePath, cancellationToken);
            if (body != null)
            {
                request = new LogEntries()
                {
                    Metadata = GetSenderMetaData(),
                    Logs = body,
                };
            }

            return request;
        }

        private Pelravel.Responder.Core.GatewayClients.Generated.Logging.Metadata GetSenderMetaData()
        {
            // Values are read at send time from the install info, the current application session
            // and the device's host info.
            return new Pelravel.Responder.Core.GatewayClients.Generated.Logging.Metadata()
            {
                AppInstallId = _appInstallInfoService.AppInstallationInfo.AppInstallId,
                AppSessionId = ApplicationSession.SessionId,
                DeviceId = _deviceService.DeviceInfo.Id,
                DeviceName = _deviceService.DeviceInfo.HostInfo.Description,
                DeviceType = _deviceService.DeviceInfo.HostInfo.Type,
            };
        }

        /// <summary>
        /// A read or decryption error anywhere reaches the caller, so the file is kept for a retry,
        /// while a single bad line is only skipped by AddLine.
        /// </summary>
        private async Task<Body> LoadBody(string filePath, CancellationToken cancellationToken)
        {
            var body = new Body();
            await ForEachLine(filePath, (line) => { AddLine(body, line); }, cancellationToken);
            return body;
        }

        private void AddLine(Body body, string line)
        {
            try
            {
                // Each line must be a complete JSON object; for example, lines {"a":1}, a
                // truncated fragment and {"b":2} yield a body with two entries.
                var json = JObject.Parse(line);
                body.Add(json);
            }
            catch (Exception)
            {
            }
        }

        private async Task ForEachLine(string filePath, Action<string> lineAction, CancellationToken cancellationToken)
        {
            // Stops before opening the file if cancellation was already requested; the read loop
            // also passes the token for each line.
            cancellationToken.ThrowIfCancellationRequested();
#pragma warning disable IDISP001
            // Opened for asynchronous reads with a 4096-byte buffer, sharing read access only;
            // IDISP001 is suppressed because the await using below disposes it.
            var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read, 4096, true);
#pragma warning restore IDISP001
            await using (stream)
            {
#pragma warning disable IDISP001
                // Decrypts with the log content type and global repository scope; its nested
                // block disposes it before the file stream underneath.
                var decryptedStream = _streamEncryption.CreateDecryptingStream(
                    stream,
                    EncryptedContentType.Logs,
                    RepositoryScope.Global
                );
#pragma warning restore IDISP001
                await using (decryptedStream)
                {
                    using var reader = new StreamReader(decryptedStream, Encoding.UTF8);
                    // ReadLineAsync returns null at the end of the decrypted data, which ends the
                    // loop; each UTF-8 line goes to lineAction as it is read.
                    while (await reader.ReadLineAsync(cancellationToken) is { } line)
                    {
                        lineAction(line);
                    }
                }
            }
        }

        private async Task SendLogFile(string filePath, CancellationToken cancellationToken)
        {
            var request = await GetRequest(filePath, cancellationToken);
            await SendRequest(request, cancellationToken);
        }

        private void DeleteLogFile(string filePath)
        {
            // File.Delete does nothing if the file is already gone; if it throws after a
            // successful send, the general catch returns Failure.
            File.Delete(filePath);
        }
    }
}
