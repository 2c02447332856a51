/*
 * Saves an evidence item's description locally as a pending task. Initialize ties the task to one
 * item and listens for description status changes. When the save status is Unsaved or Error, the
 * task marks itself pending. Execution then writes the item's description DTO to the repository,
 * moving the item through saving to either saved or save error.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models.Description;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;
using Pelravel.Responder.Infrastructure.PendingTask.Internal;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Description
{
    public class SaveDescriptionPendingTask : BasePendingTask, IParameterized<IInternalEvidenceItem>
    {
        private readonly IDescriptionRepository _repository;
        private IInternalEvidenceItem _evidenceItem;

        public SaveDescriptionPendingTask(ILogger<SaveDescriptionPendingTask> logger,
            IDescriptionRepository repository) : base(logger)
        {
            _repository = repository;
        }

        /// <summary>
        /// Must be called before the task runs, since both the handler and TryExecuteAsync read
        /// _evidenceItem.
        /// </summary>
        public void Initialize(IInternalEvidenceItem evidenceItem)
        {
            _evidenceItem = evidenceItem;
            _evidenceItem.DescriptionStatusChanged += OnStatusChanged;
        }

        private void OnStatusChanged(object sender, EventArgs e)
        {
            if (RequiresDescriptionSave())
            {
                SetPending();
            }
        }

        /// <summary>
        /// Error counts as well as Unsaved, so a failed save qualifies again on the next status
        /// change.
        /// </summary>
        private bool RequiresDescriptionSave()
        {
            var descriptionSaveStatus = _evidenceItem.DescriptionSaveStatus;

            return descriptionSaveStatus == DescriptionSaveStatus.Unsaved ||
                   descriptionSaveStatus == DescriptionSaveStatus.Error;
        }

        protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
        {
            try
            {
                // Saving is neither Unsaved nor Error, so a status change raised here does not
                // queue the task again.
                _evidenceItem.SetDescriptionSaving();

                var dto = _evidenceItem.ToDescriptionDto();
                await _repository.PutAsync(dto);

                _evidenceItem.SetDescriptionSaved();

                return ExecutionResult.Success;
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Could not save media description");
                _evidenceItem.SetDescriptionSaveError();

                // Save errors are logged and reported as retryable rather than rethrown.
                return ExecutionResult.Failure;
            }
        }
    }
}
