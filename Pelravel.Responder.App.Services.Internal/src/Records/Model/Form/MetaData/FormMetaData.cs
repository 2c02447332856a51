/*
 * Holds the metadata of one form and converts it to and from the MetaV3 transfer object. A new
 * form goes through InitMetaData, which assigns a fresh GUID id and the default format version and
 * then records creation. A form loaded from the server goes through LoadFromDto, which overwrites
 * every field and hands each transition its section of the DTO. Local state changes go through
 * UpdateFormStateInternal, which stamps last-modified first and reuses that stamp for the issued
 * and completed records. Events are raised through the IFormUpdateContext, some only after the
 * update finishes. The permissions subscription taken in the constructor is released in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Attachments;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.History;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.ValueSource;
using Pelravel.Responder.App.Services.Records.Events;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Util;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.MetaData;

/// <summary>
/// Combines four timestamped transitions (created, issued, completed, last-modified), an entity
/// metadata collection and recent history behind one metadata interface. All mutating calls take
/// the IFormUpdateContext of the form update in progress.
/// </summary>
public class FormMetaData : IInternalFormMetaData, IDisposable
{
	/// <summary>
	/// Assigned only by InitFormMetaData, so only to forms created on this device; loaded forms
	/// keep whatever FormatVersion their DTO carries.
	/// </summary>
	private const string DefaultFormatVersion = "3.0.0";
	private readonly IFormContext                                  _formContext;
	private readonly FormSpec                                      _formSpec;
	private readonly IFormRecentHistory                            _recentHistory;
	private readonly FormEntityMetadataCollection                  _formEntityMetadataCollection;
	private readonly IUser                                         _user;
	private readonly CreatedTransition                             _created;
	private readonly IssuedTransition                              _issued;
	private readonly CompletedTransition                           _completed;
	private readonly LastModifiedTransition                        _lastModified;
	/// <summary>
	/// Read under Form.Lock through HasReadPermissions. It is set to true directly for newly
	/// created forms and otherwise recomputed from AmsPaths by UpdatePermissions.
	/// </summary>
	private          bool                                          _hasReadPermissions;
	/// <summary>
	/// Stores the state as the enum member's string value so it can be exposed as an
	/// IValueSource&lt;string&gt;; FormState and CreateCurrentStateDto convert it back to an enum.
	/// </summary>
	private readonly FormVariableValueSource<string>               _formState = new(DataType.String, LiteralFormatter.PrintString);

	public event EventHandler? PermissionsChanged;

	public event EventHandler? LastModifiedTimestampChanged;

	/// <summary>
	/// Fetches the user once and shares it with all four transitions, so every recorded change is
	/// attributed to that user. The constructor subscribes to permission updates, so the instance
	/// must be disposed to drop the handler.
	/// </summary>
	public FormMetaData(IFormContext             formContext,
	                    FormSpec                 formSpec,
	                    IFormInternal            form,
	                    IFormRecentHistory       recentHistory,
	                    bool                     usesLookupBoundaries)
	{
		_formContext                  = formContext;
		_formSpec                     = formSpec;
		Form                          = form;
		_recentHistory                = recentHistory;
		_formEntityMetadataCollection = new FormEntityMetadataCollection(form);
		_user                         = formContext.FormMetadataProvider.GetUser();
		_created                      = new CreatedTransition(_user, form, formContext, usesLookupBoundaries);
		_issued                       = new IssuedTransition(_user, formContext.TimeProvider);
		_completed                    = new CompletedTransition(_user, formContext.TimeProvider);
		_lastModified                 = new LastModifiedTransition(_user, formContext);
		FormName                      = _formSpec.Name;
		// The event holds a reference to this instance until Dispose unsubscribes.
		_formContext.Permissions.PermissionsUpdated += PermissionsOnPermissionsUpdated;
	}

	public IFormInternal                                              Form              { get; }
	public ICollection<string>?                                       AmsPaths          { get; private set; }
	public string?                                                    Tenant            { get; private set; }
	public string                                                     FormName          { get; private set; }
	public string?                                                    Id                { get; private set; }
	public string?                                                    HistoricId        { get; private set; }
	public string?                                                    FormatVersion     { get; private set; }
	public CurrentStateV3SentStatus?                                  SentStatus        { get; private set; }
	public DateTimeOffset?                                            CreationDateTimeOffset => CreationDateTimeOffsetValueSource.Value;
	public DateTimeOffset?                                            CompletedDateTimeOffset => CompleteDateTimeOffsetValueSource.Value;
	public DateTimeOffset?                                            IssuedDateTimeOffset => IssueDateTimeOffsetValueSource.Value;
	public ClientFormState?                                           FormState => _formState.Value.GetOptionalEnumMemberFromValue<ClientFormState>();
	public IValueSource<string>                                       FormStateValueSource => _formState;
	public IValueSource<DateTimeOffset?>                              CreationDateTimeOffsetValueSource => _created.Timestamp;
	public IValueSource<GeoCoordinate?>                               CreationLocationValueSource => _created.CreationLocationValueSource;
	public IValueSource<DateTimeOffset?>                              IssueDateTimeOffsetValueSource => _issued.Timestamp;
	public IValueSource<DateTimeOffset?>                              CompleteDateTimeOffsetValueSource => _completed.Timestamp;
	public IValueSource<AddressValue?>                                CreationAddressValueSource => _created.CreationAddressValueSource;
	public IFormRecentHistory                                         RecentHistory => _recentHistory;
	public FormEntityMetadataCollection                               FormEntityMetadataCollection => _formEntityMetadataCollection;
	public DateTimeOffset?                                            LastModifiedTimestamp => _lastModified.Timestamp.Value;
	public DateTimeOffset?                                            SentToCCRecordsTimestamp => _completed.SentToCcRecordsTimestamp;
	public DateTimeOffset?                                            AcknowledgedTimestamp => _completed.AcknowledgedTimestamp;
	public SystemName?                                                LastModifiedSystem => _lastModified.System;
	public string?                                                    OnPremWorkflowStatus => _completed.OnPremWorkflow?.Status;
	public string?                                                    CloudWorkflowStateTitle => _completed.CloudWorkflow?.CurrentStateTitle;

	/// <summary>
	/// True only when the last-modified section came from a DTO with a server-received stamp. Any
	/// local modification clears that stamp, so this returns false again until the next load.
	/// </summary>
	public bool IsThisVersionOnServer() => _lastModified.IsReceivedByServer;

	public event Pelravel.Responder.Core.DataModel.Services.Base.Updates.InternalUpdateEvent<IFormUpdateContext>? SentStatusChanged;

	public bool HasReadPermissions
	{
		get
		{
			// Takes the form's lock so a reader does not race with UpdatePermissions running
			// inside a form update.
			lock (Form.Lock)
				return _hasReadPermissions;
		}
	}

	/// <summary>
	/// Activation and deactivation affect only the creation transition.
	/// </summary>
	public void Activate(IFormUpdateContext context) => _created.Activate(context);

	public void Deactivate() => _created.Deactivate();

	/// <summary>
	/// The order matters: the id and format version come first, then the creation record, whose
	/// timestamp also becomes the first last-modified stamp.
	/// </summary>
	public void InitMetaData(IFormUpdateContext context)
	{
		InitFormMetaData(context);
		PopulateCreationMetaData(context);
	}

	/// <summary>
	/// Replaces all metadata with the server's copy. UpdateId runs first so that listeners receive
	/// both the old and the new id. Permissions are recomputed only after AmsPaths has been
	/// assigned, because the check reads it. The sent status changes only when the DTO's value is
	/// non-null and differs from the current one.
	/// </summary>
	public void LoadFromDto(MetaV3 metaDto, ICollection<string>? amsPaths, IFormUpdateContext context)
	{
		UpdateId(metaDto, context);
		Tenant        = metaDto.Tenant;
		FormName      = metaDto.FormName;
		AmsPaths      = amsPaths;
		FormatVersion = metaDto.FormatVersion;
		HistoricId    = metaDto.HistoricId;
		UpdatePermissions(context);
		_formState.SetValue(metaDto.CurrentState.State.GetEnumMemberValue(), context);
		UpdateSentStatus(metaDto.CurrentState.SentStatus, context);
		_created.PopulateFromDto(metaDto.Created, context);
		_issued.PopulateFromDto(metaDto.Issued, context);
		_completed.PopulateFromDto(metaDto.Completed, context);
		_lastModified.PopulateFromDto(metaDto.LastModified, context);
		_formEntityMetadataCollection.PopulateFromDto(metaDto.Entities, context);
	}

	/// <summary>
	/// Issued and Completed are attached only when their transitions were recorded, so a form that
	/// has never been issued or submitted sends neither section.
	/// </summary>
	public MetaV3 ToDto(IFormAttachments formAttachments)
	{
		var dto = new MetaV3
		          {
						Tenant                = Tenant!,
						FormName              = FormName,
						DocumentId            = Id!,
						Attachments           = formAttachments.ToDtoUnsafe(),
						HistoricId            = HistoricId!,
						LastModified          = _lastModified.ToDto(),
						Created               = _created.ToDto(),
						CurrentState          = CreateCurrentStateDto(),
						CcRmsName             = _formSpec.CcRmsName,
						FormatVersion         = FormatVersion!,
						Entities = _formEntityMetadataCollection.ToDto()
		          };
		if (_issued.IsRecorded())
			dto.Issued    = _issued.ToDto();
		if (_completed.IsRecorded())
			dto.Completed = _completed.ToDto();
		return dto;
	}

	/// <summary>
	/// Describes the sending device. The timestamp is read from the time provider on each call, so
	/// every call yields a fresh stamp.
	/// </summary>
	public SenderMetaData ToSenderDto()
		=> new()
		   {
			   FormVersion     = _formSpec.Version,
			   DeviceType      = SenderMetaDataDeviceType.Mobile,
			   DeviceName      = _formContext.FormMetadataProvider.GetDeviceName(),
			   SoftwareVersion = _formContext.FormMetadataProvider.GetAppVersion(),
			   SpecName        = _formContext.FormMetadataProvider.GetSpecName(),
			   SpecVersion     = _formContext.FormMetadataProvider.GetSpecVersion(),
			   Timestamp       = _formContext.TimeProvider.GetLocalNow()
		   };

	public void UpdateModified(IFormUpdateContext context) => UpdateLastModified(context);

	/// <summary>
	/// Changes only the state and last-modified data; it adds no history entry and leaves the sent
	/// status alone.
	/// </summary>
	public void UpdateFormState(ClientFormState state, IFormUpdateContext formUpdateContext)
		=> UpdateFormStateInternal(state, null, formUpdateContext, null);

	public void UpdateFormState(ClientFormState state, RecentStatusChangeHistoryAction historyAction,
	                            IFormUpdateContext formUpdateContext, CurrentStateV3SentStatus? sentStatus = null)
		=> UpdateFormStateInternal(state, historyAction, formUpdateContext, sentStatus);

	/// <summary>
	/// Issuing also records the issued transition, stamped with the same time as last-modified, and
	/// stores the optional serial number on it.
	/// </summary>
	public void UpdateFormStateToIssued(IFormUpdateContext formUpdateContext, IssuedSerialNumber? serialNumber)
		=> UpdateFormStateInternal(ClientFormState.Issued, RecentStatusChangeHistoryAction.ISSUE, formUpdateContext, null, serialNumber);

	/// <summary>
	/// The workflow request is written to history before the state changes. Moving to
	/// Completed also records the completed transition.
	/// </summary>
	public void UpdateFromSubmitRequest(WorkflowUpdateRequestProperties properties, CurrentStateV3SentStatus sentStatus, IFormUpdateContext formUpdateContext)
	{
		_recentHistory.RecordWorkflowRequest(properties);
		UpdateFormStateInternal(ClientFormState.Completed, RecentStatusChangeHistoryAction.COMPLETE, formUpdateContext, sentStatus);
	}

	/// <summary>
	/// A null status keeps the current one. An equal status causes no state change and no event, so
	/// passing the same status twice fires SentStatusChanged only once.
	/// </summary>
	public void UpdateSentStatus(CurrentStateV3SentStatus? status, IFormUpdateContext context)
	{
		if (status is not null && !Equals(SentStatus, status))
		{
			SentStatus = status;
			context.RecordStateChange();
			context.FireEvent(SentStatusChanged);
		}
	}

	private void InitFormMetaData(IFormUpdateContext formUpdateContext)
	{
		// Every call generates a new random id, so this must run only once, for a newly created
		// form.
		Id            = Guid.NewGuid().ToString();
		FormatVersion = DefaultFormatVersion;
	}

	/// <summary>
	/// Overwrites both values unconditionally. The IfPresent variant below keeps each existing
	/// value when its argument is null.
	/// </summary>
	public void UpdateFromSendResult(ICollection<string> amsPaths, string historicId, IFormUpdateContext formUpdateContext)
	{
		HistoricId = historicId;
		AmsPaths   = amsPaths;
	}

	public void UpdateFromSendResultIfPresent(ICollection<string>? amsPaths, string? historicId, IFormUpdateContext formUpdateContext)
	{
		if (historicId is not null)
			HistoricId = historicId;
		if (amsPaths is not null)
			AmsPaths = amsPaths;
	}

	/// <summary>
	/// The creation time is read once and passed to last-modified, so both stamps are equal for a
	/// new form. The tenant comes from the user's agency. Read permission is granted directly,
	/// because AmsPaths is still unset at this point.
	/// </summary>
	private void PopulateCreationMetaData(IFormUpdateContext formUpdateContext)
	{
		_created.Record(formUpdateContext, _formContext.TimeProvider.GetLocalNow());
		Tenant = _user.Agency;
		UpdateLastModified(formUpdateContext, _created.Timestamp.Value);
		_hasReadPermissions = true;
	}

	/// <summary>
	/// Runs the recomputation inside Form.Update so it gets an update context and its event is
	/// deferred like any other change.
	/// </summary>
	private void PermissionsOnPermissionsUpdated(object? sender, EventArgs e)
		=> Form.Update(UpdatePermissions);

	private void UpdatePermissions(IFormUpdateContext context)
	{
		// A null AmsPaths is passed as null rather than as an empty list.
		var hasReadPermissions = _formContext.Permissions.AmsPermissions.HasReadPermission(AmsPaths?.ToList());
		if (!Equals(hasReadPermissions, _hasReadPermissions))
		{
			_hasReadPermissions = hasReadPermissions;
			// The event fires only when the value actually flips, and only after the update
			// completes.
			context.FireEventPostUpdate(PermissionsChanged, this);
		}
	}

	/// <summary>
	/// On a change, the event args capture the previous id before it is overwritten; for a form
	/// that never had an id, the old id passed is null.
	/// </summary>
	private void UpdateId(MetaV3 metaDto, IFormUpdateContext context)
	{
		if (!Equals(Id, metaDto.DocumentId))
		{
			var idEventArgs = new IdEventArgs(Id!, metaDto.DocumentId);
			Id = metaDto.DocumentId;
			// Deferred so that id listeners run after the rest of LoadFromDto has applied.
			context.RunActionPostUpdate(() => Form.FireIdUpdate(idEventArgs));
		}
	}

	/// <summary>
	/// A missing stored state maps to DRAFT. The sent status is copied only when one is set.
	/// </summary>
	private CurrentStateV3 CreateCurrentStateDto()
	{
		var dto = new CurrentStateV3
		          {
			          State = _formState.Value?.GetEnumMemberFromValue<CurrentStateV3State>() ?? CurrentStateV3State.DRAFT
		          };
		if (SentStatus.HasValue)
			dto.SentStatus = SentStatus;
		return dto;
	}

	/// <summary>
	/// Meant to set a "state" on the form.
	/// </summary>
	/// <param name="state"></param>
	/// <param name="formUpdateContext"></param>
	private void UpdateFormStateInternal(ClientFormState state, RecentStatusChangeHistoryAction? historyAction, IFormUpdateContext formUpdateContext,
	                                     CurrentStateV3SentStatus? sentStatus, IssuedSerialNumber? serialNumber = null)
	{
		// Last-modified is stamped first with the current time. Its value is then reused, so the
		// issued or completed stamp equals the last-modified stamp exactly.
		UpdateLastModified(formUpdateContext);
		_formState.SetValue(state.GetEnumMemberValue(), formUpdateContext);
		if (state == ClientFormState.Issued)
			_issued.Record(formUpdateContext, _lastModified.Timestamp.Value, serialNumber);
		if (state == ClientFormState.Completed)
			_completed.Record(formUpdateContext, _lastModified.Timestamp.Value);
		// History reads the clock separately, so its entry can differ slightly from the
		// last-modified stamp.
		if (historyAction is not null)
			_recentHistory.RecordStatusChange(historyAction.Value, state.ToRecentStatusChangeHistoryNewState(), _formContext.TimeProvider.GetLocalNow());
		if (sentStatus is not null)
			UpdateSentStatus(sentStatus.Value, formUpdateContext);
		// Records a state change even when the new state equals the old one.
		formUpdateContext.RecordStateChange();
	}

	/// <summary>
	/// Passes the timestamp through to LastModifiedTransition.Record; null leaves the choice of
	/// time to that method. Every call fires LastModifiedTimestampChanged after the update, whether
	/// or not the value changed.
	/// </summary>
	private void UpdateLastModified(IFormUpdateContext formUpdateContext, DateTimeOffset? timestamp = null)
	{
		_lastModified.Record(formUpdateContext, timestamp);
		formUpdateContext.FireEventPostUpdate(LastModifiedTimestampChanged, this);
	}
	
	/// <summary>
	/// Must be called to stop permission updates from reaching a discarded instance.
	/// </summary>
	public void Dispose() => _formContext.Permissions.PermissionsUpdated -= PermissionsOnPermissionsUpdated;
}

/// <summary>
/// Maps each client state one to one onto the history state. Unknown and Creating, and any value
/// without a case, throw ArgumentOutOfRangeException.
/// </summary>
public static class FormStateExtensions
{
	public static RecentStatusChangeHistoryNewState ToRecentStatusChangeHistoryNewState(this ClientFormState state)
		=> state switch
		   {
				   ClientFormState.Draft       => RecentStatusChangeHistoryNewState.DRAFT,
				   ClientFormState.Created     => RecentStatusChangeHistoryNewState.CREATED,
				   ClientFormState.Shared      => RecentStatusChangeHistoryNewState.SHARED,
				   ClientFormState.Cancelled   => RecentStatusChangeHistoryNewState.CANCELLED,
				   ClientFormState.Issued      => RecentStatusChangeHistoryNewState.ISSUED,
				   ClientFormState.Completed   => RecentStatusChangeHistoryNewState.COMPLETED,
				   ClientFormState.Editing     => RecentStatusChangeHistoryNewState.EDITING,
				   ClientFormState.Unknown or ClientFormState.Creating => throw new ArgumentOutOfRangeException(nameof(state), state,
			                   "Invalid conversion attempted"),
				   _                                    => throw new ArgumentOutOfRangeException(nameof(state), state, null),
		   };
}

/// <summary>
/// Both parts may be null; IssuedTransition stores each one as given.
/// </summary>
public record IssuedSerialNumber(string? PoolType, string? SerialNumber);
