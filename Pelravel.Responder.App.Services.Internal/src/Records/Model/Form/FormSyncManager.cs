/*
 * Holds one form's save, send, receive and delete statuses and its flags for server presence,
 * distribution, transient editing and revert tracking, and answers whether the form needs saving,
 * sending or online validation and at what priority. Initialize must run first, because Lock and
 * Id read the form it stores. Callers change state through the Notify, Mark and Begin methods.
 * Each status setter logs, skips unchanged values and queues its change event on the
 * IFormUpdateContext. Send and receive changes also recalculate the shared sync status summary.
 * Public getters lock on the form's lock, while members ending in Unsafe take no lock themselves.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.OnlineValidation;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Infrastructure.PendingTask;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form
{
    public class FormSyncManager : IFormSyncManagerInternal, IParameterized<IFormInternal>
    {
        /// <summary>
        /// Form states whose pending send or validation GetSendPriorityUnsafe schedules at
        /// Immediate priority, ahead of any online validation check.
        /// </summary>
        public static readonly List<ClientFormState> ImmediatePrioritySendStates =
        [
            ClientFormState.Completed,
            ClientFormState.Shared,
            ClientFormState.Issued
        ];

        private readonly ILogger<FormSyncManager> _logger;

        /// <summary>
        /// Assigned by Initialize; until then it is null, so reading Lock or Id throws a
        /// NullReferenceException.
        /// </summary>
        private IFormInternal _form = null!;
        private IOnlineValidationManagerInternal _onlineValidation = null!;
        private FormSyncStatusSummary _syncStatusSummary = null!;

        private SaveStatus _saveStatus;
        private SendStatus _sendStatus;
        private ReceiveStatus _receiveStatus;
        private DeleteStatus _deleteStatus;

        /// <summary>
        /// Set by RequestImmediateSendOrValidate and cleared by the next BeginSend or
        /// BeginValidateOnly, so it raises the priority of a single attempt only.
        /// </summary>
        private bool _isNextSendOrValidateImmediate;
        /// <summary>
        /// While true, RequiresSaveUnsafe reports false unless _shouldSaveRevertValue is also true,
        /// and IsTrackingRevertValue reports true.
        /// </summary>
        private bool _isTransient;
        private bool _forceTrackRevertValue;
        private bool _shouldSaveRevertValue;

        private bool _isRequiredForConflictResolution = false;
        private bool _isOnServer;
        private bool _isManagedByDistribution;
        private bool _isLocallyCreated;

        public event EventHandler? SaveStatusChanged;
        public event EventHandler? SendStatusChanged;
        public event EventHandler? ReceiveStatusChanged;
        public event EventHandler? DeleteStatusChanged;

        public FormSyncManager(ILogger<FormSyncManager> logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Every locked getter here and WaitUntilSavedAsync use the form's lock, not one of their
        /// own.
        /// </summary>
        private object Lock => _form.Lock;
        private string Id => _form.Id;

        public bool IsManagedByDistribution
        {
            get
            {
                lock (Lock)
                {
                    return _isManagedByDistribution;
                }
            }
        }

        public bool IsRequiredForConflictResolution
        {
            get
            {
                lock (Lock)
                {
                    return _isRequiredForConflictResolution;
                }
            }
        }

        public bool IsLocallyCreated
        {
            get
            {
                lock (Lock)
                {
                    return _isLocallyCreated;
                }
            }
        }

        public bool IsOnServer
        {
            get
            {
                lock (Lock)
                {
                    return _isOnServer;
                }
            }
        }

        public SaveStatus SaveStatus
        {
            get
            {
                lock (Lock)
                {
                    return _saveStatus;
                }
            }
        }

        public SendStatus SendStatus
        {
            get
            {
                lock (Lock)
                {
                    return _sendStatus;
                }
            }
        }

        public ReceiveStatus ReceiveStatus
        {
            get
            {
                lock (Lock)
                {
                    return _receiveStatus;
                }
            }
        }

        public DeleteStatus DeleteStatus
        {
            get
            {
                lock (Lock)
                {
                    return _deleteStatus;
                }
            }
        }

        /// <summary>
        /// Returns the same object as InternalSyncStatusSummary, so this read also takes the lock.
        /// </summary>
        public Core.Media.Syncing.ISyncStatusSummary SyncStatusSummary => InternalSyncStatusSummary;

        public IFormSyncStatusSummaryInternal InternalSyncStatusSummary
        {
            get
            {
                lock (Lock)
                {
                    return _syncStatusSummary;
                }
            }
        }

        public bool IsTransient
        {
            get
            {
                lock (Lock)
                {
                    return _isTransient;
                }
            }
        }

        public bool IsForceTrackRevertValue
        {
            get
            {
                lock (Lock)
                {
                    return _forceTrackRevertValue;
                }
            }
        }

        public bool ShouldSaveRevertValue
        {
            get
            {
                lock (Lock)
                {
                    return _shouldSaveRevertValue;
                }
            }
        }

        public void Initialize(IFormInternal form)
        {
            _form = form;
            _onlineValidation = form.InternalOnlineValidationManager;

            bool uploadToCcRms = form.FormInfo.UploadToCcRms;
            _saveStatus = SaveStatus.New;
            // Forms whose info sets UploadToCcRms start with send status New, all others with
            // Sent. Save status starts as New, which RequiresSaveUnsafe counts as needing a
            // save until a save or storage load changes it.
            _sendStatus = uploadToCcRms ? SendStatus.New : SendStatus.Sent;
            _deleteStatus = DeleteStatus.Valid;

            // Created after the statuses are set and handed this manager.
            _syncStatusSummary = new FormSyncStatusSummary(form, this);
        }

        /// <summary>
        /// The plain flag setters here and below log only real changes, raise no event and leave
        /// the sync summary untouched.
        /// </summary>
        private void SetShouldSaveRevertValueInternal(bool shouldSaveRevertValue)
        {
            if (_shouldSaveRevertValue != shouldSaveRevertValue)
            {
                _logger.LogInformation("Updating form {formServerId} ShouldSaveRevertValue from {old} to {new}", Id, _shouldSaveRevertValue, shouldSaveRevertValue);
                _shouldSaveRevertValue = shouldSaveRevertValue;
            }
        }

        private void SetIsLocallyCreatedInternal(bool isLocallyCreated)
        {
            if (_isLocallyCreated != isLocallyCreated)
            {
                _logger.LogInformation("Updating form {formServerId} IsLocallyCreated from {old} to {new}", Id, _isLocallyCreated, isLocallyCreated);
                _isLocallyCreated = isLocallyCreated;
            }
        }

        private void SetIsManagedByDistributionInternal(bool isManagedByDistribution)
        {
            if (_isManagedByDistribution != isManagedByDistribution)
            {
                _logger.LogInformation("Updating form {formServerId} IsManagedByDistribution from {old} to {new}", Id, _isManagedByDistribution, isManagedByDistribution);
                _isManagedByDistribution = isManagedByDistribution;
            }
        }

        private void SetIsOnServerInternal(bool isOnServer)
        {
            if (_isOnServer != isOnServer)
            {
                _logger.LogInformation("Updating form {formServerId} IsOnServer from {old} to {new}", Id, _isOnServer, isOnServer);
                _isOnServer = isOnServer;
            }
        }

        /// <summary>
        /// Recalculates the summary before queuing the event, so the summary already reflects the
        /// new send status when the queued event runs.
        /// </summary>
        private void SetSendStatusInternal(SendStatus sendStatus, IFormUpdateContext context)
        {
            if (_sendStatus != sendStatus)
            {
                _logger.LogInformation("Updating form {formServerId} sendStatus from {old} to {new}", Id, _sendStatus, sendStatus);
                _sendStatus = sendStatus;
                _syncStatusSummary.CalculateAndUpdateSyncStatus(context);
                context.FireEventPostUpdate(SendStatusChanged, this);
            }
        }
        private void SetReceiveStatusInternal(ReceiveStatus receiveStatus, IFormUpdateContext context)
        {
            if (_receiveStatus != receiveStatus)
            {
                _logger.LogInformation("Updating form {formServerId} receiveStatus from {old} to {new}", Id, _receiveStatus, receiveStatus);
                _receiveStatus = receiveStatus;
                _syncStatusSummary.CalculateAndUpdateSyncStatus(context);
                context.FireEventPostUpdate(ReceiveStatusChanged, this);
            }
        }

        /// <summary>
        /// Unlike send and receive changes, a delete status change does not recalculate the sync
        /// summary.
        /// </summary>
        private void SetDeleteStatusInternal(DeleteStatus deleteStatus, IFormUpdateContext context)
        {
            if (_deleteStatus != deleteStatus)
            {
                _logger.LogInformation("Updating form {formServerId} deleteStatus from {old} to {new}", Id, _deleteStatus, deleteStatus);
                _deleteStatus = deleteStatus;
                context.FireEventPostUpdate(DeleteStatusChanged, this);
            }
        }

        /// <summary>
        /// Applies the stored send status, marks the save status Saved so RequiresSendUnsafe can
        /// report a pending send, then restores the stored flags. Conflict resolution and
        /// IsOnServer go through setters that raise no event.
        /// </summary>
        public void InitializeFromStorage(SavedForm savedForm, IFormUpdateContext context)
        {
            SetSendStatusInternal(savedForm.SendStatus, context);
            SetSaveStatus(SaveStatus.Saved, context);
            SetIsManagedByDistributionInternal(savedForm.IsManagedByDistribution);
            SetIsLocallyCreatedInternal(savedForm.IsLocallyCreated);
            MarkConflictResolutionRequired(savedForm.IsRequiredForConflictResolution, context);
            SetIsOnServerInternal(savedForm.IsOnServer);
        }

        /// <summary>
        /// Only marks the form as created on this device; statuses keep the values from Initialize.
        /// </summary>
        public void InitializeDefaults(IFormUpdateContext context)
        {
            SetIsLocallyCreatedInternal(true);
        }

        public void NotifyReceivePending(IFormUpdateContext context)
        {
            SetReceiveStatusInternal(ReceiveStatus.Receiving, context);
        }

        public void NotifyReceiveError(IFormUpdateContext context)
        {
            SetReceiveStatusInternal(ReceiveStatus.Error, context);
        }

        /// <summary>
        /// A completed server load means the form exists on the server and is not deleted, so a
        /// form with Deleted status is undeleted here.
        /// </summary>
        public void NotifyServerLoadComplete(IFormUpdateContext context)
        {
            SetIsOnServerInternal(true);
            SetDeleteStatusInternal(DeleteStatus.Valid, context);
            SetReceiveStatusInternal(ReceiveStatus.Received, context);
        }

        /// <summary>
        /// Server content leaves the local copy needing a save and resets send status to Sent, so
        /// nothing stays queued for sending.
        /// </summary>
        public void NotifyContentUpdatedFromServer(IFormUpdateContext context)
        {
            SetSaveStatus(SaveStatus.Unsaved, context);
            SetSendStatusInternal(SendStatus.Sent, context);
        }

        public void NotifyPlacedOnServer(bool isManagedByDistribution, IFormUpdateContext context)
        {
            SetIsManagedByDistributionInternal(isManagedByDistribution);
            SetIsOnServerInternal(true);
        }

        public void NotifyRemovedFromServer(IFormUpdateContext context)
        {
            SetIsManagedByDistributionInternal(false);
            SetIsOnServerInternal(false);
        }

        /// <summary>
        /// Raises SaveStatusChanged but, unlike the send and receive setters, does not recalculate
        /// the sync summary.
        /// </summary>
        private void SetSaveStatus(SaveStatus saveStatus, IFormUpdateContext context)
        {
            if (_saveStatus != saveStatus)
            {
                _logger.LogInformation("Updating form {formServerId} saveStatus from {old} to {new}", Id, _saveStatus, saveStatus);
                _saveStatus = saveStatus;
                context.FireEventPostUpdate(SaveStatusChanged, this);
            }
        }

        public void BeginSave(IFormUpdateContext context)
        {
            SetSaveStatus(SaveStatus.Saving, context);
        }

        public void MarkLocallyModified(IFormUpdateContext context)
        {
            SetSaveStatus(SaveStatus.Unsaved, context);
        }

        /// <summary>
        /// Every edit needs a save. Only edits that need sending set the send status to Unsent, and
        /// that is sent once a save makes the save status Saved.
        /// </summary>
        public void MarkEdited(bool requiresSend, IFormUpdateContext context)
        {
            SetSaveStatus(SaveStatus.Unsaved, context);

            if (requiresSend)
            {
                SetSendStatusInternal(SendStatus.Unsent, context);
            }
        }

        public void MarkRevertValueRequiresSave(IFormUpdateContext context)
        {
            SetShouldSaveRevertValueInternal(true);
        }

        /// <summary>
        /// Takes no lock and no context and raises no event; the caller must hold Lock.
        /// </summary>
        public void BeginForceTrackingRevertValueUnsafe()
        {
            if (!_forceTrackRevertValue)
            {
                _logger.LogInformation("Updating form {formServerId} ForceTrackRevertValue from {old} to {new}", Id, _forceTrackRevertValue, true);
                _forceTrackRevertValue = true;
            }
        }

        public void StopForceTrackingRevertValueUnsafe()
        {
            if (_forceTrackRevertValue)
            {
                _logger.LogInformation("Updating form {formServerId} ForceTrackRevertValue from {old} to {new}", Id, _forceTrackRevertValue, false);
                _forceTrackRevertValue = false;
            }
        }

        /// <summary>
        /// Sets the revert-save flag on every call, even when the form is already transient, and
        /// then enters the transient state.
        /// </summary>
        public void BeginTransientStateUnsafe(bool shouldSaveRevertValue)
        {
            SetShouldSaveRevertValueInternal(shouldSaveRevertValue);

            if (!_isTransient)
            {
                _logger.LogInformation("Updating form {formServerId} IsTransient from {old} to {new}", Id, _isTransient, true);
                _isTransient = true;
            }
        }

        /// <summary>
        /// Clears the one-shot immediate flag before moving to Sending, so a retry after this
        /// attempt falls back to the normal priority.
        /// </summary>
        public void BeginSend(IFormUpdateContext context)
        {
            ConsumeImmediateFlag();
            SetSendStatusInternal(SendStatus.Sending, context);
        }

        /// <summary>
        /// Only consumes the immediate flag; validation leaves the send status unchanged.
        /// </summary>
        public void BeginValidateOnly(IFormUpdateContext context)
        {
            ConsumeImmediateFlag();
        }

        private void ConsumeImmediateFlag()
        {
            if (_isNextSendOrValidateImmediate)
            {
                _logger.LogInformation("Updating form {formServerId} IsNextSendOrValidateImmediate from {old} to {new}", Id, _isNextSendOrValidateImmediate, false);
                _isNextSendOrValidateImmediate = false;
            }
        }

        /// <summary>
        /// Sets the send status to Sent and leaves the form needing a save, so RequiresSaveUnsafe
        /// reports true afterwards.
        /// </summary>
        public void MarkSendSucceeded(IFormUpdateContext context)
        {
            SetSendStatusInternal(SendStatus.Sent, context);
            SetSaveStatus(SaveStatus.Unsaved, context);
        }

        public void MarkSendFailed(IFormUpdateContext context)
        {
            SetSendStatusInternal(SendStatus.Error, context);
        }

        /// <summary>
        /// Puts the form back to Unsent, so RequiresSendUnsafe reports it again while the save
        /// status is Saved.
        /// </summary>
        public void MarkSendCancelled(IFormUpdateContext context)
        {
            SetSendStatusInternal(SendStatus.Unsent, context);
        }

        public void MarkConflicted(IFormUpdateContext context)
        {
            SetSendStatusInternal(SendStatus.Conflicted, context);
            SetSaveStatus(SaveStatus.Unsaved, context);
        }

        /// <summary>
        /// Sets the flag with no log and no event; it only changes the priority that the next
        /// RequiresSendOrValidate reports.
        /// </summary>
        public void RequestImmediateSendOrValidate(IFormUpdateContext context)
        {
            _isNextSendOrValidateImmediate = true;
        }

        /// <summary>
        /// Logs only real changes and raises no event, even though it takes a context.
        /// </summary>
        public void MarkConflictResolutionRequired(bool isRequired, IFormUpdateContext context)
        {
            if (_isRequiredForConflictResolution != isRequired)
            {
                _logger.LogInformation("Updating form {formServerId} IsRequiredForConflictResolution from {old} to {new}", Id, _isRequiredForConflictResolution, isRequired);
                _isRequiredForConflictResolution = isRequired;
            }
        }

        /// <summary>
        /// Once the delete status is Deleted, RequiresSaveUnsafe and RequiresSendUnsafe both return
        /// false, even though the save status is set to Unsaved.
        /// </summary>
        public void MarkDiscarded(IFormUpdateContext context)
        {
            SetDeleteStatusInternal(DeleteStatus.Deleted, context);
            SetSendStatusInternal(SendStatus.Sent, context);
            SetSaveStatus(SaveStatus.Unsaved, context);
        }

        /// <summary>
        /// DeletedServer differs from Deleted, so IsDeleted returns false for this
        /// form and the save status is left as it was.
        /// </summary>
        public void MarkLocalCopyDeleted(IFormUpdateContext context)
        {
            SetDeleteStatusInternal(DeleteStatus.DeletedServer, context);
            SetSendStatusInternal(SendStatus.Sent, context);
        }

        /// <summary>
        /// Results apply only while the status is Saving. If an edit set Unsaved during
        /// the save, a late Saved result is ignored and the newer status stays. An unknown result
        /// throws.
        /// </summary>
        public void MarkSaveCompleted(SaveResultStatus resultStatus, IFormUpdateContext context)
        {
            if (SaveStatus == SaveStatus.Saving)
            {
                switch (resultStatus)
                {
                    case SaveResultStatus.Saved:
                        SetSaveStatus(SaveStatus.Saved, context);
                        // Clears the revert-save flag directly, without the logging setter.
                        _shouldSaveRevertValue = false;
                        break;
                    case SaveResultStatus.Deleted:
                        SetSaveStatus(SaveStatus.Saved, context);
                        SetDeleteStatusInternal(DeleteStatus.Deleted, context);
                        break;
                    case SaveResultStatus.Failed:
                        SetSaveStatus(SaveStatus.Error, context);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// With revert, the stored send status is restored. The save status becomes
        /// Unsaved if the revert value must be saved, otherwise Saved. Transient and
        /// revert-save flags are then cleared in every case.
        /// </summary>
        public void MarkTransientStateEnded(bool revert, SavedForm revertValue, IFormUpdateContext context)
        {
            if (revert)
            {
                SetSendStatusInternal(revertValue.SendStatus, context);
                // Reads the flag before it is cleared below: true gives Unsaved, false
                // gives Saved.
                SaveStatus revertSaveStatus = ShouldSaveRevertValue ? SaveStatus.Unsaved : SaveStatus.Saved;
                SetSaveStatus(revertSaveStatus, context);
            }

            _isTransient = false;
            _shouldSaveRevertValue = false;

            // Because the setters skip unchanged values, a form that needed saving or sending
            // throughout the transient state would otherwise raise no event. These checks queue
            // the events once the transient flags are cleared.
            if (RequiresSaveUnsafe())
            {
                context.FireEventPostUpdate(SaveStatusChanged, this);
            }

            if (RequiresSendUnsafe())
            {
                context.FireEventPostUpdate(SendStatusChanged, this);
            }
        }

        /// <summary>
        /// Completes when the save status is Saved. It returns at once if the status is already
        /// Saved; otherwise it waits for a SaveStatusChanged that finds Saved.
        /// </summary>
        public async Task WaitUntilSavedAsync(CancellationToken cancellationToken)
        {
            TaskCompletionSource<object?> saveCompletionSource = new();
            // Registered before the check, so an already-cancelled token throws at once, and a
            // later cancellation makes the await throw TaskCanceledException.
            using CancellationTokenRegistration cancellationRegistration = cancellationToken.Register(() => saveCompletionSource.TrySetCanceled());
            cancellationToken.ThrowIfCancellationRequested();

            bool requireWait = false;

            EventHandler saveStatusChangedHandler = (_, _) =>
            {
                if (SaveStatus == SaveStatus.Saved)
                {
                    saveCompletionSource.TrySetResult(null);
                }
            };

            try
            {
                // The check and the subscription happen together under Lock, so a change made
                // under the same lock cannot fall between them unnoticed.
                lock (Lock)
                {
                    requireWait = SaveStatus != SaveStatus.Saved;
                    if (requireWait)
                    {
                        SaveStatusChanged += saveStatusChangedHandler;
                    }
                }

                if (requireWait)
                {
                    await saveCompletionSource.Task;
                }
            }
            finally
            {
                // The handler is removed however the wait ends, including by cancellation.
                if (requireWait)
                {
                    SaveStatusChanged -= saveStatusChangedHandler;
                }
            }
        }

        /// <summary>
        /// Fills both out values even when it returns false, all under one lock so they describe
        /// the same state.
        /// </summary>
        public bool RequiresSendOrValidate(out SchedulePriority priority, out bool isErrorRetry)
        {
            lock (Lock)
            {
                bool requiresSend = RequiresSendUnsafe() || RequiresValidateOnlyUnsafe();
                priority = GetSendPriorityUnsafe();
                // Counts as an error retry when the last send failed or when online validation
                // retrieval ended in error.
                isErrorRetry = _sendStatus == SendStatus.Error || _onlineValidation.RetrievalStatus == ValidationRetrievalStatus.Error;
                return requiresSend;
            }
        }

        /// <summary>
        /// The caller must hold Lock. A send waits for save status Saved and never happens for a
        /// form whose delete status is Deleted. Which send statuses count is decided by
        /// WillRequireSend.
        /// </summary>
        public bool RequiresSendUnsafe()
        {
            return _saveStatus == SaveStatus.Saved && _sendStatus.WillRequireSend() && _deleteStatus != DeleteStatus.Deleted;
        }

        /// <summary>
        /// Considered only when the send status is Sent, so a form with any other send status
        /// never asks for validation alone.
        /// </summary>
        public bool RequiresValidateOnlyUnsafe()
        {
            return _sendStatus == SendStatus.Sent && _onlineValidation.RetrievalStatus.WillRequireValidate();
        }

        /// <summary>
        /// Checks in order. For example, form state Completed, Shared or Issued, or a pending immediate request
        /// gives Immediate; otherwise active online validation gives High; anything else gives
        /// Normal.
        /// </summary>
        private SchedulePriority GetSendPriorityUnsafe()
        {
            ClientFormState? formState = _form.MetaData.FormState;
            if ((formState != null && ImmediatePrioritySendStates.Contains(formState.Value)) || _isNextSendOrValidateImmediate)
            {
                return SchedulePriority.Immediate;
            }

            if (_onlineValidation.IsOnlineValidationActive)
            {
                return SchedulePriority.High;
            }

            return SchedulePriority.Normal;
        }

        public bool RequiresSave()
        {
            lock (Lock)
            {
                return RequiresSaveUnsafe();
            }
        }

        /// <summary>
        /// For example, Unsaved on a transient form without a pending revert save gives
        /// false, and Error on a non-transient, non-deleted form gives true. Saving and Saved
        /// always give false.
        /// </summary>
        public bool RequiresSaveUnsafe()
        {
            switch (_saveStatus)
            {
                case SaveStatus.New:
                case SaveStatus.Unsaved:
                case SaveStatus.Error:
                    return (!_isTransient || _shouldSaveRevertValue) && _deleteStatus != DeleteStatus.Deleted;
            }

            return false;
        }

        public bool IsDeleted()
        {
            lock (Lock)
            {
                return IsDeletedUnsafe();
            }
        }

        private bool IsDeletedUnsafe()
        {
            return _deleteStatus == DeleteStatus.Deleted;
        }

        /// <summary>
        /// Only Sent and New send statuses accept server content; Unsent, Sending, Error
        /// and Conflicted refuse it, so local changes that are unsent or in flight are not
        /// overwritten.
        /// </summary>
        public bool CanUpdateFromServerUnsafe()
        {
            switch (_sendStatus)
            {
                case SendStatus.Sent:
                case SendStatus.New:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Takes no lock; true while the form is transient or force tracking is on.
        /// </summary>
        public bool IsTrackingRevertValue()
        {
            return _forceTrackRevertValue || _isTransient;
        }
    }
}
