/*
 * Holds one records form as a tree of sections on the editable base form and routes every change
 * through Update or Edit callbacks, which hand out an IFormUpdateContext whose post-update events
 * and actions run once the change is finished. Content arrives from the server, from a conflict
 * reply or from a SavedForm in storage, and every full load goes through LoadUnsafe, which turns
 * the FormV3 into JSON for the section tree and copies its meta data and attachments. Outgoing
 * data takes the reverse path: ToSavedForm snapshots the tree, SaveAsync stores that snapshot, and
 * SendOrValidateAsync sends the last stored snapshot and folds the server reply back in. The sync
 * manager owns the save, send, conflict, transient and revert-tracking flags, and it is asked
 * before any server data may overwrite local content. Online validation and recall are handled by
 * managers built with this form, and they call back into it through IFormInternal.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Attachments;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Duplication;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.History;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.MetaData;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.OnlineValidation;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Submission;
using Pelravel.Responder.App.Services.Internal.Records.Printing;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.App.Services.Internal.Records.Util;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Events;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.App.Services.Records.Notifications;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Issue;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Platform.Printing.Content;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json.Linq;
using WorkflowState = Pelravel.Responder.Core.GatewayClients.Generated.Records.WorkflowState;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form
{
    /// <summary>
    /// The generic arguments pair the internal section type that the base class edits with the
    /// public ISection type exposed through Sections. The sync, recall and online validation
    /// managers are each created with this instance as their IFormInternal, so they share its
    /// lock-guarded update path and its state.
    /// </summary>
    public class Form :
        BaseEditableForm<Core.DataModel.Services.Base.Form.Section.IInternalSection, ISection>,
        IFormInternal
    {
        /// <summary>
        /// Most of these events are raised through FireEventPostUpdate, so subscribers run after
        /// the raising update has finished. IdUpdated and IncidentAssociationChanged, and
        /// IsToDoChanged when it comes from a permission change, are invoked directly instead.
        /// </summary>
        public event EventHandler EditingComplete;
        public event EventHandler IncidentAssociationChanged;
        public event EventHandler<IdEventArgs> IdUpdated;
        public event EventHandler<FormSendResponseV3> ConflictResponseReceived;
        public event EventHandler FormStateChanged;
        public event EventHandler IsToDoChanged;
        public event EventHandler FormUpdated;
        public event EventHandler ServerWorkflowStateChanged;
        public event InternalUpdateEvent<IFormUpdateContext> InternalFormEdited;

        /// <summary>
        /// Wire strings of three client form states, produced by GetEnumMemberValue, so they
        /// compare against serialized state text rather than against ClientFormState values.
        /// </summary>
        public static readonly IReadOnlyCollection<string> ImmediatePrioritySendStates =
            new[]
            {
                ClientFormState.Completed.GetEnumMemberValue(),
                ClientFormState.Shared.GetEnumMemberValue(),
                ClientFormState.Issued.GetEnumMemberValue()
            };

        private readonly FormSpec _formSpec;
        private readonly FormMetaData _metaData;
        private readonly IFormRecentHistory _formRecentHistory;

        private readonly ILogger<IFormInternal> _logger;
        private readonly IFormContext _context;

        /// <summary>
        /// Local identifier that stays the same across loads. Storage sets it, falling back to the
        /// DTO id when the stored one is blank. LoadDefaultValue sets it from the meta data id, and
        /// LoadUnsafe fills it from the meta data id only while it is still blank, so a later
        /// server load does not replace it.
        /// </summary>
        private string _clientId;
        /// <summary>
        /// Snapshot written by the latest SaveAsync, or taken from storage while a send is pending.
        /// DoSendAndValidateAsync sends this snapshot rather than the live tree, and it is cleared
        /// after a completed send or once its unsent history has been recorded as sent.
        /// </summary>
        private SavedForm _lastSavedPendingSend;
        private DateTimeOffset? _expiryDate;
        /// <summary>
        /// Copy of the form that EndTransientState restores when it reverts. While the form is
        /// transient, GetValueToSave writes this copy instead of the live tree. It is replaced by
        /// server bodies while tracking is on, and cleared on deactivate or when tracking stops.
        /// </summary>
        private SavedForm _revertValue;
        private readonly IInternalWorkflow _workflow;

        /// <summary>
        /// Last workflow state reported by the server. It changes only through
        /// SetServerWorkflowState, and its public getter reads it under Lock.
        /// </summary>
        private WorkflowState _serverWorkflowState;

        private readonly FormPrintInput _printInput;
        private readonly IFormAttachments _attachments;
        private readonly FormEntityWorkflowMonitor _formWorkflowMonitor;

        /// <summary>
        /// To-do or monitor choice used only by forms that are not completable on the client. It is
        /// saved with the form, restored from storage and changed by UserToDo.
        /// </summary>
        private WorkspaceState _workspaceState;

        private readonly IFormSyncManagerInternal _syncManager;
        private readonly IOnlineValidationManagerInternal _onlineValidation;
        private readonly IRecallManagerInternal _recallManager;

        private FormIncidentAssociation _formIncidentAssociation;

        /// <summary>
        /// Construction order matters. Meta data and recent history exist before the three managers
        /// that receive this instance, and workflow initialization runs inside Update only after
        /// every collaborator is set. The value-source and permission handlers are attached last
        /// and are detached again in Dispose.
        /// </summary>
        public Form(
            ILogger<Form> logger,
            FormSpec formSpec,
            IReadOnlyCollection<Core.DataModel.Services.Base.Form.Section.IInternalSection> sections,
            IFormContext context,
            IInternalWorkflow workflow,
            IFormAttachments attachments,
            IExpressionEvaluator expressionEvaluator,
            IFormBehaviours behaviours,
            bool usesLookupBoundaries)
            : base(formSpec, sections, expressionEvaluator, logger, behaviours)
        {
            _formSpec = formSpec;
            _formRecentHistory = new FormRecentHistory(context);
            _metaData = new FormMetaData(context, formSpec, this, _formRecentHistory, usesLookupBoundaries);
            _logger = logger;
            _context = context;

            // Built before the workflow and attachments fields are set; it receives this form but
            // only reads the print spec here.
            _printInput = CreatePrintInput(formSpec);
            _workflow = workflow;
            _attachments = attachments;
            // Attachments are bound to this form and its spec before any load, because LoadUnsafe
            // later feeds them the attachment list from the DTO meta data.
            _attachments.Initialize(this, formSpec);
            _formWorkflowMonitor = new FormEntityWorkflowMonitor(this);

            Sections = sections;
            // Each manager is built by the parameterized factory with this form as its argument,
            // so it can call back through IFormInternal, including the explicit Update
            // implementation near the end of the class.
            _onlineValidation =
                context.ParameterizedFactory.Create<IOnlineValidationManagerInternal, IFormInternal>(this);
            _recallManager = context.ParameterizedFactory.Create<IRecallManagerInternal, IFormInternal>(this);
            _syncManager = context.ParameterizedFactory.Create<IFormSyncManagerInternal, IFormInternal>(this);
            _formIncidentAssociation = new FormIncidentAssociation(this);

            // Runs inside Update so the workflow receives a context, and any events it raises fire
            // once the update completes.
            Update(c => _workflow.Initialize(this, c));

            // A form state change raises both FormStateChanged and IsToDoChanged, because IsToDo
            // for client-completable forms is derived from FormState.
            _metaData.FormStateValueSource.InternalValueChanged += FormStateValueSourceOnInternalValueChanged;
            _metaData.PermissionsChanged += MetaDataOnPermissionChanged;
        }

        public string ClientId => _clientId;
        public string HistoricId => _metaData?.HistoricId;

        public IFormMetaData MetaData => _metaData;

        public IInternalFormMetaData InternalFormMetaData => _metaData;

        public string Id => InternalFormMetaData.Id;

        public IEntityMetadataCollection EntityMetadataCollection => _metaData.FormEntityMetadataCollection;

        public IncidentAssociation IncidentAssociation => _formIncidentAssociation.IncidentAssociation;

        public IWorkflow Workflow => _workflow;
        public WorkflowState ServerWorkflowState
        {
            get
            {
                lock (Lock)
                {
                    return _serverWorkflowState;
                }
            }
        }

        public IOnlineValidationManager OnlineValidationManager => _onlineValidation;
        public IOnlineValidationManagerInternal InternalOnlineValidationManager => _onlineValidation;

        public IRecallManager RecallManager => _recallManager;

        public IFormSyncManager SyncManager => _syncManager;
        public IFormSyncManagerInternal InternalSyncManager => _syncManager;

        public ISyncStatusSummary SyncStatusSummary => _syncManager.SyncStatusSummary;

        public IReadOnlyCollection<ISection> Sections { get; }

        public bool HasPrint => _printInput != null;

        public IInternalFormEntityWorkflowMonitor InternalFormEntityWorkflowMonitor => _formWorkflowMonitor;

        public IFormEntityWorkflowMonitor FormEntityWorkflowMonitor => _formWorkflowMonitor;

        public void OverrideToDo(bool setToDo)
        {
            if (IsToDoOverridable)
            {
                Update(context =>
                {
                    var newState = setToDo ? WorkspaceState.UserToDo : WorkspaceState.UserArchive;
                    if (newState != _workspaceState)
                    {
                        _workspaceState = newState;
                        _syncManager.MarkLocallyModified(context);
                        context.FireEventPostUpdate(IsToDoChanged, this);
                    }
                });
            }
        }

        /// <summary>
        /// Without read permission a form is never to-do. A client-completable form is to-do unless
        /// it is cancelled, or it is completed and received by the records system: completed and
        /// received gives false, while completed with any other sent status gives true. Any other
        /// form asks the workspace state using the creation time, and gives false when no creation
        /// time is known.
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

                    if (FormInfo.IsCompletableOnClient)
                    {
                        return MetaData.FormState is not ClientFormState.Cancelled
                               && (MetaData.FormState != ClientFormState.Completed
                                   || _metaData.SentStatus != CurrentStateV3SentStatus.Received);
                    }
                    else
                    {
                        return MetaData.CreationDateTimeOffset.HasValue
                               && _workspaceState.IsToDo(MetaData.CreationDateTimeOffset.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors the else branch of IsToDo: only forms whose to-do status comes from the
        /// workspace state can be overridden.
        /// </summary>
        public bool IsToDoOverridable => !FormInfo.IsCompletableOnClient;

        /// <summary>
        /// Only a complete workflow whose issue spec is a ticket carrying a print block gets a
        /// print input. Any other spec gives null, which makes HasPrint false.
        /// </summary>
        private FormPrintInput CreatePrintInput(FormSpec formSpec)
        {
            if (formSpec.Workflow is not CompleteWorkflowSpec { Issue: IssueTicketSpec { Print: { } print } })
            {
                return null;
            }

            return new FormPrintInput(this, print.Template, print.Layout.ToLayout());
        }

        /// <summary>
        /// Forwards a permission change directly as IsToDoChanged, outside any update context,
        /// because IsToDo returns false without read permission.
        /// </summary>
        private void MetaDataOnPermissionChanged(object sender, EventArgs e)
        {
            IsToDoChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Equals treats two nulls as equal, so no event fires then. A real change is logged with
        /// the old and new values, stored, and announced through ServerWorkflowStateChanged after
        /// the update.
        /// </summary>
        private void SetServerWorkflowState(WorkflowState response, IFormUpdateContext context)
        {
            if (!Equals(_serverWorkflowState, response))
            {
                _logger.LogInformation(
                    "Updating form {formServerId} server workflow state from {old} to {new}",
                    Id,
                    _serverWorkflowState,
                    response);
                _serverWorkflowState = response;
                context.FireEventPostUpdate(ServerWorkflowStateChanged, this);
            }
        }

        /// <summary>
        /// Tells the sync manager that a download is on its way. Returns Validation while online
        /// validation is active and null otherwise.
        /// </summary>
        public Core.GatewayClients.Generated.Records.Workflow? NotifyUpdatePending()
        {
            return Update<Core.GatewayClients.Generated.Records.Workflow?>(context =>
            {
                _syncManager.NotifyReceivePending(context);
                return OnlineValidationManager.IsOnlineValidationActive
                    ? Core.GatewayClients.Generated.Records.Workflow.Validation
                    : null;
            });
        }

        public void ErrorDownloadingUpdate()
        {
            // Reports the failed download to the sync manager inside an update, so its state
            // change and any events follow the usual post-update order.
            Update(context => { _syncManager.NotifyReceiveError(context); });
        }

        /// <summary>
        /// The Unsafe suffix means the caller must already be inside an update and pass its
        /// context. A changed date, including a change to or from null, marks the form locally
        /// modified; an equal one does nothing.
        /// </summary>
        public void SetFormExpiryDateUnsafe(DateTimeOffset? newExpiryDate, IFormUpdateContext context)
        {
            if (!Equals(_expiryDate, newExpiryDate))
            {
                _logger.LogInformation("Setting expiry date on form {formServerId}", Id);

                _expiryDate = newExpiryDate;
                _syncManager.MarkLocallyModified(context);
            }
        }

        /// <summary>
        /// Marks the form as placed on the server first, then loads the content with no historic
        /// id, then refreshes the server workflow state and validation, all within one update, so
        /// listeners see a single combined change.
        /// </summary>
        public void LoadFromServer(FormResponse dto, bool isFromDistribution = true)
        {
            using var _ = _logger.NewScope(s => s.Form(this));
            _logger.LogInformation("Updating from server");
            Update(context =>
            {
                _syncManager.NotifyPlacedOnServer(isFromDistribution, context);
                LoadFromServerUnsafe(dto.Form, null, dto.AmsPaths, dto.ExpiryDate, context);
                UpdateOnlineValidation(dto.WorkflowState, context);
            });
        }

        /// <summary>
        /// Sets the conflict-resolution flag before loading, then applies the conflict body with
        /// the historic id from the reply. No workflow state or validation is applied on this path.
        /// </summary>
        public void LoadFromConflict(FormSendResponseV3 dto)
        {
            using var _ = _logger.NewScope(s => s.Form(this));
            _logger.LogInformation("Updating from conflict");

            Update(context =>
            {
                _syncManager.MarkConflictResolutionRequired(true, context);
                LoadFromServerUnsafe(dto.Form, dto.HistoricId, dto.AmsPaths, dto.ExpiryDate, context);
            });
        }

        /// <summary>
        /// After the base defaults, fresh meta data yields the id that becomes the client id, and
        /// the workflow and sync manager are reinitialized for the new content. A form that is not
        /// active is activated with reason Inspect and then deactivated straight away.
        /// </summary>
        public override void LoadDefaultValue(IFormUpdateContext context)
        {
            base.LoadDefaultValue(context);

            _metaData.InitMetaData(context);
            _workflow.Initialize(this, context);
            _clientId = _metaData.Id;

            _syncManager.InitializeDefaults(context);

            if (!IsActive)
            {
                base.Activate(Core.DataModel.Services.Form.Node.ActivationReason.Inspect, context);
                base.Deactivate();
            }
        }

        /// <summary>
        /// Has three outcomes, chosen by the sync manager. When server updates are allowed, a body
        /// replaces local content; with no body, only AmsPaths and historic id are applied, and in
        /// both cases the expiry date is overwritten, even with null. When updates are refused, a
        /// body-less reply carrying a historic id still patches those fields and marks the form
        /// modified. Anything else is only logged.
        /// </summary>
        private void LoadFromServerUnsafe(FormV3 dto,
                                          string historicId,
                                          ICollection<string> amsPaths,
                                          DateTimeOffset? expiryDate,
                                          IFormUpdateContext context)
        {
            if (_syncManager.CanUpdateFromServerUnsafe())
            {
                if (dto != null)
                {
                    LoadUnsafe(dto, amsPaths, context);
                }
                else
                {
                    _metaData.UpdateFromSendResult(amsPaths, historicId, context);
                }

                _expiryDate = expiryDate;

                _syncManager.NotifyContentUpdatedFromServer(context);
            }
            else if (dto == null && historicId != null)
            {
                _logger.LogInformation("Updating historic id and amsPaths only");
                _metaData.UpdateFromSendResultIfPresent(amsPaths, historicId, context);
                _syncManager.MarkLocallyModified(context);
            }
            else
            {
                _logger.LogWarning("Could not update from server");
            }

            // Load completion is reported on every path, including the refused one.
            _syncManager.NotifyServerLoadComplete(context);

            // While a revert value is tracked, a server body becomes the new revert point, marked
            // as sent and carrying the current flags and workspace state, so a later revert
            // restores the server copy. A body-less reply only patches AmsPaths and historic id
            // into an existing revert value. Either way the revert value is flagged to be saved
            // again.
            if (_syncManager.IsTrackingRevertValue())
            {
                if (dto != null)
                {
                    _revertValue = new SavedForm(
                        _clientId,
                        dto,
                        SendStatus.Sent,
                        DeleteStatus.Valid,
                        _syncManager.IsManagedByDistribution,
                        _syncManager.IsRequiredForConflictResolution,
                        _syncManager.IsOnServer,
                        _workspaceState,
                        amsPaths,
                        _expiryDate,
                        _syncManager.IsLocallyCreated);
                    _syncManager.MarkRevertValueRequiresSave(context);
                }
                else if (_revertValue != null)
                {
                    _revertValue.AmsPaths = amsPaths;
                    _revertValue.FormDto.Meta.HistoricId = historicId;
                    _syncManager.MarkRevertValueRequiresSave(context);
                }
            }

            // IsToDoChanged fires only when a body was loaded; FormUpdated fires on every path.
            if (dto != null)
            {
                context.FireEventPostUpdate(IsToDoChanged, this);
            }

            context.FireEventPostUpdate(FormUpdated, this);
        }

        public void LoadFromStorage(SavedForm savedForm)
        {
            using var _ = _logger.NewScope(s => s.Form(this));
            // The whole storage load runs as one update, so the client id, flags and content
            // change together.
            Update(context => { LoadFromStorageUnsafe(savedForm, context); });
        }

        /// <summary>
        /// Storage is applied only while SaveStatus is New. In any other save status the
        /// stored copy is ignored with a warning.
        /// </summary>
        private void LoadFromStorageUnsafe(SavedForm savedForm, IFormUpdateContext context)
        {
            if (_syncManager.SaveStatus == SaveStatus.New)
            {
                _clientId = !string.IsNullOrWhiteSpace(savedForm.ClientId)
                    ? savedForm.ClientId
                    : savedForm.FormDto.GetId();
                _expiryDate = savedForm.ExpiryDate;
                _workspaceState = savedForm.WorkspaceState;

                // AmsPaths are taken as a copied list from the stored form.
                LoadUnsafe(savedForm.FormDto, savedForm.AmsPaths?.ToList(), context);
                _formRecentHistory.LoadFromSaved(savedForm.IdWrappedUnsentHistory);

                _syncManager.InitializeFromStorage(savedForm, context);
                SetServerWorkflowState(savedForm.ServerWorkflowState, context);

                // A stored form that still needs sending becomes the pending send snapshot, so a
                // send can start without a fresh save.
                if (_syncManager.RequiresSendUnsafe())
                {
                    _lastSavedPendingSend = savedForm;
                }
            }
            else
            {
                _logger.LogWarning("Could not load from storage");
            }
        }

        /// <summary>
        /// The whole FormV3 is turned into a JToken and handed to the section tree with no binding
        /// type. Meta data and attachments are then loaded separately from dto.Meta, which must not
        /// be null.
        /// </summary>
        private void LoadUnsafe(FormV3 dto, ICollection<string> amsPaths, IFormUpdateContext context)
        {
            JToken jToken = JToken.FromObject(dto);

            LoadValue(jToken, BindingType.Data, context);
            _metaData.LoadFromDto(dto.Meta, amsPaths, context);
            _attachments.LoadFromDtoUnsafe(dto.Meta.Attachments);

            if (string.IsNullOrWhiteSpace(_clientId))
            {
                _clientId = _metaData.Id;
            }
        }

        /// <summary>
        /// Mirror of LoadUnsafe. The sections write into a root object whose data property is a
        /// separate JObject, only that inner object becomes Data, and Meta comes from the meta data
        /// together with the attachments.
        /// </summary>
        private FormV3 ToDto()
        {
            var jToken = new JObject();
            var dataJToken = new JObject();
            jToken["data"] = dataJToken;
            SaveValue(jToken, BindingType.Data);

            return new FormV3
            {
                Meta = InternalFormMetaData.ToDto(_attachments),
                Data = dataJToken
            };
        }

        /// <summary>
        /// The snapshot captures the tree, sync flags, workspace state, a copy of AmsPaths, the expiry
        /// date and unsent history together. The server workflow state is stored only when FormState
        /// is Completed; otherwise null is stored.
        /// </summary>
        private SavedForm ToSavedForm()
        {
            lock (Lock)
            {
                return new SavedForm(_clientId,
                                     ToDto(),
                                     _syncManager.SendStatus,
                                     _syncManager.DeleteStatus,
                                     _syncManager.IsManagedByDistribution,
                                     _syncManager.IsRequiredForConflictResolution,
                                     _syncManager.IsOnServer,
                                     _workspaceState,
                                     _metaData.AmsPaths?.ToList(),
                                     _expiryDate,
                                     _syncManager.IsLocallyCreated)
                {
                    IdWrappedUnsentHistory = _formRecentHistory.ToSaved(),
                    ServerWorkflowState = _metaData.FormState == ClientFormState.Completed
                        ? _serverWorkflowState
                        : null
                };
            }
        }

        /// <summary>
        /// While the form is transient the revert value is written instead of the live tree, so
        /// storage keeps the content from before the transient state began.
        /// </summary>
        private SavedForm GetValueToSave()
        {
            return _syncManager.IsTransient
                ? _revertValue
                : ToSavedForm();
        }

        /// <summary>
        /// Two short updates bracket the awaited write. The first marks the save as begun and takes
        /// the snapshot; the second records it as the pending send snapshot and passes the result
        /// to the sync manager. The storage call runs outside any update, so edits made meanwhile
        /// are not part of this snapshot.
        /// </summary>
        public async Task<SaveResultStatus> SaveAsync()
        {
            using var _ = _logger.NewScope(s => s.Form(this));
            _logger.LogInformation("Starting form save");
            var savedForm = Update(context =>
            {
                _syncManager.BeginSave(context);
                return GetValueToSave();
            });

            var result = await _context.FormSaver.SaveAsync(savedForm);
            _logger.LogInformation("Ending form save {result}", result);

            Update(context =>
            {
                // Set whatever the save result, so the next send uses this snapshot.
                _lastSavedPendingSend = savedForm;
                _syncManager.MarkSaveCompleted(result, context);
            });

            return result;
        }

        /// <summary>
        /// Waiting is delegated entirely to the sync manager, which tracks the save state set by
        /// BeginSave and MarkSaveCompleted.
        /// </summary>
        public Task WaitUntilSavedAsync(CancellationToken cancellationToken)
        {
            return _syncManager.WaitUntilSavedAsync(cancellationToken);
        }

        /// <summary>
        /// Decides inside one update whether to send pending changes, only fetch validation, or do
        /// nothing, and flags the chosen operation as started; the network work then runs outside
        /// the update. With nothing to do it returns Cancelled. For example, with no pending send,
        /// validate-only required and validation active, it calls BeginValidateOnly and the
        /// retrieval-start notification, then runs DoRetrieveValidationAsync.
        /// </summary>
        public async Task<SendResultStatus> SendOrValidateAsync(CancellationToken cancellationToken)
        {
            using var _ = _logger.NewScope(s => s.Form(this));
            SendResultStatus resultStatus = SendResultStatus.Cancelled;
            bool shouldSend = false, shouldValidate = false, shouldRetrieveValidationOnly = false;
            Update(context =>
            {
                shouldSend = _syncManager.RequiresSendUnsafe();
                shouldValidate = _onlineValidation.IsOnlineValidationActive;
                shouldRetrieveValidationOnly = _syncManager.RequiresValidateOnlyUnsafe();
                if (shouldSend)
                {
                    _logger.LogInformation("Starting form send");
                    _syncManager.BeginSend(context);
                    if (shouldValidate)
                    {
                        _onlineValidation.NotifyValidationRetrievalStarting(context);
                    }
                }
                else if (shouldRetrieveValidationOnly)
                {
                    _logger.LogInformation("Starting form retrieve validation");
                    if (shouldValidate)
                    {
                        _syncManager.BeginValidateOnly(context);
                    }
                    _onlineValidation.NotifyValidationRetrievalStarting(context);
                }
                else
                {
                    _logger.LogWarning("Not starting form send or validate");
                }
            });
            if (shouldSend)
            {
                resultStatus = await DoSendAndValidateAsync(shouldValidate, cancellationToken);
            }
            else if (shouldRetrieveValidationOnly)
            {
                resultStatus = await DoRetrieveValidationAsync(cancellationToken);
            }

            return resultStatus;
        }

        /// <summary>
        /// Clears earlier submit and validate error notifications, then sends the pending snapshot
        /// from the last save or storage load rather than the live tree. The reply is applied in
        /// one update keyed by its status.
        /// </summary>
        private async Task<SendResultStatus> DoSendAndValidateAsync(bool shouldValidate,
            CancellationToken cancellationToken)
        {
            var resultStatus = SendResultStatus.Cancelled;
            RaiseSubmissionResolvedNotifications();
            var savedForm = _lastSavedPendingSend;
            var request = CreateSendRequest(savedForm, shouldValidate);
            var result = await _context.FormDataTransferService.SendAsync(request, cancellationToken);
            Update(context =>
            {
                resultStatus = result.Status;
                _logger.LogInformation("Finished form send {resultStatus}", resultStatus);
                switch (resultStatus)
                {
                    // Only a send that is still Sending is treated as completed. If the sync
                    // manager has left Sending while the request was out, only a historic-id-only
                    // reply is applied.
                    case SendResultStatus.Sent:
                        if (_syncManager.SendStatus == SendStatus.Sending)
                        {
                            _lastSavedPendingSend = null;
                            _recallManager.ResetRecallStatus(context);
                            _syncManager.MarkSendSucceeded(context);
                            // A returned body or historic id is loaded through the same path as a
                            // server download, after the send has been marked succeeded and recall
                            // status reset.
                            if (result.HasFormResponse || result.HistoricId != null)
                            {
                                _logger.LogInformation("Received response in form send");
                                LoadFromServerUnsafe(result.ResponseForm,
                                    result.HistoricId,
                                    result.Response.AmsPaths,
                                    result.Response.ExpiryDate,
                                    context);
                            }

                            // A non-null expiry date from the reply is also set here, which covers
                            // replies that brought neither body nor historic id; a null expiry
                            // keeps the current date.
                            if (result.Response?.ExpiryDate != null)
                            {
                                _expiryDate = result.Response.ExpiryDate;
                            }

                            // A tracked revert value now counts as sent and must be stored again.
                            if (_revertValue != null)
                            {
                                _revertValue.SendStatus = SendStatus.Sent;
                                _syncManager.MarkRevertValueRequiresSave(context);
                            }

                            UpdateOnlineValidation(result.Response?.WorkflowState, context);
                            RaiseSubmissionStateNotifications(result, context);
                        }
                        else if (result.IsHistoricIdOnlyResponse)
                        {
                            _logger.LogInformation("Received updated historic id {newHistoricId} without updated form",
                                result.HistoricId);
                            LoadFromServerUnsafe(null, result.HistoricId, result.Response.AmsPaths, result.Response.ExpiryDate, context);
                        }

                        // Runs for any Sent reply, even when the sync manager had left Sending.
                        // History carried in the sent snapshot is recorded as sent, the pending
                        // snapshot is dropped, and the form is marked modified so the updated
                        // history gets saved.
                        if (savedForm.HasAnyUnsentHistory)
                        {
                            _lastSavedPendingSend = null;
                            _formRecentHistory.RecordSent(savedForm.IdWrappedUnsentHistory);
                            _syncManager.MarkLocallyModified(context);
                        }

                        // Every Sent outcome also marks the form as placed on the server with the
                        // distribution flag set.
                        _syncManager.NotifyPlacedOnServer(true, context);

                        return;
                    // A failed send changes sync state only if it was still Sending, and an active
                    // validation request is reported as failed too.
                    case SendResultStatus.Failed:
                        if (_syncManager.SendStatus == SendStatus.Sending)
                        {
                            _syncManager.MarkSendFailed(context);
                        }

                        if (shouldValidate)
                        {
                            _onlineValidation.NotifyValidationRetrievalError(context);
                        }

                        break;
                    // Cancellation is always recorded, and a pending validation retrieval is
                    // reported as cancelled.
                    case SendResultStatus.Cancelled:
                        _syncManager.MarkSendCancelled(context);
                        if (shouldValidate)
                        {
                            _onlineValidation.NotifyValidationRetrievalCancelled(context);
                        }

                        break;
                    // A conflict marks the sync state. When the reply carries a form and a send
                    // response, ConflictResponseReceived hands that response to listeners after
                    // the update.
                    case SendResultStatus.Conflicted:
                        _syncManager.MarkConflicted(context);
                        if (result.HasFormResponse && result.SendResponse != null)
                        {
                            _logger.LogInformation("Received conflict response in form send");
                            FireConflictResponseReceived(result.SendResponse, context);
                        }

                        break;
                    // Any other status, such as Deleted or TooLarge, throws inside the update.
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            });

            return resultStatus;
        }

        /// <summary>
        /// Fetches the current server copy and workflow state without sending. On Sent it loads the
        /// body and validation like a download; Cancelled reports a cancelled retrieval; every
        /// error-like status reports a retrieval error; and unknown values throw with the status
        /// name.
        /// </summary>
        public async Task<SendResultStatus> DoRetrieveValidationAsync(CancellationToken cancellationToken)
        {
            using var _ = _logger.NewScope(s => s.Form(this));
            var resultStatus = SendResultStatus.Cancelled;
            _logger.LogInformation("Starting retrieve form validation");
            var result = await _context.FormDataTransferService.RetrieveAsync(this, cancellationToken);
            Update(context =>
            {
                resultStatus = result.Status;
                switch (result.Status)
                {
                    case SendResultStatus.Sent:
                        LoadFromServerUnsafe(result.Response.Form, null, result.Response.AmsPaths, result.Response.ExpiryDate, context);
                        UpdateOnlineValidation(result.Response.WorkflowState, context);
                        break;
                    case SendResultStatus.Cancelled:
                        _onlineValidation.NotifyValidationRetrievalCancelled(context);
                        break;
                    case SendResultStatus.Deleted:
                    case SendResultStatus.Conflicted:
                    case SendResultStatus.Missing:
                    case SendResultStatus.TooLarge:
                    case SendResultStatus.Failed:
                        _onlineValidation.NotifyValidationRetrievalError(context);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException(resultStatus.ToString());
                }

                _logger.LogInformation("Ending form get {result}", resultStatus);
            });

            return resultStatus;
        }

        /// <summary>
        /// Chooses one notification to raise after the update: a submit failure wins over a
        /// validation failure, and when neither occurred both earlier errors are cleared.
        /// </summary>
        private void RaiseSubmissionStateNotifications(SendResult result, IFormUpdateContext context)
        {
            if (result.FailedToSubmit)
            {
                context.RunActionPostUpdate(
                    () => _context.FormNotificationService.NotifyError(Id, FormTransactionType.FailedToSubmit));
            }
            else if (result.FailedToSubmitDueToValidationErrors)
            {
                context.RunActionPostUpdate(() =>
                    _context.FormNotificationService.NotifyError(Id, FormTransactionType.FailedToSubmitDueToValidationErrors));
            }
            else
            {
                context.RunActionPostUpdate(RaiseSubmissionResolvedNotifications);
            }
        }

        /// <summary>
        /// Clears both submit and validate error notifications for this id. It is called before
        /// each send, after a clean submission, and on dispose.
        /// </summary>
        private void RaiseSubmissionResolvedNotifications()
        {
            _context.FormNotificationService.NotifyErrorResolved(Id, FormTransactionType.FailedToSubmit);
            _context.FormNotificationService.NotifyErrorResolved(Id, FormTransactionType.FailedToSubmitDueToValidationErrors);
        }

        /// <summary>
        /// Ignored while the sync manager forbids server updates. A null workflow state still
        /// replaces the stored server state with null but leaves online validation untouched.
        /// </summary>
        private void UpdateOnlineValidation(WorkflowState response, IFormUpdateContext context)
        {
            if (_syncManager.CanUpdateFromServerUnsafe())
            {
                SetServerWorkflowState(response, context);

                if (response == null)
                {
                    return;
                }

                _onlineValidation.UpdateFromServer(response.Validation, context);
            }
            else
            {
                _logger.LogInformation("Not updating online validation - not in updateable state");
            }
        }

        /// <summary>
        /// Everything except the sender meta data comes from the saved snapshot, so the request
        /// matches what was stored; the sender meta data is taken fresh.
        /// </summary>
        private FormSendRequestV3 CreateSendRequest(SavedForm savedForm, bool shouldValidate)
        {
            var senderMeta = _metaData.ToSenderDto();
            return new FormSendRequestV3
            {
                Form = savedForm.FormDto,
                SenderMetaData = senderMeta,
                RecentHistory = savedForm.UnsentStateChangeHistory,
                CopiedFrom = savedForm.UnsentCopyFromHistory,
                IssuedVictimReceipts = savedForm.UnsentIssuedVictimReceipts,
                WorkflowRequest = CreateWorkflowRequest(savedForm, shouldValidate)
            };
        }

        /// <summary>
        /// A workflow request stored with the snapshot wins. Otherwise an active validation asks
        /// for Validate, and in all other cases no workflow request is sent.
        /// </summary>
        private WorkflowRequest CreateWorkflowRequest(SavedForm savedForm, bool shouldValidate)
        {
            if (savedForm.UnsentWorkflowRequest != null)
            {
                return savedForm.UnsentWorkflowRequest;
            }
            else if (shouldValidate)
            {
                return new WorkflowRequest
                {
                    Action = WorkflowRequestAction.Validate
                };
            }
            else
            {
                return null;
            }
        }

        private void FireConflictResponseReceived(FormSendResponseV3 sendResponse, IFormUpdateContext context)
        {
            context.FireEventPostUpdate(ConflictResponseReceived, this, sendResponse);
        }

        /// <summary>
        /// Acts only while server updates are allowed. The sync manager is told of the removal
        /// first, so the local copy is then deleted unless conflict resolution or distribution
        /// still needs it.
        /// </summary>
        public void DeletedFromServer()
        {
            using var _ = _logger.NewScope(s => s.Form(this));
            _logger.LogInformation("Deleting form from server");
            Update(context =>
            {
                if (_syncManager.CanUpdateFromServerUnsafe())
                {
                    _syncManager.NotifyRemovedFromServer(context);
                    TryDeleteLocalCopy(context);
                }
            });
        }

        public void Discard()
        {
            Update(context => _syncManager.MarkDiscarded(context));
        }

        /// <summary>
        /// Clears the conflict flag before TryDeleteLocalCopy, because that method checks it.
        /// </summary>
        public void ConflictResolved()
        {
            using var _ = _logger.NewScope(s => s.Form(this));
            _logger.LogInformation("Conflict resolved on form");

            Update(context =>
            {
                _syncManager.MarkConflictResolutionRequired(false, context);
                TryDeleteLocalCopy(context);
            });
        }

        /// <summary>
        /// The local copy is deleted only when neither conflict resolution nor distribution still
        /// needs it. The form is marked modified in both cases, so the changed flags are saved.
        /// </summary>
        private void TryDeleteLocalCopy(IFormUpdateContext context)
        {
            if (!_syncManager.IsRequiredForConflictResolution && !_syncManager.IsManagedByDistribution)
            {
                _logger.LogInformation("Deleting local copy of form");
                _syncManager.MarkLocalCopyDeleted(context);
            }

            _syncManager.MarkLocallyModified(context);
        }


        /// <summary>
        /// Sets the conflict flag and marks the form modified, so that TryDeleteLocalCopy keeps it
        /// and the flag is stored.
        /// </summary>
        public void RequiredForConflictResolution()
        {
            using var _ = _logger.NewScope(s => s.Form(this));
            _logger.LogInformation("Required for conflict resolution");

            Update(context =>
            {
                _syncManager.MarkConflictResolutionRequired(true, context);
                _syncManager.MarkLocallyModified(context);
            });
        }

        /// <summary>
        /// Runs for each edit reported by the base class: internal listeners are told first, then
        /// the modified time is updated, the sync state records the edit together with the
        /// UploadToCcRms setting, online validation is told of the edit, and FormUpdated fires
        /// after the update.
        /// </summary>
        protected override void OnEditChanged(IFormUpdateContext context)
        {
            context.FireEvent(InternalFormEdited);
            InternalFormMetaData.UpdateModified(context);
            _syncManager.MarkEdited(FormInfo.UploadToCcRms, context);
            _onlineValidation.NotifyFormEdited(context);
            context.FireEventPostUpdate(FormUpdated, this);
        }

        /// <summary>
        /// Effective mode is computed before base activation. Afterwards every form state change
        /// recomputes it, because read-only status depends on the workflow state; meta data and
        /// workflow are activated last.
        /// </summary>
        public override void Activate(IFormUpdateContext context)
        {
            using var _ = _logger.NewScope(s => s.Form(this));
            RecalculateEffectiveMode(context);
            base.Activate(context);
            _metaData.FormStateValueSource.InternalValueChanged += RecalculateEffectiveMode;
            _metaData.Activate(context);
            _workflow.Activate(context);
        }

        /// <summary>
        /// Captures the activation reason before anything is torn down, then undoes Activate in
        /// roughly reverse order, stops forced revert tracking and drops the revert value.
        /// EditingComplete fires only for sessions that were started by a user request.
        /// </summary>
        public override void Deactivate(IFormUpdateContext context)
        {
            using var _ = _logger.NewScope(s => s.Form(this));
            var activationReason = ActivationReason;
            _workflow.Deactivate(context);
            InternalFormMetaData.Deactivate();
            InternalFormMetaData.FormStateValueSource.InternalValueChanged -= RecalculateEffectiveMode;
            _syncManager.StopForceTrackingRevertValueUnsafe();
            _revertValue = null;
            base.Deactivate(context);

            if (activationReason == Core.DataModel.Services.Form.Node.ActivationReason.Edit)
            {
                context.FireEventPostUpdate(EditingComplete, this);
            }
        }

        /// <summary>
        /// Readonly when the form spec or the current workflow state says so, and Required otherwise,
        /// so that each field's own mode decides what it requires. Children then recompute their own modes, and completeness is refreshed
        /// afterwards.
        /// </summary>
        private void RecalculateEffectiveMode(IFormUpdateContext context)
        {
            if (IsReadOnly())
            {
                EffectiveMode = new FieldMode(FormMode.ReadOnly, null);
            }
            else
            {
                EffectiveMode = new FieldMode(FormMode.Required, null);
            }

            ChildrenInternal.ForEach(x => x.RecalculateEffectiveMode(context));
            RecalculateCompleteness(context);
        }

        /// <summary>
        /// A null workflow state counts as not read-only.
        /// </summary>
        public bool IsReadOnly()
        {
            return FormInfo.IsReadOnly || Workflow.WorkflowState?.IsReadOnly == true;
        }

        /// <summary>
        /// Uses the base inspection activation so editability is evaluated while active even if the
        /// form currently is not. Gives true when any sink matching the given paths is editable.
        /// </summary>
        public bool IsAnyPathEditable(params string[] paths)
        {
            return base.InspectWhileActivate(_ => FindMatchingSinks(paths)
                                                  .Any(x => x.IsEditable));
        }

        /// <summary>
        /// Runs the caller's function against this form under the same inspection activation as
        /// IsAnyPathEditable.
        /// </summary>
        public T InspectWhileActivate<T>(Func<IForm, T> action)
        {
            return base.InspectWhileActivate(_ => action(this));
        }

        /// <summary>
        /// Only the first call captures a revert snapshot of the current tree and starts tracking
        /// sent history from it. Later calls made while forced tracking is on keep that original
        /// snapshot.
        /// </summary>
        public void ForceTrackingRevertValue()
        {
            _logger.LogInformation("Start tracking revert value on form {formServerId}", Id);
            lock (Lock)
            {
                if (!_syncManager.IsForceTrackRevertValue)
                {
                    _syncManager.BeginForceTrackingRevertValueUnsafe();
                    _revertValue = ToSavedForm();
                    _formRecentHistory.TrackSentHistoryFromRevertValue();
                }
            }
        }

        /// <summary>
        /// Looks up the entity descriptions configured for this form's name and returns them as an
        /// immutable list.
        /// </summary>
        public IReadOnlyList<EntityInfo> GetEntityInfo()
        {
            _context.EntitiesProvider.FormNameToEntityMap.TryGetValue(Name, out var entities);
            return entities
                .ToNonNullList()
                .ToImmutableList();
        }

        /// <summary>
        /// A null restriction set keeps every entity, while an empty set keeps none. The lazy
        /// search below is materialized inside Lock, so the node lookups run while it is held.
        /// </summary>
        public IReadOnlyList<ICompositeField>
            FindAllEntitySourceNodes(ISet<MasterEntity> entityRestrictions = null)
        {
            var entities = entityRestrictions == null
                ? GetEntityInfo()
                : GetEntityInfo()
                    .Where(x => entityRestrictions.Contains(x.MasterEntity))
                    .ToImmutableList();

            lock (Lock)
            {
                return FindAllEntitySourceNodesUnsafe(entities).ToImmutableList();
            }
        }

        /// <summary>
        /// A path may resolve to a collection, which yields each of its composite sources, or to a
        /// single source that is also a composite field. Any other node type contributes nothing.
        /// </summary>
        private IEnumerable<ICompositeField> FindAllEntitySourceNodesUnsafe(IReadOnlyList<EntityInfo> entities)
        {
            foreach (EntityInfo entity in entities)
            {
                if (FindNode(entity.Path) is IEntitySourceCollection entitySourceCollection)
                {
                    foreach (ICompositeField entitySource in entitySourceCollection.GetEntitySources()
                                 .OfType<ICompositeField>())
                    {
                        yield return entitySource;
                    }
                }
                else if (FindNode(entity.Path) is IEntitySource entitySource
                         && entitySource as ICompositeField is { } field)
                {
                    yield return field;
                }
            }
        }

        /// <summary>
        /// Gives false when no entities are configured for this form's name.
        /// </summary>
        public bool DoesFormContainEntity(MasterEntity masterEntity)
        {
            return _context.EntitiesProvider.FormNameToEntityMap.TryGetValue(Name, out var info)
                   && info.Any(i => i.MasterEntity == masterEntity);
        }

        /// <summary>
        /// Only clears the forced flag; the current revert value stays until deactivation or the
        /// end of a transient state.
        /// </summary>
        public void StopForceTrackingRevertValue()
        {
            _logger.LogInformation("Stop force tracking revert value on form {formServerId}", Id);
            lock (Lock)
            {
                _syncManager.StopForceTrackingRevertValueUnsafe();
            }
        }

        /// <summary>
        /// Saving stays allowed in the transient state only when the caller asks for it and the
        /// form currently needs a save.
        /// </summary>
        public void StartTransientState(bool allowSave = true)
        {
            _logger.LogInformation("Starting transient state on form {formServerId}", Id);
            lock (Lock)
            {
                _syncManager.BeginTransientStateUnsafe(allowSave && this._syncManager.RequiresSave());
            }
        }

        /// <summary>
        /// With revert, the revert snapshot's tree, AmsPaths and unsent history are reloaded before
        /// the sync manager hears the outcome. The snapshot is kept only while the sync manager
        /// still tracks a revert value.
        /// </summary>
        public void EndTransientState(bool revert)
        {
            _logger.LogInformation("Ending transient state on form {formServerId}", Id);
            Update(context =>
            {
                if (revert)
                {
                    LoadUnsafe(_revertValue.FormDto, _revertValue.AmsPaths, context);
                    _formRecentHistory.Revert(_revertValue.IdWrappedUnsentHistory);
                }

                _syncManager.MarkTransientStateEnded(revert, _revertValue, context);
                if (!_syncManager.IsTrackingRevertValue())
                {
                    _revertValue = null;
                    _formRecentHistory.StopTrackingSentHistoryFromRevertValue();
                }
            });
        }

        /// <summary>
        /// Invoked directly on the calling thread, outside any update context.
        /// </summary>
        public void FireIdUpdate(IdEventArgs args)
        {
            IdUpdated?.Invoke(this, args);
        }

        /// <summary>
        /// Printing runs detached through the context's fire-and-forget helper, so the caller does
        /// not wait for the print service.
        /// </summary>
        public void FireAndForgetPrint()
        {
            _context.FireAndForget(PrintAsync);
        }

        private Task PrintAsync()
        {
            return _context.FormPrintService.PrintFormAsync(_printInput);
        }

        public Task<IWebContent> GeneratePrintPreviewAsync()
        {
            return _context.FormPrintService.GeneratePrintPreviewAsync(_printInput);
        }

        public bool HasAttachmentSpec() => _attachments.HasAttachmentSpec;

        /// <summary>
        /// Generation starts only when an attachment spec exists, and runs detached.
        /// </summary>
        public void FireAndForgetGenerateAttachments()
        {
            if (_attachments.HasAttachmentSpec)
            {
                _context.FireAndForget(() => _attachments.GenerateAttachmentsAsync());
            }
        }

        /// <summary>
        /// The recall request runs detached through the recall manager.
        /// </summary>
        public void FireAndForgetRecallRequest(WorkflowUpdateRequest recallRequest)
        {
            _context.FireAndForget(() => _recallManager.RequestRecallAsync(recallRequest));
        }

        public bool AreAllAttachmentsUploaded()
        {
            return _attachments.AreAllAttachmentsUploadedUnsafe();
        }

        public IEnumerable<string> AttachmentEvidenceIds => _attachments.AttachmentEvidenceIds;

        /// <summary>
        /// Fills the first ticket-bound field with the next number allocated for the current serial
        /// number source prefix, which may be null, and returns the prefix with the number. A
        /// missing binding or a field that is not a string field is logged and gives null, and in
        /// that case no number is allocated.
        /// </summary>
        public IssuedSerialNumber SetSerialNumberUnsafe(IFormUpdateContext updateContext)
        {
            using var _ = _logger.NewScope(s => s.Form(this));
            if (WorkflowFields.TryGetValue(WorkflowBindingItem.TicketNumber, out var fields))
            {
                if (fields.Count > 1)
                {
                    _logger.LogWarning("Found multiple ticket number fields, populating first field only");
                }

                if (fields.FirstOrDefault() is IInternalPrimitiveField<string> ticketNumberField)
                {
                    string prefix = SerialNumberSource?.Value;
                    var serialNumber = _context.SerialNumbersService.AllocateNextSerialNumber(prefix);
                    ticketNumberField.SetValueFromCalculation(serialNumber, updateContext);
                    _logger.LogInformation("Successfully set serial number {serialNumber}", serialNumber);
                    return new IssuedSerialNumber(prefix, serialNumber);
                }
                else
                {
                    _logger.LogError("Unexpected type for serial number field");
                }
            }
            else
            {
                _logger.LogError("Could not find field for serial number");
            }

            return null;
        }

        /// <summary>
        /// Section names that do not match any section are ignored. The matching sections are
        /// captured under Lock.
        /// </summary>
        public IReadOnlyList<DuplicateSectionInfo> GenerateDuplicationInfo(IReadOnlySet<string> sectionNames)
        {
            lock (Lock)
            {
                return Sections.OfType<IInternalSection>()
                    .Where(x => sectionNames.Contains(x.Name))
                    .Select(x => new DuplicateSectionInfo(x))
                    .ToList();
            }
        }

        /// <summary>
        /// Runs as an edit, so it counts as a user change. Each named section loads its JSON with
        /// the FormDuplicate option and then has its entity metadata reapplied; names with no
        /// matching section are skipped.
        /// </summary>
        public void SetDuplicationInfo(IReadOnlyList<DuplicateSectionInfo> duplicateSectionInfo)
        {
            Edit(c =>
            {
                var entityMetadataCollection = this.GetEntityMetadataCollection();
                foreach (DuplicateSectionInfo sectionInfo in duplicateSectionInfo)
                {
                    var section = Sections.OfType<IInternalSection>()
                        .FirstOrDefault(x => x.Name == sectionInfo.Name);
                    if (section != null)
                    {
                        section.LoadValue(sectionInfo.Json, BindingType.Data, NodeLoadOptions.FormDuplicate, c);
                        sectionInfo.EntityMetadata.ForEach(
                            x => entityMetadataCollection.SetEntityMetadata(x.Id, x.Entity, x.LinkedState, c));
                    }
                }
            });
        }

        public IPrimitiveField GetWorkflowField(WorkflowBindingItem bindingItem)
        {
            return GetWorkflowFieldInternal(bindingItem);
        }

        /// <summary>
        /// Returns the first field bound to the item. A missing binding, or an empty field list, is
        /// logged and returns null.
        /// </summary>
        internal IInternalPrimitiveField GetWorkflowFieldInternal(WorkflowBindingItem bindingItem)
        {
            lock (Lock)
            {
                if (WorkflowFields.TryGetValue(bindingItem, out var fields) &&
                    fields.FirstOrDefault() is { } field)
                {
                    return field;
                }

                _logger.LogInformation("Could not find field for {BindingItem}", bindingItem);

                return null;
            }
        }

        /// <summary>
        /// Returns null when no field is bound to the item.
        /// </summary>
        public IReadOnlyList<IPrimitiveField> GetWorkflowFields(WorkflowBindingItem bindingItem)
        {
            lock (Lock)
            {
                WorkflowFields.TryGetValue(bindingItem, out var fields);
                return fields;
            }
        }

        /// <summary>
        /// Copies the keys, so the returned set is not affected by later changes to the bindings.
        /// </summary>
        public IReadOnlySet<WorkflowBindingItem> GetWorkflowBindings()
        {
            lock (Lock)
            {
                return WorkflowFields.Keys.ToHashSet();
            }
        }

        /// <summary>
        /// The review workflow is separate from the form's own workflow, but it is initialized
        /// against this form inside an update.
        /// </summary>
        public IWorkflow GenerateReviewWorkflow()
        {
            var workflow = _context.WorkflowFactory.GenerateReviewWorkflow(FormInfo);
            Update(c => workflow.Initialize(this, c));
            return workflow;
        }

        /// <summary>
        /// Case-insensitive match on timeline title, then label, then each child in turn.
        /// </summary>
        public bool ContainsText(string textFilter)
        {
            return TimelineTitle?.Contains(textFilter, StringComparison.InvariantCultureIgnoreCase) == true
                   || Label?.Contains(textFilter, StringComparison.InvariantCultureIgnoreCase) == true
                   || ChildrenInternal.Any(child => child.ContainsText(textFilter));
        }

        /// <summary>
        /// Runs as an edit. Imported values are set as calculated values on the matching workflow
        /// fields, bindings without a field are skipped, RecordChange runs once after all fields,
        /// and a supplied source is recorded in the copy history.
        /// </summary>
        public void ImportData(IWorkflowDataCollection workflowData, IFormSourceData formSourceData = null)
        {
            Edit(c => ImportData(c, workflowData, formSourceData));
        }

        private void ImportData(IFormUpdateContext context,
                                IWorkflowDataCollection workflowData,
                                IFormSourceData formSourceData = null)
        {
            workflowData.WorkflowData.ForEach(x => UpdateWorkflowField(x, context));
            context.RecordChange();

            if (formSourceData != null)
            {
                _formRecentHistory.RecordFormCopy(formSourceData);
            }
        }

        private void UpdateWorkflowField(IWorkflowData workflowData, IFormUpdateContext context)
        {
            if (GetWorkflowField(workflowData.WorkflowBindingItem) is IInternalPrimitiveField field)
            {
                field.SetValueFromCalculation(workflowData.Data, context);
            }
        }

        public override IFormInfo FormInfo => _formSpec.FormInfo;

        /// <summary>
        /// Records the change and keeps the copied entity in recent history so it can be sent with
        /// the next request.
        /// </summary>
        public override void OnEntityCopied(IEntityData entity, IFormUpdateContext context)
        {
            context.RecordChange();
            _formRecentHistory.RecordEntityCopy(entity);
        }

        /// <summary>
        /// Records the receipt in history with a fresh id, the local timestamp and a DTO of the
        /// current tree. The same id and time go into the victim's entity metadata, and then an
        /// immediate send or validation is requested.
        /// </summary>
        public override void OnVictimReceiptIssued(IEntityData entity,
                                                   IVictimReceiptData victimReceiptData,
                                                   IFormUpdateContext context)
        {
            context.RecordChange();

            var victimReceiptId = Guid.NewGuid().ToString();
            var issueTimestamp = DateTimeOffset.Now;
            _formRecentHistory.RecordVictimReceiptIssued(ToDto(),
                entity,
                victimReceiptId,
                issueTimestamp,
                victimReceiptData);

            _metaData.FormEntityMetadataCollection.VictimReceiptIssued(victimReceiptData.Victim.ID,
                victimReceiptId,
                issueTimestamp,
                victimReceiptData,
                context);
            _syncManager.RequestImmediateSendOrValidate(context);
        }

        private void FormStateValueSourceOnInternalValueChanged(IFormUpdateContext context)
        {
            context.FireEventPostUpdate(FormStateChanged, this);
            context.FireEventPostUpdate(IsToDoChanged, this);
        }

        internal void RaiseIncidentAssociationChange()
        {
            IncidentAssociationChanged?.Invoke(this, EventArgs.Empty);
        }

        IValidationAttachable IFormInternal.ValidationAttachable => ValidationAttachable;

        /// <summary>
        /// Exposes the base Update to the managers that hold this form as IFormInternal.
        /// </summary>
        void IFormInternal.Update(Action<IFormUpdateContext> update) => Update(update);

        /// <summary>
        /// Clears notifications first, then under Lock deactivates if still active and disposes the
        /// workflow, the children and the meta data after detaching the constructor's handlers. The
        /// recall manager is disposed outside the lock, and the base class last.
        /// </summary>
        public override void Dispose()
        {
            RaiseSubmissionResolvedNotifications();
            lock (Lock)
            {
                if (IsActive)
                {
                    Deactivate();
                }

                _workflow?.Dispose();
                ChildrenInternal.ForEach(x => x.Dispose());
                if (_metaData != null)
                {
                    _metaData.FormStateValueSource.InternalValueChanged -= FormStateValueSourceOnInternalValueChanged;
                    _metaData.PermissionsChanged -= MetaDataOnPermissionChanged;
                    _metaData.Dispose();
                }

                _formIncidentAssociation.Dispose();
            }

            _recallManager.Dispose();

            base.Dispose();
        }
    }
}
