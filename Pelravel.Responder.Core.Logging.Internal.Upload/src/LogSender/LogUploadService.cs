/*
 * Queues upload tasks for finished log files in the app's Global/Logs folder. A file watcher on
 * log?*.json raises events only while the comms status is Connected. On each Created event, the
 * folder is listed under a lock and a LogUploadPendingTask is added to the send runner for every
 * file not yet queued. Each queued file is recorded in _addedFiles so that it is queued only once.
 * The file whose creation raised the event is left out and is picked up by a later event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Logging.Internal.Upload.Context;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Core.Logging.Internal.Upload.LogSender
{
    public class LogUploadService : ILogUploadService, ISessionAware, IRequiredComponent
    {
        private readonly ILogger<LogUploadService> _logger;
        private readonly IParameterizedFactory<LogUploadPendingTask, string> _logUploadPendingTaskFactory;
        private readonly IPendingTaskRunner _senderRunner;
        private readonly FileSystemWatcher _fileSystemWatcher;
        private readonly string _directory;
        private readonly string _pattern;
        private readonly Lock _lock = new();
        /// <summary>
        /// Paths already handed to the runner; pruned of files no longer on disk, and cleared on
        /// Unload so that remaining files are queued again.
        /// </summary>
        private readonly HashSet<string> _addedFiles = [];

        public LogUploadService(
            ILogger<LogUploadService> logger,
            IPendingTaskRunnerFactory pendingTaskRunnerFactory,
            ICommsStatusManager commsStatusManager,
            IStorageLocationManager storageLocationManager,
            IOptions<LogUploadSettings> settingsOptions,
            IParameterizedFactory<LogUploadPendingTask, string> logUploadPendingTaskFactory
        )
        {
            _logger = logger;
            _logUploadPendingTaskFactory = logUploadPendingTaskFactory;
            // The watcher starts with events off, so nothing is queued until a Connected status
            // arrives.
            commsStatusManager.StatusChanged += CommsStatusManagerOnStatusChanged;

            _directory = storageLocationManager.CreateAppDataSubDirectory("Global/Logs");
            _pattern = "log?*.json";

            var settings = settingsOptions.Value;
            _senderRunner = pendingTaskRunnerFactory.Create(settings.SendRunner);

            _fileSystemWatcher = new FileSystemWatcher(_directory, _pattern);
            _fileSystemWatcher.Created += OnFileSystemChange;
        }

        private void CommsStatusManagerOnStatusChanged(object sender, CommsStatusChange e)
        {
            switch (e.NewStatus)
            {
                case CommsStatus.Connected:
                    _fileSystemWatcher.EnableRaisingEvents = true;
                    break;
                case CommsStatus.NotLoggedIn:
                case CommsStatus.ConnectionFailing:
                case CommsStatus.AuthenticationFailing:
                    _fileSystemWatcher.EnableRaisingEvents = false;
                    break;
                default:
                    // Any other status value throws from inside the StatusChanged handler.
                    throw new ArgumentOutOfRangeException(nameof(e), e, null);
            }
        }

        private void OnFileSystemChange(object source, FileSystemEventArgs e)
        {
            using var _ = _lock.EnterScope();
            try
            {
                // ToList materializes the lazy query before _addedFiles is changed below, since
                // the query filters against that set.
                var filePaths = ListAllNewFilesUnsafe().ToList();
                // Example: with log1.json queued and log2.json just created, nothing is queued;
                // when log3.json appears, log2.json is queued and log3.json waits.
                filePaths.Remove(e.FullPath);
                foreach (var filePath in filePaths)
                {
                    var task = _logUploadPendingTaskFactory.Create(filePath);
                    _senderRunner.Add(task);
                    _addedFiles.Add(filePath);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed; files added before the failure stay recorded,
                // and the rest are picked up on the next event.
                _logger.LogError(ex, "Error adding log file upload task");
            }
        }

        /// <summary>
        /// Must be called while holding _lock, since it reads and changes _addedFiles; the returned
        /// query is lazy and re-lists the folder.
        /// </summary>
        private IEnumerable<string> ListAllNewFilesUnsafe()
        {
            var allFiles = Directory.EnumerateFiles(_directory, _pattern);
            // Drops entries whose files were deleted, for instance by a finished upload, so the
            // set stays small and a reused name is queued again.
            _addedFiles.RemoveWhere(x => !allFiles.Contains(x));
            return allFiles.Where(x => !_addedFiles.Contains(x));
        }

        public void Unload()
        {
            // Takes the same lock as the event handler, so clearing cannot interleave with
            // queuing.
            using var _ = _lock.EnterScope();
            _addedFiles.Clear();
        }
    }
}
