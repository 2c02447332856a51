/*
 * Produces the thumbnail and placeholder previews for an evidence item as a pending task, handing
 * the image work to an injected preview generator. Initialize must run first: it stores the file
 * and item, subscribes to the item's state changes and marks the task pending. TryExecuteAsync
 * then builds the thumbnail and, only if that succeeds, the placeholder, skipping any
 * representation the item already has. On each state change the item reports, the task retires
 * itself if the item is marked obsolete or already holds both representations.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Windows.Storage;

namespace Pelravel.Responder.Core.Media.Internal.Windows.Capture.Media
{
    public class GeneratePreviewPendingTask
        : BasePendingTask,
            IParameterized<StorageFile, IInternalEvidenceItem>
    {
        private readonly ILogger<GeneratePreviewPendingTask> _logger;
        private readonly IImportedMediaPreviewGenerator _previewGenerator;

        /// <summary>
        /// Set only by Initialize, yet every other member dereferences it, so Initialize must
        /// precede execution.
        /// </summary>
        private IInternalEvidenceItem _evidenceItem;
        private StorageFile _file;

        public GeneratePreviewPendingTask(
            ILogger<GeneratePreviewPendingTask> logger,
            IImportedMediaPreviewGenerator previewGenerator
        )
            : base(logger)
        {
            _logger = logger;
            _previewGenerator = previewGenerator;
        }

        public void Initialize(StorageFile file, IInternalEvidenceItem evidenceItem)
        {
            _file = file;
            _evidenceItem = evidenceItem;

            // From here on, the item's state changes can retire the task through OnStatusChanged,
            // even before it executes.
            _evidenceItem.StateChanged += OnStatusChanged;
            SetPending();
        }

        protected virtual void OnStatusChanged(object sender, EventArgs e)
        {
            // An obsolete item needs no preview, so the task retires without checking
            // representations.
            if (_evidenceItem.ObsoleteRequested)
            {
                Finish();
                return;
            }

            // Retires only when both exist; an item with just the thumbnail leaves the task
            // pending.
            if (
                _evidenceItem.RepresentationAvailable(EvidenceRepresentation.Thumbnail)
                && _evidenceItem.RepresentationAvailable(EvidenceRepresentation.Placeholder)
            )
            {
                Finish();
            }
        }

        protected override async Task<ExecutionResult> TryExecuteAsync(
            CancellationToken cancellationToken
        )
        {
            // Opens a logging scope built from the evidence item; it is disposed when the method
            // exits.
            using var _ = _logger.NewScope(s => s.GeneratePreview(_evidenceItem));

            try
            {
                // && short-circuits: a failed thumbnail means the placeholder is never attempted,
                // and either failure is reported as permanent.
                if (
                    await GeneratePreview(EvidenceRepresentation.Thumbnail, cancellationToken)
                    && await GeneratePreview(EvidenceRepresentation.Placeholder, cancellationToken)
                )
                {
                    return ExecutionResult.Success;
                }

                _logger.LogWarning("Unable to generate preview for evidence item");
                return ExecutionResult.PermanentFailure;
            }
            catch (OperationCanceledException)
            {
                _logger.LogWarning("Preview generation cancelled");
                // Cancellation maps to Failure rather than PermanentFailure, keeping it distinct
                // from generation errors.
                return ExecutionResult.Failure;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Unable to generate preview for evidence item");
                // Any other exception, including one from the item's own methods, is logged and
                // treated as permanent.
                return ExecutionResult.PermanentFailure;
            }
            finally
            {
                // Runs after success, failure and cancellation alike, so the item learns that
                // generation ended in every case.
                _evidenceItem.FinishedPreviewGeneration();
            }
        }

        private async Task<bool> GeneratePreview(
            EvidenceRepresentation representation,
            CancellationToken cancellationToken
        )
        {
            // A representation already present counts as success, so a rerun only produces what is
            // missing.
            if (_evidenceItem.RepresentationAvailable(representation))
            {
                return true;
            }

            if (
                await _previewGenerator.TryGenerateAndStorePreview(
                    _file,
                    _evidenceItem,
                    representation,
                    cancellationToken
                )
            )
            {
                // The item is told about the representation only after the generator reports it
                // stored.
                _evidenceItem.NotifyRepresentationAvailable(representation);
                return true;
            }

            return false;
        }

        private void Finish()
        {
            // Unsubscribes before SetObsolete so no further state changes reach this task.
            _evidenceItem.StateChanged -= OnStatusChanged;
            SetObsolete();
        }
    }
}
