/*
 * Sends a saved description to the evidence server once the item has an evidence id. Initialize
 * ties the task to one item and watches both description status and metadata changes, since the
 * evidence id may arrive after the description is saved. When the description is saved and unsent,
 * and the evidence id is non-empty, the task marks itself pending. Execution posts the text with
 * the device and install ids, then records the item as sent or as failed. Dispose detaches both
 * handlers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models;
using Pelravel.Responder.Core.Media.Internal.Evidence.Models.Description;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.PendingTask.Internal;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Description
{
    public class SendDescriptionPendingTask : BasePendingTask, IParameterized<IInternalEvidenceItem>
    {
        private readonly IFactory<IEvidenceClient> _evidenceClient;
        private readonly IDeviceService _deviceService;
        private readonly IAppInstallInfoService _installInfoService;
        private IInternalEvidenceItem _evidenceItem;

        public SendDescriptionPendingTask(ILogger<SendDescriptionPendingTask> logger,
            IFactory<IEvidenceClient> evidenceClient, IDeviceService deviceService,
            IAppInstallInfoService installInfoService) : base(logger)
        {
            _evidenceClient = evidenceClient;
            _deviceService = deviceService;
            _installInfoService = installInfoService;
        }

        /// <summary>
        /// Must run before execution or Dispose, because both dereference _evidenceItem.
        /// </summary>
        public void Initialize(IInternalEvidenceItem evidenceItem)
        {
            _evidenceItem = evidenceItem;
            _evidenceItem.DescriptionStatusChanged += OnStatusChanged;
            // Metadata changes use the same handler, so a send can start when only the evidence id
            // changes. For example, a description saved before the evidence has an id is skipped
            // at first, then queued once a metadata change brings a non-empty EvidenceId.
            _evidenceItem.MetaDataChanged += OnStatusChanged;
        }

        private void OnStatusChanged(object sender, EventArgs e)
        {
            var descriptionStatus = _evidenceItem.DescriptionStatus;
            // All three conditions must hold; only the Unsent send state qualifies, so any other
            // send state leaves the task idle.
            var shouldSendDescription = descriptionStatus.SaveStatus == DescriptionSaveStatus.Saved &&
                                        descriptionStatus.SendStatus == DescriptionSendStatus.Unsent &&
                                        !string.IsNullOrEmpty(_evidenceItem.EvidenceId);

            if (shouldSendDescription)
            {
                SetPending();
            }
        }

        protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
        {
            // Every log entry of this run carries the evidence id.
            using var scope = Logger.NewScope(scope => scope.AddProperty("evidenceId", _evidenceItem.EvidenceId));

            try
            {
                Logger.LogStartOperation("Sending description");
                _evidenceItem.SetDescriptionSending();

                // A new client is created from the factory on each run, and the cancellation token
                // is passed to the server call.
                await _evidenceClient.Create().SetEvidenceFileDescriptionAsync(
                    _evidenceItem.EvidenceId, new DescriptionDto
                    {
                        Description = _evidenceItem.Description,
                        DeviceId = _deviceService.DeviceInfo.Id,
                        AppInstallId = _installInfoService.AppInstallationInfo.AppInstallId,
                    },
                    cancellationToken);

                _evidenceItem.SetDescriptionSent();
                Logger.LogEndOperationSuccess("Successfully sent description");

                return ExecutionResult.Success;
            }
            catch (Exception e)
            {
                // A failure marks the item with a send error and is reported as retryable instead
                // of being rethrown.
                _evidenceItem.SetDescriptionSendError();
                Logger.LogEndOperationFailure(e, "Failed to send description");

                return ExecutionResult.Failure;
            }
        }

        /// <summary>
        /// Removes both handlers so that status or metadata changes on the item no longer queue
        /// this task after disposal.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _evidenceItem.DescriptionStatusChanged -= OnStatusChanged;
            _evidenceItem.MetaDataChanged -= OnStatusChanged;
        }
    }
}
