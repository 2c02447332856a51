/*
 * Watches the app-data Global/Logs directory for new log files and queues an upload task for each
 * on a runner built from the SendRunner settings. Comms status changes switch the watcher on only
 * while Online and off for Unknown, Offline and ServiceUnavailable. On each creation event, every
 * matching file not yet queued is queued, except the file that raised the event. A set of queued
 * paths stops repeats, drops paths whose files are gone and is emptied on Unload.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Logging.Internal.Upload.Context;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Logging.Internal.Upload.LogSender
{
    public class LogUploadService : ILogUploadService, ISessionAware
    {
        private readonly IParameterizedFactory<LogUploadPendingTask, string> _logUploadPendingTaskFactory;
        private readonly IPendingTaskRunner _senderRunner;
        private readonly FileSystemWatcher _fileSystemWatcher;
        private readonly string _directory;
        private readonly string _pattern;
        /// <summary>
        /// Paths already handed to the runner. It is pruned as files vanish and cleared on Unload,
        /// so those files can be queued again.
        /// </summary>
        private readonly HashSet<string> _addedFiles = new HashSet<string>();

        public LogUploadService(
            IPendingTaskRunnerFactory pendingTaskRunnerFactory,
            ICommsStatusManager commsStatusManager,
            IStorageLocationManager storageLocationManager,
            IOptions<LogUploadSettings> settingsOptions,
            IParameterizedFactory<LogUploadPendingTask, string> logUploadPendingTaskFactory)
        {
            _logUploadPendingTaskFactory = logUploadPendingTaskFactory;
            commsStatusManager.StatusChanged += CommsStatusManagerOnStatusChanged;

            _directory = storageLocationManager.CreateAppDataSubDirectory("Global/Logs");
            _pattern = "log?*.json";

            var settings = settingsOptions.Value;
            _senderRunner = pendingTaskRunnerFactory.Create(settings.SendRunner);

            // EnableRaisingEvents starts false, so no uploads happen until an Online status
            // arrives.
            _fileSystemWatcher = new FileSystemWatcher(_directory,_pattern);
            _fileSystemWatcher.Created += OnFileSystemChange;
           
        }

        private void CommsStatusManagerOnStatusChanged(object sender, CommsStatusChange e)
        {
            switch (e.NewStatus)
            {
                case CommsStatus.Online:
                    _fileSystemWatcher.EnableRaisingEvents = true;
                    break;

                case CommsStatus.Unknown:
                case CommsStatus.Offline:
                case CommsStatus.ServiceUnavailable:
                    _fileSystemWatcher.EnableRaisingEvents = false;
                    break;

                default:
                    // Any other status value makes this handler throw.
                    throw new ArgumentOutOfRangeException("e", e, null);
            }
        }

        private void OnFileSystemChange(object source, FileSystemEventArgs e)
        {
            var allFilesExceptCurrent = ListAllNewFiles().ToList();
            // The file that raised the event is skipped and left for a later event. With log1.json
            // and log2.json present and log2.json just created, only log1.json is queued.
            allFilesExceptCurrent.Remove(e.FullPath);

            foreach (var file in allFilesExceptCurrent)
            {
                var uploadTask = _logUploadPendingTaskFactory.Create(file);
                _senderRunner.Add(uploadTask);
                // Recorded so that later events do not queue the same path again.
                _addedFiles.Add(file);
            }
        }

        private IEnumerable<string> ListAllNewFiles()
        {
            var allFiles = Directory.EnumerateFiles(_directory, _pattern);

            // EnumerateFiles is lazy, so each Contains check reads the directory again.
            _addedFiles.RemoveWhere(x => !allFiles.Contains(x));

            // This query runs deferred. It is evaluated by the caller's ToList after the pruning
            // above.
            return allFiles.Where(x => !_addedFiles.Contains(x));
        }

        public void Unload()
        {
            _addedFiles.Clear();
        }
    }
}
