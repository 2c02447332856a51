/*
 * Downloads one representation of an evidence item as a pending task, scheduling itself when the
 * item asks for that representation and reporting progress back on the item. Initialize must run
 * before anything else: it stores the item and subscribes OnStatusChanged to both the item's
 * StateChanged and its representations' DownloadRequested events, and every other member reads
 * _evidenceItem. On each event the task is either marked obsolete or, if the item is waiting on
 * the server and this representation is requested, set pending. Execution notifies downloading,
 * downloads, then notifies available or failed.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Logging;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask.BasePendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Download
{
    public class DownloadEvidenceMediaPendingTask : BasePendingTask, IParameterized<IInternalEvidenceItem>
    {
        protected readonly ILogger _logger;
        /// <summary>
        /// Fixed per instance, and every notification and the download itself are keyed by it, so
        /// one task serves one representation.
        /// </summary>
        private readonly EvidenceRepresentation _representation;
        protected readonly IEvidenceDownloader _evidenceDownloader;

        /// <summary>
        /// Null until Initialize is called.
        /// </summary>
        protected IInternalEvidenceItem _evidenceItem;

        public DownloadEvidenceMediaPendingTask(ILogger logger,
            IEvidenceDownloader evidenceDownloader,
            EvidenceRepresentation representation = EvidenceRepresentation.Full) : base(logger)
        {
            _logger = logger;
            _evidenceDownloader = evidenceDownloader;
            _representation = representation;
        }

        public virtual void Initialize(IInternalEvidenceItem evidenceItem)
        {
            _evidenceItem = evidenceItem;
            _evidenceItem.StateChanged += OnStatusChanged;
            _evidenceItem.InternalEvidenceRepresentations.DownloadRequested += OnStatusChanged;
        }

        /// <summary>
        /// Obsolete wins over a download request: when both are set, the task is marked obsolete
        /// and not scheduled.
        /// </summary>
        protected virtual void OnStatusChanged(object sender, EventArgs e)
        {
            if (_evidenceItem.ObsoleteRequested)
            {
                SetObsolete();
            }
            else if (CanDownload() && IsDownloadRequested(_evidenceItem))
            {
                OnDownloadRequested();
            }
        }

        /// <summary>
        /// Virtual so subclasses can act before the base scheduling call.
        /// </summary>
        protected virtual void OnDownloadRequested()
        {
            SetPendingIfNotExecuting();
        }

        protected void NotifyFileDownloading(IInternalEvidenceItem evidenceItem)
        {
            evidenceItem.NotifyRepresentationDownloading(_representation);
        }

        protected void NotifyFileAvailable(IInternalEvidenceItem evidenceItem)
        {
            evidenceItem.NotifyRepresentationAvailable(_representation);
        }

        protected void NotifyFailedDownload(IInternalEvidenceItem evidenceItem)
        {
            evidenceItem.NotifyRepresentationFailedDownload(_representation);
        }

        protected override async Task<ExecutionResult> TryExecuteAsync(System.Threading.CancellationToken cancellationToken)
        {
            using var _ = _logger.NewScope(s => s.DownloadEvidence(_evidenceItem));
            try
            {
                NotifyFileDownloading(_evidenceItem);
                await _evidenceDownloader.Download(_evidenceItem, _representation, cancellationToken);
                NotifyFileAvailable(_evidenceItem);
                return ExecutionResult.Success;
            }
            catch (ApiException ex) when (ex.StatusCode.IsPersistentFailure())
            {
                _logger.LogError(ex, "Received non-retryable error code downloading evidence item");
                NotifyFailedDownload(_evidenceItem);
                return ExecutionResult.Failure_DoNotRetry;
            }
            catch (Exception ex)
            {
                _logger.LogWarning(ex, "Retryable failure downloading evidence item");
                NotifyFailedDownload(_evidenceItem);
                return ExecutionResult.Failure;
            }
        }

        protected bool IsDownloadRequested(IInternalEvidenceItem evidenceItem)
        {
            return evidenceItem.IsRepresentationDownloadRequested(_representation);
        }

        protected bool CanDownload()
        {
            // Reads the stored item rather than a parameter, so it needs Initialize to have run.
            return _evidenceItem.State == EvidenceState.InProgress_WaitingOnServer;
        }
    }
}
