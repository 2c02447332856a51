/*
 * Tracks a form's sync state from notifications about receiving, saving, sending, conflicts,
 * discarding, deletion and transient states. Most calls take the IFormUpdateContext of the form
 * update they belong to. The revert-tracking and transient-state starters take none. It is
 * parameterized with the IFormInternal it serves, and it exposes a status summary that can
 * recalculate itself within an update context.
 */
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form
{
    public interface IFormSyncManagerInternal : IFormSyncManager, IParameterized<IFormInternal>
    {
        void InitializeFromStorage(SavedForm savedForm, IFormUpdateContext context);
        void InitializeDefaults(IFormUpdateContext context);
        void NotifyReceivePending(IFormUpdateContext context);
        void NotifyReceiveError(IFormUpdateContext context);
        void NotifyServerLoadComplete(IFormUpdateContext context);
        void NotifyContentUpdatedFromServer(IFormUpdateContext context);
        void NotifyPlacedOnServer(bool isManagedByDistribution, IFormUpdateContext context);
        void NotifyRemovedFromServer(IFormUpdateContext context);
        void BeginSave(IFormUpdateContext context);
        void MarkLocallyModified(IFormUpdateContext context);
        void MarkEdited(bool requiresSend, IFormUpdateContext context);
        void MarkRevertValueRequiresSave(IFormUpdateContext context);
        void BeginForceTrackingRevertValueUnsafe();
        void StopForceTrackingRevertValueUnsafe();
        /// <summary>
        /// shouldSaveRevertValue is chosen when the transient state begins. MarkTransientStateEnded
        /// later receives the revert flag and an optional revert value, which may be null.
        /// </summary>
        void BeginTransientStateUnsafe(bool shouldSaveRevertValue);
        void BeginSend(IFormUpdateContext context);
        void BeginValidateOnly(IFormUpdateContext context);
        void MarkSendSucceeded(IFormUpdateContext context);
        void MarkSendFailed(IFormUpdateContext context);
        void MarkSendCancelled(IFormUpdateContext context);
        void MarkConflicted(IFormUpdateContext context);
        void RequestImmediateSendOrValidate(IFormUpdateContext context);
        void MarkConflictResolutionRequired(bool isRequired, IFormUpdateContext context);
        void MarkDiscarded(IFormUpdateContext context);
        void MarkLocalCopyDeleted(IFormUpdateContext context);
        /// <summary>
        /// Accepts any SaveResultStatus, so failed, deleted and cancelled saves are reported here
        /// as well as successful ones.
        /// </summary>
        void MarkSaveCompleted(SaveResultStatus resultStatus, IFormUpdateContext context);
        void MarkTransientStateEnded(bool revert, SavedForm? revertValue, IFormUpdateContext context);

        Task WaitUntilSavedAsync(CancellationToken cancellationToken);

        //getters
        bool RequiresSendUnsafe();
        /// <summary>
        /// A needed send and a validate-only pass are read separately, matching the separate
        /// BeginSend and BeginValidateOnly steps.
        /// </summary>
        bool RequiresValidateOnlyUnsafe();
        bool CanUpdateFromServerUnsafe();

        IFormSyncStatusSummaryInternal InternalSyncStatusSummary { get; }
    }
}
