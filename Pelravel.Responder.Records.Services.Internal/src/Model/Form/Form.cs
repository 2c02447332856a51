/*
 * Holds an editable form's data and its save, send, receive and delete lifecycle, on top of
 * BaseEditableForm. Data comes in from a server DTO, a conflict response, storage or user edits,
 * and goes out as a SavedForm through SaveAsync and as a FormSendRequest through SendAsync, both
 * via IFormContext. Status fields are read under Lock and changed inside Update callbacks; each
 * setter logs the change and queues its event on the update context so it fires after the update.
 * A send needs a completed save first: RequiresSend holds only when SaveStatus is Saved, and
 * SendAsync sends the snapshot kept from the last save or storage load. A transient state and
 * forced revert tracking keep a second snapshot, which is saved in place of the live data while
 * the form is transient and can be reloaded when that state ends.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Records.Services.Internal.Logging;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Models.Agency.Field.PrintTemplate;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource.Metadata;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Base.Utility;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Core.Preferences.EntityPrinting;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Records.Services.Events;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Attachments;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Attachments.Internal;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Duplication;
using Pelravel.Responder.Records.Services.Internal.Model.Form.History;
using Pelravel.Responder.Records.Services.Internal.Model.Form.History.Internal;
using Pelravel.Responder.Records.Services.Internal.Model.Form.MetaData;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal;
using Pelravel.Responder.Records.Services.Internal.Repositories;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form
{
    public class Form : BaseEditableForm<IInternalSection, ISection>, IFormInternal
    {
        /// <summary>
        /// These are the enum member strings of Sent and Received, compared with the form state
        /// value; a form in either state asks for a high-priority send. The Select is deferred, so
        /// the strings are worked out again on each Contains.
        /// </summary>
        private static readonly IEnumerable<string> s_highPrioritySendStates =
            new[] { ClientFormState.Sent, ClientFormState.Received }.Select(x => x.GetEnumMemberValue());

        private readonly FormSpec _formSpec;

        private readonly FormMetaData _metaData;

        private readonly IFormRecentHistory _formRecentHistory;

        private readonly ILogger<IFormInternal> _logger;

        private readonly IFormContext _context;

        private SaveStatus _saveStatus;

        private SendStatus _sendStatus;

        private ReceiveStatus _receiveStatus;

        private DeleteStatus _deleteStatus;

        /// <summary>
        /// This is the client-side identity written into saved copies. It comes from storage
        /// (ClientId, else FormId) or, while still blank after a load, from the metadata Id.
        /// </summary>
        private string _clientId;

        /// <summary>
        /// This is the snapshot from the latest save or storage load and is the payload SendAsync
        /// sends; it is cleared once a send is accepted.
        /// </summary>
        private SavedForm _lastSavedPendingSend;

        private DateTimeOffset? _expiryDate;

        /// <summary>
        /// This one-shot flag is set by OnVictimReceiptIssued and cleared by the next
        /// IsHighPrioritySendUnsafe call.
        /// </summary>
        private bool _isNextSendHighPriority;

        /// <summary>
        /// While this is set, saves write _revertValue instead of the live data, and RequiresSave
        /// holds only if _shouldSaveRevertValue does.
        /// </summary>
        private bool _isTransient;

        private bool _forceTrackRevertValue;

        /// <summary>
        /// EndTransientState(true) reloads this snapshot. ForceTrackingRevertValue sets it, and
        /// each server load refreshes it while tracking is on.
        /// </summary>
        private SavedForm _revertValue;

        /// <summary>
        /// This marks the snapshot as needing to be persisted. A successful save clears it, and a
        /// server load or an accepted send sets it again.
        /// </summary>
        private bool _shouldSaveRevertValue;

        /// <summary>
        /// Conflict loads and RequiredForConflictResolution set this flag. While it or
        /// _isManagedByDistribution is true, TryDeleteLocalCopy keeps the local copy.
        /// </summary>
        private bool _isRequiredForConflictResolution;

        private bool _isOnServer;

        private bool _isManagedByDistribution;

        private readonly IInternalWorkflow _workFlow;

        /// <summary>
        /// IsToDo reads this only for categories without a defined end state, which are also the
        /// only ones OverrideToDo can change.
        /// </summary>
        private WorkspaceState _workspaceState;

        public event EventHandler? EditingComplete;

        public event EventHandler<IdEventArgs>? IdUpdated;

        public event EventHandler<Core.GatewayClients.Generated.Records.Form>? ConflictResponseReceived;

        public event EventHandler? SaveStatusChanged;

        public event EventHandler? SendStatusChanged;

        public event EventHandler? ReceiveStatusChanged;

        public event EventHandler? DeleteStatusChanged;

        public event EventHandler? FormStateChanged;

        public event EventHandler? IsToDoChanged;

        public event InternalUpdateEvent<IFormUpdateContext>? InternalFormEdited;

        /// <summary>
        /// Metadata and attachments are wired to this form before the workflow, which is
        /// initialized inside Update so its changes go through an update context. Dispose unhooks
        /// the two handlers added at the end.
        /// </summary>
        public Form(ILogger<Form> logger, FormSpec formSpec, IReadOnlyCollection<IInternalSection> sections, IFormContext context, IInternalWorkflow workFlow, IFormAttachments attachments, IExpressionEvaluator expressionEvaluator, IFormBehaviours behaviours, bool usesLookupBoundaries, ITimeProvider timeProvider) : base(formSpec, sections, expressionEvaluator, logger, behaviours)
        {
            _formSpec = formSpec;
            _formRecentHistory = new FormRecentHistory(context);
            _metaData = new FormMetaData(context, formSpec, this, _formRecentHistory, usesLookupBoundaries, timeProvider);
            _logger = logger;
            _context = context;
            _saveStatus = SaveStatus.None;
            _sendStatus = SendStatus.None;
            _deleteStatus = DeleteStatus.None;
            _syncStatus = new FormSyncStatus(this);
            PrintTemplate = formSpec.Print?.Template;
            _workFlow = workFlow;
            _attachments = attachments;
            _attachments.Initialize(this, formSpec);
            _formWorkflowMonitor = new FormEntityWorkflowMonitor(this);
            Sections = sections;
            Update(c =>
            {
                _workFlow.Initialize(this, c);
            });
            _metaData.FormStateValueSource.InternalValueChanged += FormStateValueSourceOnInternalValueChanged;
            _metaData.PermissionsChanged += MetaDataOnPermissionChanged;
        }

        public string ClientId => _clientId;

        public IEntityMetadataCollection EntityMetadataCollection => _metaData.FormEntityMetadataCollection;

        public IWorkflow Workflow => _workFlow;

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

        public ISyncStatusSummary SyncStatusSummary
        {
            get
            {
                lock (Lock)
                {
                    return _syncStatus;
                }
            }
        }

        public IReadOnlyCollection<ISection> Sections { get; }

        public string? PrintTemplate { get; }

        public IInternalFormEntityWorkflowMonitor InternalFormEntityWorkflowMonitor => _formWorkflowMonitor;

        public IFormEntityWorkflowMonitor FormEntityWorkflowMonitor => _formWorkflowMonitor;

        /// <summary>
        /// The answer is decided under Lock in three steps. Without read permission a form is never
        /// to-do. In a category with a defined end state, a form is to-do until Completed, except
        /// that a Sent form whose sent status is Failed is not. Otherwise the workspace state
        /// decides from the creation time, and a form with no creation time is not to-do.
        /// </summary>
        public bool IsToDo
        {
            get
            {
                lock (Lock)
                {
                    if (!MetaData.HasReadPermissions)
                    {
                        return false;
                    }
                    if (MetaData.FormCategory.HasDefinedEndState())
                    {
                        return MetaData.FormState is not ClientFormState.Completed && !(MetaData.FormState is ClientFormState.Sent && _metaData.SentStatus is CurrentStateSentStatus.Failed);
                    }
                    if (MetaData.CreationDateTimeOffset != null) return _workspaceState.IsToDo(MetaData.CreationDateTimeOffset.Value);
                    return false;
                }
            }
        }

        /// <summary>
        /// This matches the last branch of IsToDo, the only one that reads _workspaceState.
        /// </summary>
        public bool IsToDoOverridable => !MetaData.FormCategory.HasDefinedEndState();

        /// <summary>
        /// The call is ignored for categories with an end state. Setting false stores PriorToDo; if
        /// the state does not change, nothing is marked unsaved and no event is queued.
        /// </summary>
        public void OverrideToDo(bool setToDo)
        {
            if (IsToDoOverridable)
            {
                Update(context =>
                {
                    WorkspaceState updatedState = setToDo ? WorkspaceState.ToDo : WorkspaceState.PriorToDo;
                    if (updatedState != _workspaceState)
                    {
                        _workspaceState = updatedState;
                        SetSaveStatus(SaveStatus.UnSaved, context);
                        context.FireEventPostUpdate(IsToDoChanged, this);
                    }
                });
            }
        }

        /// <summary>
        /// Permissions feed the first check in IsToDo, so a permission change is passed on as
        /// IsToDoChanged, raised at once rather than queued.
        /// </summary>
        private void MetaDataOnPermissionChanged(object? sender, EventArgs e)
        {
            IsToDoChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Each status setter acts only on a real change: it logs, stores the new value and queues
        /// the change event on the context to fire after the update.
        /// </summary>
        private void SetSaveStatus(SaveStatus saveStatus, IFormUpdateContext context)
        {
            if (_saveStatus != saveStatus)
            {
                _logger.LogInformation("Updating form {formServerId} saveStatus from {old} to {new}", Id,
                    _saveStatus,
                    saveStatus);
                _saveStatus = saveStatus;
                context.FireEventPostUpdate(SaveStatusChanged, this);
            }
        }

        /// <summary>
        /// Send and receive changes recompute the sync summary before the event is queued, so
        /// handlers see a summary that agrees with the new status.
        /// </summary>
        private void SetSendStatus(SendStatus sendStatus, IFormUpdateContext context)
        {
            if (_sendStatus != sendStatus)
            {
                _logger.LogInformation("Updating form {formServerId} sendStatus from {old} to {new}", Id,
                    _sendStatus,
                    sendStatus);
                _sendStatus = sendStatus;
                _syncStatus.CalculateAndUpdateSyncStatus(context);
                context.FireEventPostUpdate(SendStatusChanged, this);
            }
        }

        private void SetReceiveStatus(ReceiveStatus receiveStatus, IFormUpdateContext context)
        {
            if (_receiveStatus != receiveStatus)
            {
                _logger.LogInformation("Updating form {formServerId} receiveStatus from {old} to {new}", Id,
                    _receiveStatus,
                    receiveStatus);
                _receiveStatus = receiveStatus;
                _syncStatus.CalculateAndUpdateSyncStatus(context);

                context.FireEventPostUpdate(ReceiveStatusChanged, this);
            }
        }

        private void SetDeleteStatus(DeleteStatus deleteStatus, IFormUpdateContext context)
        {
            if (_deleteStatus != deleteStatus)
            {
                _logger.LogInformation("Updating form {formServerId} deleteStatus from {old} to {new}", Id,
                    _deleteStatus,
                    deleteStatus);
                _deleteStatus = deleteStatus;
                context.FireEventPostUpdate(DeleteStatusChanged, this);
            }
        }

        public IFormMetaData MetaData => _metaData;

        public IInternalFormMetaData InternalFormMetaData => _metaData;

        public string Id => InternalFormMetaData.Id;

        /// <summary>
        /// The receive status tracks a server update that has been announced but not loaded; the
        /// next server load sets it back to None.
        /// </summary>
        public void PendingUpdate()
        {
            Update(context => { SetReceiveStatus(ReceiveStatus.Pending, context); });
        }

        public void ErrorDownloadingUpdate()
        {
            Update(context => { SetReceiveStatus(ReceiveStatus.Failed, context); });
        }

        public void SetFormExpiryDate(DateTimeOffset? newExpiryDate)
        {
            Update(context =>
            {
                SetFormExpiryDateUnsafe(newExpiryDate, context);
            });
        }

        /// <summary>
        /// The caller must already hold an update context. Equal dates, including two nulls, leave
        /// the save status untouched; any change marks the form UnSaved so the date is persisted.
        /// </summary>
        public void SetFormExpiryDateUnsafe(DateTimeOffset? newExpiryDate, IFormUpdateContext context)
        {
            if (!Equals(_expiryDate, newExpiryDate))
            {
                _logger.LogInformation("Setting expiry date on form {formServerId}", Id);
                _expiryDate = newExpiryDate;
                SetSaveStatus(SaveStatus.UnSaved, context);
            }
        }

        /// <summary>
        /// The distribution flag is recorded even when the data itself is not applied;
        /// isFromDistribution defaults to true.
        /// </summary>
        public void LoadFromServer(Core.GatewayClients.Generated.Records.Form dto, bool isFromDistribution = true)
        {
            using var _ = _logger.NewScope(s => s.Form(this));
            _logger.LogInformation("Updating from server");
            Update(context =>
            {
                _isManagedByDistribution = isFromDistribution;
                LoadFromServerUnsafe(dto, context);
            });
        }

        /// <summary>
        /// The form is marked as needed for conflict resolution first, which keeps
        /// TryDeleteLocalCopy from scheduling it for deletion.
        /// </summary>
        public void LoadFromConflict(Core.GatewayClients.Generated.Records.Form dto)
        {
            using var _ = _logger.NewScope(s => s.Form(this));
            _logger.LogInformation("Updating from conflict");
            Update(context =>
            {
                _isRequiredForConflictResolution = true;
                LoadFromServerUnsafe(dto, context);
            });
        }

        /// <summary>
        /// The client id follows the newly initialized metadata Id, so a new form saves under its
        /// own id.
        /// </summary>
        public override void LoadDefaultValue(IFormUpdateContext context)
        {
            base.LoadDefaultValue(context);
            _metaData.InitMetaData(context);
            _workFlow.Initialize(this, context);
            _clientId = _metaData.Id;
        }

        /// <summary>
        /// The form counts as on the server even when its data is not replaced. Server data
        /// replaces local data only while there are no unsent local changes (send status None or
        /// Sent). A Draft, Pending, Failed or Conflicted form keeps its own values, and a warning
        /// is logged.
        /// </summary>
        private void LoadFromServerUnsafe(Core.GatewayClients.Generated.Records.Form dto, IFormUpdateContext context)
        {
            _isOnServer = true;

            if (CanUpdateFromServerUnsafe())
            {
                LoadUnsafe(dto, context);
                // UnSaved makes the next save persist the server copy, and Sent records that the
                // local data now matches the server.
                SetSaveStatus(SaveStatus.UnSaved, context);
                SetSendStatus(SendStatus.Sent, context);
            }
            else
            {
                _logger.LogWarning("Could not update from server");
            }

            // While a revert value is tracked, it follows the server copy, marked Sent, even when
            // the live data was not updated, and it is flagged for saving.
            if (IsTrackingRevertValue())
            {
                _revertValue = new SavedForm(_clientId, dto, SendStatus.Sent, DeleteStatus.None,
                    _isManagedByDistribution,
                    _isRequiredForConflictResolution, _isOnServer, _workspaceState);
                _shouldSaveRevertValue = true;
            }

            context.FireEventPostUpdate(IsToDoChanged, this);

            // IsToDoChanged is queued on every server load, and the delete and receive states are
            // then reset to None, clearing any pending delete or receive.
            SetDeleteStatus(DeleteStatus.None, context);
            SetReceiveStatus(ReceiveStatus.None, context);
        }

        public void LoadFromStorage(SavedForm savedForm)
        {
            using var _ = _logger.NewScope(s => s.Form(this));
            Update(context =>
            {
                LoadFromStorageUnsafe(savedForm, context);
            });
        }

        private void LoadFromStorageUnsafe(SavedForm savedForm, IFormUpdateContext context)
        {
            // Storage loads apply only to a form that has not yet been loaded or saved; later
            // calls are logged and ignored.
            if (_saveStatus == SaveStatus.None)
            {
                // A blank ClientId falls back to the stored FormId.
                _clientId = !string.IsNullOrWhiteSpace(savedForm.ClientId) ? savedForm.ClientId : savedForm.FormId;
                _expiryDate = savedForm.ExpiryDate;
                _workspaceState = savedForm.WorkspaceState;

                LoadUnsafe(savedForm.FormDto, context);

                _formRecentHistory.LoadFromSaved(savedForm.IdWrappedUnsentHistory);
                SetSendStatus(savedForm.SendStatus, context);
                // The status is Saved because the data has just come from storage.
                SetSaveStatus(SaveStatus.Saved, context);

                // For None, Draft and Failed, the states RequiresSendUnsafe accepts, the stored
                // copy becomes the pending-send snapshot, so SendAsync has a payload without a new
                // save.
                switch (_sendStatus)
                {
                    case SendStatus.None:
                    case SendStatus.Draft:
                    case SendStatus.Failed:
                        _lastSavedPendingSend = savedForm;
                        break;
                }

                _isManagedByDistribution = savedForm.IsManagedByDistribution;
                _isRequiredForConflictResolution = savedForm.IsRequiredForConflictResolution;
                _isOnServer = savedForm.IsOnServer;
            }
            else
            {
                _logger.LogWarning("Could not load from storage");
            }
        }

        /// <summary>
        /// The DTO is turned into a JToken and bound into the fields through Json bindings;
        /// metadata and attachments then load from dto.Meta.
        /// </summary>
        private void LoadUnsafe(Core.GatewayClients.Generated.Records.Form dto, IFormUpdateContext context)
        {
            var token = JToken.FromObject(dto);

            LoadValue(token, BindingType.Json, context);
            _metaData.LoadFromDto(dto.Meta, context);
            _attachments.LoadFromDtoUnsafe(dto.Meta.Attachments);

            // This only fills a blank client id; an id set earlier is kept.
            if (string.IsNullOrWhiteSpace(_clientId))
            {
                _clientId = _metaData.Id;
            }
        }

        private Core.GatewayClients.Generated.Records.Form ToDto()
        {
            // Data is the object placed under "data" before SaveValue runs, so only what the
            // bindings write inside that object reaches the DTO.
            var token = new JObject();
            var formToken = new JObject();
            token["data"] = formToken;

            SaveValue(token, BindingType.Json);

            return new Core.GatewayClients.Generated.Records.Form
            {
                Meta = InternalFormMetaData.ToDto(_attachments),
                Data = formToken
            };
        }

        private SavedForm ToSavedForm()
        {
            lock (Lock)
            {
                return new SavedForm(_clientId, ToDto(), SendStatus, DeleteStatus, _isManagedByDistribution,
                    _isRequiredForConflictResolution,
                    _isOnServer, _workspaceState)
                {
                    ExpiryDate = _expiryDate,
                    IdWrappedUnsentHistory = _formRecentHistory.ToSaved()
                };
            }
        }

        /// <summary>
        /// While the form is transient, live edits are not persisted; the revert snapshot is saved
        /// in their place.
        /// </summary>
        private SavedForm GetValueToSave()
        {
            return _isTransient ? _revertValue : ToSavedForm();
        }

        /// <summary>
        /// The save runs in two updates around the await. The first marks the form Saving and takes
        /// the snapshot; the second applies the result only if the status is still Saving. An edit
        /// during the await sets UnSaved, so those changes are not marked saved, and RequiresSave
        /// reports them for the next save.
        /// </summary>
        public async Task<SaveResultStatus> SaveAsync()
        {
            using var _ = _logger.NewScope(s => s.Form(this));

            _logger.LogInformation("Starting form save");

            SavedForm savedForm = Update(context =>
            {
                SetSaveStatus(SaveStatus.Saving, context);

                return GetValueToSave();
            });

            SaveResultStatus resultStatus = await _context.SaveAsync(savedForm);

            _logger.LogInformation("Ending form save {result}", resultStatus);

            Update(context =>
            {
                // The snapshot becomes the send payload whatever the result, even after a failed
                // save.
                _lastSavedPendingSend = savedForm;

                if (SaveStatus == SaveStatus.Saving)
                {
                    switch (resultStatus)
                    {
                        case SaveResultStatus.Saved:
                            SetSaveStatus(SaveStatus.Saved, context);
                            _shouldSaveRevertValue = false;
                            break;
                        case SaveResultStatus.Deleted:
                            SetSaveStatus(SaveStatus.Saved, context);
                            // A Deleted result leaves RequiresSave and RequiresSend both false
                            // while the delete status stays Deleted.
                            SetDeleteStatus(DeleteStatus.Deleted, context);
                            break;
                        case SaveResultStatus.Failed:
                            SetSaveStatus(SaveStatus.Failed, context);
                            break;
                        default:
                            // Any other result value throws inside the update.
                            throw new ArgumentOutOfRangeException();
                    }
                }
            });

            return resultStatus;
        }

        /// <summary>
        /// The call completes at once when the form is already Saved; otherwise it waits for a
        /// SaveStatusChanged that finds the form Saved. A change to Failed or UnSaved keeps it
        /// waiting.
        /// </summary>
        public async Task WaitUntilSavedAsync(CancellationToken cancellationToken)
        {
            var saveCompletionSource = new TaskCompletionSource<object?>();

            // Registering before the throw check means a token that is already cancelled cancels
            // the source right away; the throw then ends the call before any handler is added.
            using var cancellationRegistration = cancellationToken.Register(() => saveCompletionSource.TrySetCanceled());
            cancellationToken.ThrowIfCancellationRequested();

            bool requireWait = false;
            try
            {
                // The status test and the subscription share one Lock, so a change between the two
                // cannot be missed.
                lock (Lock)
                {
                    requireWait = _saveStatus != SaveStatus.Saved;

                    if (requireWait)
                    {
                        SaveStatusChanged += SaveOnSaveStatusChanged;
                    }
                }

                if (requireWait)
                {
                    await saveCompletionSource.Task;
                }
            }
            finally
            {
                if (requireWait)
                {
                    // The handler is removed both on completion and on cancellation, so a finished
                    // wait leaves nothing attached to the form.
                    SaveStatusChanged -= SaveOnSaveStatusChanged;
                }
            }

            void SaveOnSaveStatusChanged(object? sender, EventArgs args)
            {
                if (SaveStatus == SaveStatus.Saved)
                {
                    saveCompletionSource.TrySetResult(null);
                }
            }
        }

        /// <summary>
        /// The high-priority answer is worked out, and the one-shot flag consumed, even when no
        /// send is needed.
        /// </summary>
        public bool RequiresSend(out bool isHighPrioritySend)
        {
            lock (Lock)
            {
                isHighPrioritySend = IsHighPrioritySendUnsafe();
                return RequiresSendUnsafe();
            }
        }

        /// <summary>
        /// A send needs a completed save, an unsent or failed send state and no deletion. For
        /// example, Saved with Draft gives true; UnSaved with Draft gives false until the next
        /// save; Pending gives false, so only one send runs at a time.
        /// </summary>
        private bool RequiresSendUnsafe()
        {
            return _saveStatus == SaveStatus.Saved &&
                   _sendStatus is SendStatus.None or SendStatus.Draft or SendStatus.Failed &&
                   _deleteStatus != DeleteStatus.Deleted;
        }

        /// <summary>
        /// A form state of Sent or Received, or the one-shot flag, makes the send high priority;
        /// every call clears the flag.
        /// </summary>
        private bool IsHighPrioritySendUnsafe()
        {
            var isHighPrio =
                _isNextSendHighPriority || s_highPrioritySendStates.Contains(_metaData.FormStateValueSource.Value);
            _isNextSendHighPriority = false;
            return isHighPrio;
        }

        public bool RequiresSave()
        {
            lock (Lock)
            {
                return RequiresSaveUnsafe();
            }
        }

        private bool RequiresSaveUnsafe()
        {
            // For example, a transient UnSaved form needs a save only if _shouldSaveRevertValue is
            // set; a ToBeDeleted form still needs one, while a Deleted form does not.
            return _saveStatus is SaveStatus.None or SaveStatus.UnSaved or SaveStatus.Failed &&
                   (!_isTransient || _shouldSaveRevertValue) && _deleteStatus != DeleteStatus.Deleted;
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

        private bool CanUpdateFromServerUnsafe()
        {
            // Server changes are accepted only when there are no unsent local changes.
            return _sendStatus is SendStatus.None or SendStatus.Sent;
        }

        /// <summary>
        /// The send starts only if RequiresSendUnsafe holds, which moves the state to Pending;
        /// otherwise Cancelled is returned and no request is made. The await runs outside any
        /// update.
        /// </summary>
        public async Task<SendResultStatus> SendAsync(CancellationToken cancellationToken)
        {
            using var _ = _logger.NewScope(s => s.Form(this));

            var resultStatus = SendResultStatus.Cancelled;

            if (Update(context =>
                {
                    if (RequiresSendUnsafe())
                    {
                        _logger.LogInformation("Starting form send");
                        SetSendStatus(SendStatus.Pending, context);
                        return true;
                    }

                    _logger.LogWarning("Not starting form send");
                    return false;
                }))
            {
                // The payload is read outside the update and is the snapshot from the last save or
                // storage load.
                SavedForm? savedForm = _lastSavedPendingSend;
                FormSendRequest request = CreateSendRequest(savedForm);
                SendResult result = await _context.SendAsync(request, cancellationToken);

                Update(context =>
                {
                    resultStatus = result.Status;
                    
                    _logger.LogInformation("Finished form send {resultStatus}", resultStatus);
                    
                    switch (resultStatus)
                    {
                        // An edit during the await sets Draft, so the Pending checks below leave
                        // that newer state alone; unsent history in the snapshot is recorded as
                        // sent either way.
                        case SendResultStatus.Sent:
                            
                            // Only update the send status if our original send has either been sent, or has been resent, i.e. we’re still in the pending state
                            if (SendStatus == SendStatus.Pending)
                            {
                                _lastSavedPendingSend = null;
                                SetSendStatus(SendStatus.Sent, context);
                                // UnSaved makes the next save persist the Sent status. A response
                                // is then loaded through the server path, which accepts it because
                                // the status is now Sent.
                                SetSaveStatus(SaveStatus.UnSaved, context);
                                
                                if (result.HasResponse)
                                {
                                    _logger.LogInformation("Received response in form send");
                                    LoadFromServerUnsafe(result.ResponseForm, context);
                                }

                                // A tracked revert value is also marked Sent, so reverting after
                                // the send does not bring back an unsent state.
                                if (_revertValue != null)
                                {
                                    _revertValue.SendStatus = SendStatus.Sent;
                                    _shouldSaveRevertValue = true;
                                }
                            }

                            if (savedForm.HasAnyUnsentHistory)
                            {
                                _lastSavedPendingSend = null;
                                _formRecentHistory.RecordSent(savedForm.IdWrappedUnsentHistory);
                                SetSaveStatus(SaveStatus.UnSaved, context);
                            }

                            // An accepted send makes the form managed by distribution and present
                            // on the server, which keeps TryDeleteLocalCopy from deleting it.
                            _isManagedByDistribution = true;
                            _isOnServer = true;
                            break;
                        case SendResultStatus.Failed:
                            // Only update the send status if our original send has either been sent, or has been resent, i.e. we’re still in the pending state
                            if (SendStatus == SendStatus.Pending)
                            {
                                SetSendStatus(SendStatus.Failed, context);
                            }

                            break;
                        case SendResultStatus.Cancelled:
                            // Cancelled returns the form to Draft, so RequiresSend accepts it
                            // again.
                            SetSendStatus(SendStatus.Draft, context);
                            break;
                        case SendResultStatus.Conflicted:
                            SetSendStatus(SendStatus.Conflicted, context);
                            if (result.HasResponse)
                            {
                                _logger.LogInformation("Received conflict response in form send");
                                // The conflicting server copy goes to ConflictResponseReceived
                                // handlers after the update.
                                FireConflictResponseReceived(result.ResponseForm, context);
                            }
                            
                            // UnSaved makes the next save persist the Conflicted status.
                            SetSaveStatus(SaveStatus.UnSaved, context);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                });
            }

            return resultStatus;
        }

        /// <summary>
        /// Everything except the sender metadata comes from the snapshot; the sender metadata is
        /// read from the live metadata when the request is built.
        /// </summary>
        private FormSendRequest CreateSendRequest(SavedForm savedForm)
        {
            return new FormSendRequest
            {
                Form = savedForm.FormDto,
                SenderMetaData = _metaData.ToSenderDto(),
                RecentHistory = savedForm.UnsentStateChangeHistory,
                CopiedFrom = savedForm.UnsentCopyFromHistory,
                IssuedVictimReceipts = savedForm.UnsentIssuedVictimReceipts
            };
        }

        private void FireConflictResponseReceived(Core.GatewayClients.Generated.Records.Form response, IFormUpdateContext context)
        {
            context.FireEventPostUpdate(ConflictResponseReceived, this, response);
        }

        /// <summary>
        /// The call is ignored while there are unsent local changes. Clearing both flags lets
        /// TryDeleteLocalCopy schedule deletion unless a conflict still needs the form.
        /// </summary>
        public void DeletedFromServer()
        {
            using var _ = _logger.NewScope(s => s.Form(this));

            _logger.LogInformation("Deleting form from server");
            Update(context =>
            {
                if (CanUpdateFromServerUnsafe())
                {
                    _isManagedByDistribution = false;
                    _isOnServer = false;
                    TryDeleteLocalCopy(context);
                }
            });
        }

        /// <summary>
        /// Deleted together with Sent means neither RequiresSave nor RequiresSend picks the form up
        /// while it stays Deleted.
        /// </summary>
        public void Discard()
        {
            Update(context =>
            {
                SetDeleteStatus(DeleteStatus.Deleted, context);
                SetSendStatus(SendStatus.Sent, context);
                SetSaveStatus(SaveStatus.UnSaved, context);
            });
        }

        public void ConflictResolved()
        {
            using var _ = _logger.NewScope(s => s.Form(this));

            _logger.LogInformation("Conflict resolved on form");
            Update(context =>
            {
                // Clearing the flag lets TryDeleteLocalCopy drop a form that distribution no
                // longer manages.
                _isRequiredForConflictResolution = false;
                TryDeleteLocalCopy(context);
            });
        }

        private void TryDeleteLocalCopy(IFormUpdateContext context)
        {
            if (!_isRequiredForConflictResolution && !_isManagedByDistribution)
            {
                _logger.LogInformation("Deleting local copy of form");
                // The status is ToBeDeleted rather than Deleted, so RequiresSave still holds and
                // the next save can report Deleted; Sent keeps RequiresSend from picking the form
                // up.
                SetDeleteStatus(DeleteStatus.ToBeDeleted, context);
                SetSendStatus(SendStatus.Sent, context);
            }

            // The form is always marked UnSaved, so the changed flags are persisted even when the
            // copy is kept.
            SetSaveStatus(SaveStatus.UnSaved, context);
        }

        public void RequiredForConflictResolution()
        {
            using var _ = _logger.NewScope(s => s.Form(this));

            _logger.LogInformation("Required for conflict resolution");
            Update(context =>
            {
                // The form is marked UnSaved so the flag is persisted.
                _isRequiredForConflictResolution = true;
                SetSaveStatus(SaveStatus.UnSaved, context);
            });
        }

        protected override void OnEditChanged(IFormUpdateContext context)
        {
            // Any edit marks the form UnSaved and Draft. Draft means a send already in flight does
            // not apply its Sent or Failed status, and server updates are blocked until the next
            // accepted send.
            context.FireEvent(InternalFormEdited);

            InternalFormMetaData.UpdateModified(context);

            SetSaveStatus(SaveStatus.UnSaved, context);
            SetSendStatus(SendStatus.Draft, context);
        }

        public override void Activate(IFormUpdateContext context)
        {
            using var _ = _logger.NewScope(s => s.Form(this));

            // The effective mode is set before base activation and is then recomputed on each form
            // state change until Deactivate removes the handler.
            RecalculateEffectiveMode(context);

            base.Activate(context);

            _metaData.FormStateValueSource.InternalValueChanged += RecalculateEffectiveMode;

            _metaData.Activate(context);
            _workFlow.Activate(context);
        }

        public override void Deactivate(IFormUpdateContext context)
        {
            using var _ = _logger.NewScope(s => s.Form(this));

            // The reason is read before any teardown; EditingComplete is raised only for
            // NavigateAway.
            ActivationReason? reason = ActivationReason;

            _workFlow.Deactivate(context);
            InternalFormMetaData.Deactivate();
            InternalFormMetaData.FormStateValueSource.InternalValueChanged -= RecalculateEffectiveMode;

            // Deactivation ends forced tracking and drops the revert snapshot.
            StopForceTrackingRevertValueUnsafe();
            _revertValue = null;

            base.Deactivate(context);

            if (reason == ActivationReason.NavigateAway)
            {
                EditingComplete?.Invoke(this, EventArgs.Empty);
            }
        }

        private void RecalculateEffectiveMode(IFormUpdateContext context)
        {
            if (IsReadOnly())
            {
                // A read-only workflow state gives Normal mode and anything else gives Full; the
                // children are then recalculated and completeness is recomputed.
                EffectiveMode = new FieldMode(FormMode.Normal, null);
            }
            else
            {
                EffectiveMode = new FieldMode(FormMode.Full, null);
            }

            ChildrenInternal.ForEach(x => x.RecalculateEffectiveMode(context));
            RecalculateCompleteness(context);
        }

        public bool IsReadOnly()
        {
            // A form with no workflow state counts as editable.
            return Workflow.WorkflowState?.IsReadOnly ?? false;
        }

        public bool IsAnyPathEditable(params string[] paths)
        {
            // This is true if any sink matching the given paths is editable, checked while the
            // form is activated for inspection.
            return base.InspectWhileActivate(context => FindMatchingSinks(paths).Any(x => x.IsEditable));
        }

        public T InspectWhileActivate<T>(Func<IForm, T> action)
        {
            return base.InspectWhileActivate(_ => action.Invoke(this));
        }

        /// <summary>
        /// Only the first call takes a snapshot. Later calls keep that snapshot until forced
        /// tracking stops and either the end of the transient state or Deactivate clears it.
        /// </summary>
        public void ForceTrackingRevertValue()
        {
            _logger.LogInformation("Start tracking revert value on form {formServerId}", Id);
            lock (Lock)
            {
                if (!_forceTrackRevertValue)
                {
                    _forceTrackRevertValue = true;
                    _revertValue = ToSavedForm();

                    _formRecentHistory.TrackSentHistoryFromRevertValue();
                }
            }
        }

        public IReadOnlyList<EntityInfo> GetEntityInfo()
        {
            // A form name missing from the map leaves map null before it reaches ToNonNullList.
            _context.EntitiesProvider.FormNameToEntityMap.TryGetValue(Name, out var map);
            return map.ToNonNullList().ToImmutableList();
        }

        /// <summary>
        /// A null restriction keeps every entity. The entity lookup runs outside Lock, and the lazy
        /// node walk is turned into a list inside Lock so the whole walk runs while Lock is held.
        /// </summary>
        public IReadOnlyList<INode> FindAllEntitySourceNodes(ISet<MasterEntity>? entityRestrictions = null)
        {
            var entities = entityRestrictions == null
                ? GetEntityInfo()
                : GetEntityInfo().Where(x => entityRestrictions.Contains(x.MasterEntity)).ToImmutableList();

            lock (Lock)
            {
                return FindAllEntitySourceNodesUnsafe(entities).ToImmutableList();
            }
        }

        private IEnumerable<INode> FindAllEntitySourceNodesUnsafe(IReadOnlyList<EntityInfo> entities)
        {
            // A collection contributes each of its entity sources that is a node, and a single
            // source contributes itself; a missing path or any other node type contributes
            // nothing.
            foreach (EntityInfo info in entities)
            {
                INode? node = FindNode(info.Path);
                switch (node)
                {
                    case IEntitySourceCollection collection:
                        foreach (INode item in collection.GetEntitySources().OfType<INode>())
                        {
                            yield return item;
                        }

                        break;
                    case IEntitySource:
                        yield return node;
                        break;
                }
            }
        }

        public bool DoesFormContainEntity(MasterEntity masterEntity)
        {
            // The result is false when the form name has no entry in the map.
            return _context.EntitiesProvider.FormNameToEntityMap.TryGetValue(Name, out var entities) &&
                   entities.Any(i => i.MasterEntity == masterEntity);
        }

        public void StopForceTrackingRevertValue()
        {
            _logger.LogInformation("Stop force tracking revert value on form {formServerId}", Id);

            lock (Lock)
            {
                StopForceTrackingRevertValueUnsafe();
            }
        }

        private void StopForceTrackingRevertValueUnsafe()
        {
            _forceTrackRevertValue = false;
        }

        private bool IsTrackingRevertValue()
        {
            // Either forced tracking or the transient state keeps the revert snapshot alive.
            return _forceTrackRevertValue || _isTransient;
        }

        public void StartTransientState(bool allowSave = true)
        {
            _logger.LogInformation("Starting transient state on form {formServerId}", Id);
            lock (Lock)
            {
                // The snapshot is saved during the transient state only if saving is allowed and
                // the form had unsaved changes when the state began. This call sets no snapshot
                // itself; a revert at EndTransientState needs one from ForceTrackingRevertValue or
                // from a server load.
                _shouldSaveRevertValue = allowSave && RequiresSave();
                _isTransient = true;
            }
        }

        public void EndTransientState(bool revert)
        {
            _logger.LogInformation("Ending transient state on form {formServerId}", Id);

            Update(context =>
            {
                if (revert)
                {
                    // Reverting reloads the snapshot's data, unsent history and send status.
                    LoadUnsafe(_revertValue.FormDto, context);
                    _formRecentHistory.Revert(_revertValue.IdWrappedUnsentHistory);
                    SetSendStatus(_revertValue.SendStatus, context);
                    // The status is assigned directly, so nothing is logged or raised here; the
                    // RequiresSaveUnsafe check below queues SaveStatusChanged when a save is due.
                    _saveStatus = _shouldSaveRevertValue ? SaveStatus.UnSaved : SaveStatus.Saved;
                }

                _isTransient = false;
                _shouldSaveRevertValue = false;

                // Events are queued whenever a save or send is due, even without a revert, so
                // listeners learn once the transient state ends that work is waiting.
                if (RequiresSaveUnsafe())
                {
                    context.FireEventPostUpdate(SaveStatusChanged, this);
                }

                if (RequiresSendUnsafe())
                {
                    context.FireEventPostUpdate(SendStatusChanged, this);
                }

                // The snapshot is kept only while forced tracking is still on.
                if (!IsTrackingRevertValue())
                {
                    _revertValue = null;
                    _formRecentHistory.StopTrackingSentHistoryFromRevertValue();
                }
            });
        }

        public void FireIdUpdate(IdEventArgs args)
        {
            IdUpdated?.Invoke(this, args);
        }

        public void FireAndForgetPrint()
        {
            // Printing runs through the context's fire-and-forget path, and the caller does not
            // wait for it.
            _context.FireAndForget(PrintAsync);
        }

        private Task PrintAsync()
        {
            return _context.PrintFormAsync(this);
        }

        public Task<Stream?> PrintToPdfStreamAsync()
        {
            return _context.PrintToPdfStreamAsync(this);
        }

        public Task<string?> PrintToEmbeddedPdfAsync()
        {
            return _context.PrintToEmbeddedPdfAsync(this);
        }

        public bool HasAttachmentSpec()
        {
            return _attachments.HasAttachmentSpec;
        }

        public void FireAndForgetGenerateAttachments()
        {
            if (_attachments.HasAttachmentSpec)
            {
                // Nothing happens when the form has no attachment spec.
                _context.FireAndForget(() => _attachments.GenerateAttachmentsAsync());
            }
        }

        public bool AreAllAttachmentsUploaded()
        {
            return _attachments.AreAllAttachmentsUploadedUnsafe();
        }

        private readonly IFormAttachments _attachments;

        public IEnumerable<string?> AttachmentEvidenceIds => _attachments.AttachmentEvidenceIds;

        private readonly FormSyncStatus _syncStatus;

        private readonly FormEntityWorkflowMonitor _formWorkflowMonitor;

        /// <summary>
        /// The caller must supply its update context. Only the first ticket-number field is filled,
        /// and only if it is a string field; otherwise an error is logged and null returned. The
        /// number comes from the context for the SerialNumberSource value, which may be null.
        /// </summary>
        public IssuedSerialNumber? SetSerialNumberUnsafe(IFormUpdateContext updateContext)
        {
            using var _ = _logger.NewScope(s => s.Form(this));

            if (WorkflowFields.TryGetValue(WorkflowBindingItem.TicketNumber, out var fields))
            {
                if (fields.Count > 1)
                {
                    _logger.LogWarning("Found multiple ticket number fields, populating first field only");
                }

                if (fields.FirstOrDefault() is IInternalPrimitiveField<string> field)
                {
                    var formId = SerialNumberSource?.Value;
                    var serialNumber = _context.GetSerialNumber(formId);
                    field.SetValueFromCalculation(serialNumber, updateContext);

                    _logger.LogInformation("Successfully set serial number {serialNumber}", serialNumber);

                    return new IssuedSerialNumber(formId, serialNumber);
                }

                _logger.LogError("Unexpected type for serial number field");
            }
            else
            {
                _logger.LogError("Could not find field for serial number");
            }

            return null;
        }

        /// <summary>
        /// The named sections are captured under Lock; names with no matching section are skipped.
        /// </summary>
        public IReadOnlyList<DuplicateSectionInfo> GenerateDuplicationInfo(IReadOnlySet<string> sectionNames)
        {
            lock (Lock)
            {
                return Sections.OfType<IInternalSection>().Where(x => sectionNames.Contains(x.Name))
                    .Select(x => new DuplicateSectionInfo(x)).ToList();
            }
        }

        /// <summary>
        /// This runs as an Edit. Each section found by name has its data replaced from the captured
        /// Json, and its entity metadata is copied into this form's collection; names with no
        /// matching section are skipped.
        /// </summary>
        public void SetDuplicationInfo(IReadOnlyList<DuplicateSectionInfo> duplicateSectionInfo)
        {
            Edit(c =>
            {
                IEntityMetadataCollection entityMetadataCollection = this.GetEntityMetadataCollection();
                foreach (DuplicateSectionInfo sectionInfo in duplicateSectionInfo)
                {
                    var section = Sections.OfType<IInternalSection>().FirstOrDefault(x => x.Name == sectionInfo.Name);
                    if (section != null)
                    {
                        section.LoadValue(sectionInfo.Json, BindingType.Json, NodeLoadOptions.ReplaceData, c);
                        sectionInfo.EntityMetadata.ForEach(x => entityMetadataCollection.SetEntityMetadata(x.Id, x.Entity, x.LinkedState, c));
                    }
                }
            });
        }

        public IPrimitiveField? GetWorkflowField(WorkflowBindingItem bindingItem)
        {
            // Only the first field bound to the item is returned; a missing item logs an error and
            // gives null.
            if (WorkflowFields.TryGetValue(bindingItem, out var fields) && fields.FirstOrDefault() is { } field)
            {
                return field;
            }

            _logger.LogError("Could not find field for {BindingItem}", bindingItem);

            return null;
        }

        public IReadOnlyList<IPrimitiveField>? GetWorkflowFields(WorkflowBindingItem bindingItem)
        {
            // The result is null when no field is bound to the item, and no error is logged.
            WorkflowFields.TryGetValue(bindingItem, out var fields);
            return fields;
        }

        public IWorkflow GenerateReviewWorkflow()
        {
            // This builds a separate review workflow initialized against this form; the form's own
            // workflow is not changed.
            IInternalWorkflow workflow = _context.WorkflowFactory.GenerateReviewWorkflow(MetaData.FormCategory);
            Update(c => workflow.Initialize(this, c));

            return workflow;
        }

        public bool ContainsText(string textFilter)
        {
            // The match is case-insensitive against the title, the label or any child.
            return TimelineTitle?.Contains(textFilter, StringComparison.InvariantCultureIgnoreCase) == true ||
                   Label?.Contains(textFilter, StringComparison.InvariantCultureIgnoreCase) == true ||
                   ChildrenInternal.Any(child => child.ContainsText(textFilter));
        }

        public void CopyFromForm(IFormCopyInfo formCopyInfo)
        {
            Edit(c => CopyFromForm(formCopyInfo, c));
        }

        private void CopyFromForm(IFormCopyInfo formCopyInfo, IFormUpdateContext context)
        {
            // A case number is copied only when it is non-empty, but the change and the copy are
            // recorded in the history either way.
            if (formCopyInfo.CaseNumber is { } caseNumber && !string.IsNullOrEmpty(caseNumber))
            {
                SetCaseNumber(caseNumber, context);
            }

            context.RecordChange();
            _formRecentHistory.RecordFormCopy(formCopyInfo);
        }

        private void SetCaseNumber(string caseNumber, IFormUpdateContext context)
        {
            if (GetWorkflowField(WorkflowBindingItem.CaseNumber) is IInternalPrimitiveField<string> caseNumberField)
            {
                caseNumberField.SetValueFromCalculation(caseNumber, context);
            }
        }

        public override FormCategory FormCategory => _metaData.FormCategory;

        public override void OnEntityCopied(IEntityData entity, IFormUpdateContext context)
        {
            context.RecordChange();
            _formRecentHistory.RecordEntityCopy(entity);
        }

        public override void OnVictimReceiptIssued(IEntityData entity, IVictimReceiptData victimReceiptData, IFormUpdateContext context)
        {
            context.RecordChange();

            // Update metadata recent history
            var eventId = Guid.NewGuid().ToString();
            // The history entry and the metadata entry share one event id and timestamp, which
            // links them; ToDto captures the form as it is when the receipt is issued.
            var timeStamp = DateTimeOffset.Now;
            _formRecentHistory.RecordVictimReceiptIssued(ToDto(), entity, eventId, timeStamp, victimReceiptData);
            _metaData.FormEntityMetadataCollection.VictimReceiptIssued(victimReceiptData.Victim.ID, eventId, timeStamp, victimReceiptData, context);

            // Workaround to force form to send
            _isNextSendHighPriority = true;
        }

        private void FormStateValueSourceOnInternalValueChanged(IFormUpdateContext context)
        {
            // IsToDo reads the form state, so a state change queues IsToDoChanged as well.
            context.FireEventPostUpdate(FormStateChanged, this);
            context.FireEventPostUpdate(IsToDoChanged, this);
        }

        public override void Dispose()
        {
            // Under Lock, the form is deactivated if active, its workflow and children are
            // disposed, and the constructor's metadata handlers are removed before the metadata is
            // disposed; base.Dispose runs after Lock is released.
            lock (Lock)
            {
                if (IsActive)
                {
                    Deactivate();
                }

                _workFlow?.Dispose();

                ChildrenInternal.ForEach(x => x.Dispose());

                if (_metaData != null)
                {
                    _metaData.FormStateValueSource.InternalValueChanged -= FormStateValueSourceOnInternalValueChanged;
                    _metaData.PermissionsChanged -= MetaDataOnPermissionChanged;
                    _metaData.Dispose();
                }
            }

            base.Dispose();
        }

        void IFormInternal.Update(Action<IFormUpdateContext> update)
        {
            // This exposes the base Update through IFormInternal.
            base.Update(update);
        }
    }
}
