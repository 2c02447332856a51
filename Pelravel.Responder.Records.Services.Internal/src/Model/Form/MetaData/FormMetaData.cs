/*
 * Holds a form's metadata: ids, version, tenant, spec name and category, workflow state, sent
 * status, access paths and the created, issued, completed and last-modified transitions. A new
 * form goes through InitMetaData, which assigns fresh ids and records creation; a stored form goes
 * through LoadFromDto, which accepts V2 metadata only and sets values through the update context.
 * State changes stamp last-modified first, so issued and completed reuse that time. ToDto adds
 * issued and completed only once recorded. The permissions subscription made at construction is
 * removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Records.Services.Events;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Attachments;
using Pelravel.Responder.Records.Services.Internal.Model.Form.History;
using Pelravel.Responder.Records.Services.Internal.Model.Form.ValueSource;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.Workflow;


namespace Pelravel.Responder.Records.Services.Internal.Model.Form.MetaData;

public class FormMetaData : IInternalFormMetaData, IDisposable
{
    /// <summary>
    /// Backing field for <see cref="FormState"/>.
    /// </summary>
    private readonly FormVariableValueSource<string> _formState = new(
        DataType.String,
        LiteralFormatter.PrintString
    );

    private readonly IFormContext _formContext;

    private readonly FormSpec _formSpec;

    private readonly IFormRecentHistory _recentHistory;
    
    private readonly ITimeProvider _timeProvider;

    private readonly FormEntityMetadataCollection _formEntityMetadataCollection;

    private readonly IUser _user;
    
    private readonly CreatedTransition _created;

    private readonly IssuedTransition _issued;

    private readonly CompletedTransition _completed;
    
    private readonly LastModifiedTransition _lastModified;

    /// <summary>
    /// Access paths from the loaded DTO; null for a newly created form, and passed as is to the
    /// read-permission check.
    /// </summary>
    private IReadOnlyList<string> _amsPaths;

    /// <summary>
    /// Set true on creation, otherwise recomputed from _amsPaths when metadata loads or permissions
    /// change; the public getter reads it under Form.Lock.
    /// </summary>
    private bool _hasReadPermissions;
    
    public event EventHandler? PermissionsChanged;

    public event EventHandler? LastModifiedTimestampChanged;

    public event InternalUpdateEvent<IFormUpdateContext> SentStatusChanged;

    /// <summary>
    /// Create a new <see cref="FormMetaData"/> instance without loading any data.
    /// </summary>
    public FormMetaData
    (
        IFormContext formContext,
        FormSpec formSpec,
        IFormInternal form,
        IFormRecentHistory recentHistory,
        bool usesLookupBoundaries,
        ITimeProvider timeProvider
    )
    {
        _formContext = formContext;
        _formSpec = formSpec;
        Form = form;
        _recentHistory = recentHistory;
        _timeProvider = timeProvider;

        _formEntityMetadataCollection = new FormEntityMetadataCollection(form);
        
        _user = formContext.GetUser();
        _created = new CreatedTransition(_user, form, formContext, usesLookupBoundaries, _timeProvider);
        _issued = new IssuedTransition(_user, _timeProvider);
        _completed = new CompletedTransition(_user, _timeProvider);
        _lastModified = new LastModifiedTransition(_user, formContext, _timeProvider);
        
        FormName = _formSpec.Name;
        FormCategoryString = _formSpec.CategoryString;
        FormCategory = _formSpec.Category;

        // The permissions object holds a reference to this instance through the handler until
        // Dispose removes it.
        _formContext.Permissions.PermissionsUpdated += PermissionsOnPermissionsUpdated;
    }

    /// <summary>
    /// Reference to the owning Form.
    /// </summary>
    public IFormInternal Form { get; }

    public string Tenant { get; private set; }
    
    public string FormName { get; private set; }

    public string FormCategoryString { get; private set; }

    public FormCategory FormCategory { get; private set; }
    
    /// <summary>
    /// "versionID": The forms current version id.
    /// </summary>
    public string VersionId { get; private set; }

    /// <summary>
    /// "docID": The forms unique identifier.
    /// </summary>
    public string Id { get; private set; }

    /// <summary>
    /// Reflects the current status of the form as it relates to the sync engine and server.
    /// </summary>
    public CurrentStateSentStatus? SentStatus { get; private set; }

    public DateTimeOffset? CreationDateTimeOffset => CreationDateTimeOffsetValueSource.Value;
    
    public DateTimeOffset? CompletedDateTimeOffset => CompleteDateTimeOffsetValueSource.Value;
    
    public DateTimeOffset? IssuedDateTimeOffset => IssueDateTimeOffsetValueSource.Value;

    /// <summary>
    /// The state source stores the enum-member string, so reading the state converts it back to the
    /// enum.
    /// </summary>
    public ClientFormState? FormState => _formState.Value.GetOptionalEnumMemberFromValue<ClientFormState>();

    public IValueSource<string> FormStateValueSource => _formState;

    public IValueSource<DateTimeOffset?> CreationDateTimeOffsetValueSource => _created.Timestamp;
    
    public IValueSource<GeoCoordinate?> CreationLocationValueSource => _created.CreationLocationValueSource;
    
    public IValueSource<DateTimeOffset?> IssueDateTimeOffsetValueSource => _issued.Timestamp;

    public IValueSource<DateTimeOffset?> CompleteDateTimeOffsetValueSource => _completed.Timestamp;
    
    public IValueSource<AddressValue?> CreationAddressValueSource => _created.CreationAddressValueSource;

    public IFormRecentHistory RecentHistory => _recentHistory;

    public FormEntityMetadataCollection FormEntityMetadataCollection => _formEntityMetadataCollection;

    public DateTimeOffset? LastModifiedTimestamp => _lastModified.Timestamp.Value;

    public DateTimeOffset? SentToCCRecordsTimestamp => _completed.SentToCcRecordsTimestamp;

    public DateTimeOffset? AcknowledgedTimestamp => _completed.AcknowledgedTimestamp;

    public SystemName? LastModifiedSystem => _lastModified.SystemName;

    public string? OnPremWorkflowStatus => _completed.OnPremWorkflow?.Status;

    /// <summary>
    /// Answers from the last-modified transition, i.e. whether the current version was received by
    /// the server.
    /// </summary>
    public bool IsThisVersionOnServer() => _lastModified.IsReceivedByServer;

    /// <inheritdoc/>
    public void Activate(IFormUpdateContext context)
    {
        _created.Activate(context);
    }

    /// <inheritdoc/>
    public void Deactivate()
    {
        _created.Deactivate();
    }

    /// <summary>
    /// For a new form: gives it a fresh document id, then records creation, version id, tenant and
    /// last-modified.
    /// </summary>
    public void InitMetaData(IFormUpdateContext context)
    {
        InitFormMetaData(context);
        PopulateCreationMetaData(context);
    }

    public bool HasReadPermissions
    {
        get
        {
            lock (Form.Lock)
            {
                return _hasReadPermissions;
            }
        }
    }
    
    /// <summary>
    /// Initializes data that is generated during form creation.
    /// </summary>
    private void InitFormMetaData(IFormUpdateContext formUpdateContext)
    {
        Id = Guid.NewGuid().ToString();
    }

    private void PopulateCreationMetaData(IFormUpdateContext formUpdateContext)
    {
        // Creation is recorded with the provider's local time, and that same timestamp is then
        // passed to last-modified, so a new form's created and last-modified times match.
        _created.Record(formUpdateContext, _timeProvider.GetLocalNow());

        VersionId = Guid.NewGuid().ToString();

        Tenant = _user.Agency;

        UpdateLastModified(formUpdateContext, _created.Timestamp.Value);
        
        // A new form skips the access-path check and counts as readable until permissions are next
        // recomputed.
        _hasReadPermissions = true;
    }

    /// <summary>
    /// Loads the state from a DTO. The form and all listeners are notified of changes
    /// via <paramref name="context"/>.
    /// </summary>
    public void LoadFromDto(Meta metaDto, IFormUpdateContext context)
    {
        if (metaDto is MetaV2 metaV2)
        {
            LoadFromDto(metaV2, context);
        }
        else
        {
            // Any Meta that is not MetaV2 is rejected with NotSupportedException.
            throw new NotSupportedException("Cannot load from V1 metadata");
        }
    }

    private void LoadFromDto(MetaV2 metaDto, IFormUpdateContext context)
    {
        // UpdateId notifies only when the document id differs, and defers that notification until
        // the update completes.
        UpdateId(metaDto, context);
        Tenant = metaDto.Tenant;
        FormName = metaDto.FormName;
        FormCategoryString = metaDto.FormCategory;
        FormCategory = metaDto.FormCategory.ToUnderstoodCategory();
        VersionId = metaDto.VersionId;
        _amsPaths = metaDto.AmsPaths?.ToList();
        // Recomputed right after _amsPaths is replaced, so HasReadPermissions matches the loaded
        // paths; PermissionsChanged fires post-update only if the result flips.
        UpdatePermissions(context);
        // A missing state stores null in the state source.
        _formState.SetValue(metaDto.CurrentState.State?.GetEnumMemberValue(), context);
        SentStatus = metaDto.CurrentState.SentStatus;
        _created.PopulateFromDto(metaDto.Created, context);
        _issued.PopulateFromDto(metaDto.Issued, context);
        _completed.PopulateFromDto(metaDto.Completed, context);
        _lastModified.PopulateFromDto(metaDto.LastModified, context);
        _formEntityMetadataCollection.PopulateFromDto(metaDto.Entities, context);
    }
    
    private void PermissionsOnPermissionsUpdated(object sender, EventArgs e)
    {
        // Permission updates arrive outside any form update, so the recomputation runs inside
        // Form.Update to get a context for the event.
        Form.Update(UpdatePermissions);
    }
    
    private void UpdatePermissions(IFormUpdateContext context)
    {
        var readPermission = _formContext.Permissions.AmsPermissions.HasReadPermission(_amsPaths);
        // Compares against the cached flag so PermissionsChanged fires only on a real change, e.g.
        // false to true, never for the same value again.
        if (!Equals(readPermission, _hasReadPermissions))
        {
            _hasReadPermissions = readPermission;
            context.FireEventPostUpdate(PermissionsChanged, this);
        }
    }

    private void UpdateId(Meta metaDto, IFormUpdateContext context)
    {
        if (!Equals(Id, metaDto.DocumentId))
        {
            var args = new IdEventArgs(oldId: Id, newId: metaDto.DocumentId);
            Id = metaDto.DocumentId;
            // This dispose design is sloppy / not actual Dispose semantics.
            // Meaning updates can happen to form / listeners can be notified even after the
            // form is disposed.
            context.RunActionPostUpdate(() => Form.FireIdUpdate(args));
        }
    }

    public Meta ToDto(IFormAttachments formAttachments)
    {
        var metaDto = new MetaV2
        {
            Tenant = Tenant,
            FormName = FormName,
            FormCategory = FormCategoryString,
            DocumentId = Id,
            VersionId = VersionId,
            AmsPaths = _amsPaths?.ToList(),
            Attachments = formAttachments.ToDtoUnsafe(),
            LastModified = _lastModified.ToDto(),
            Created = _created.ToDto(),
            CurrentState = CreateCurrentStateDto(),
            Entities = _formEntityMetadataCollection.ToDto()
        };

        // Issued and Completed are left out of the DTO until their transitions have been recorded.
        if (_issued.IsRecorded())
        {
            metaDto.Issued = _issued.ToDto();
        }

        if (_completed.IsRecorded())
        {
            metaDto.Completed = _completed.ToDto();
        }

        return metaDto;
    }

    /// <summary>
    /// Builds a new sender description on each call, stamped with the current local time, with the
    /// device type fixed to tablet.
    /// </summary>
    public SenderMetaData? ToSenderDto() => new()
    {
        FormVersion = _formSpec.Version,
        DeviceType = SenderMetaDataDeviceType.Tablet,
        DeviceName = _formContext.GetDeviceName(),
        SoftwareVersion = _formContext.GetAppVersion(),
        SpecName = _formContext.GetSpecName(),
        SpecVersion = _formContext.GetSpecVersion(),
        Timestamp = _timeProvider.GetLocalNow(),
    };

    private CurrentState CreateCurrentStateDto()
    {
        var currentState = new CurrentState
        {
            State = _formState.Value?.GetEnumMemberFromValue<CurrentStateState>() ?? CurrentStateState.Unknown
        };

        // SentStatus is written only when set; otherwise the DTO keeps its default.
        if (SentStatus != null)
        {
            currentState.SentStatus = SentStatus;
        }

        return currentState;
    }

    /// <summary>
    /// Last-modified is stamped without an explicit time, then a new random version id is assigned,
    /// so each modification yields a distinct version id.
    /// </summary>
    public void UpdateModified(IFormUpdateContext context)
    {
        UpdateLastModified(context);
        VersionId = Guid.NewGuid().ToString();
    }

    public void UpdateFormState(ClientFormState state, IFormUpdateContext formUpdateContext)
    {
        // Both defaults are null here: no history entry and no sent-status change.
        UpdateFormStateInternal(state, default, formUpdateContext, default);
    }

    public void UpdateFormState
    (
        ClientFormState state,
        RecentStatusChangeHistoryAction historyAction,
        IFormUpdateContext formUpdateContext,
        CurrentStateSentStatus? sentStatus = null
    )
    {
        UpdateFormStateInternal
        (
            state,
            historyAction,
            formUpdateContext,
            sentStatus
        );
    }
    
    public void UpdateFormStateToIssued
    (
        IFormUpdateContext formUpdateContext,
        IssuedSerialNumber serialNumber
    )
    {
        // The serial number is passed on to the issued transition when it records.
        UpdateFormStateInternal
        (
            state: ClientFormState.Issued,
            historyAction: RecentStatusChangeHistoryAction.Issue,
            formUpdateContext: formUpdateContext,
            sentStatus: default,
            serialNumber: serialNumber
        );
    }

    public void UpdateSentStatus(CurrentStateSentStatus status, IFormUpdateContext context)
    {
        SentStatus = status;
        // The state change and the SentStatusChanged event both go through the context of the
        // surrounding update.
        context.RecordStateChange();
        context.FireEvent(SentStatusChanged);
    }

    private void UpdateFormStateInternal
    (
        ClientFormState state,
        RecentStatusChangeHistoryAction? historyAction,
        IFormUpdateContext formUpdateContext,
        CurrentStateSentStatus? sentStatus,
        IssuedSerialNumber? serialNumber = null
    )
    {
        // Last-modified goes first: issued and completed then reuse _lastModified.Timestamp.Value
        // so they share its time, while the history entry takes its own reading of the clock.
        UpdateLastModified(formUpdateContext);
        _formState.SetValue(state.GetEnumMemberValue(), formUpdateContext);
        // Issued and Complete record their transitions whenever this method is called with that
        // state, not only on the first switch.
        if (state == ClientFormState.Issued)
        {
            _issued.Record(formUpdateContext, _lastModified.Timestamp.Value, serialNumber);
        }

        if (state == ClientFormState.Complete)
        {
            _completed.Record(formUpdateContext, _lastModified.Timestamp.Value);
        }

        if (historyAction != null)
        {
            _recentHistory.RecordStatusChange
            (
                action: historyAction.Value,
                newState: state.ToRecentStatusChangeHistoryNewState(),
                timestamp: _timeProvider.GetLocalNow()
            );
        }

        // A given sent status is applied through UpdateSentStatus, which records a state change of
        // its own before the final one below.
        if (sentStatus != null)
        {
            UpdateSentStatus(sentStatus.Value, formUpdateContext);
        }
        
        formUpdateContext.RecordStateChange();
    }
    
    private void UpdateLastModified
    (
        IFormUpdateContext formUpdateContext,
        DateTimeOffset? timestamp = null
    )
    {
        _lastModified.Record(formUpdateContext, timestamp);
        // Listeners hear of the new timestamp only after the update finishes.
        formUpdateContext.FireEventPostUpdate(LastModifiedTimestampChanged, this);
    }

    public void Dispose()
    {
        // Removes the one subscription the constructor made.
        _formContext.Permissions.PermissionsUpdated -= PermissionsOnPermissionsUpdated;
    }
}
