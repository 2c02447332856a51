/*
 * Wraps one incident record for display. The constructor subscribes to the record's change event
 * and, for an editable record with a form, to the form's sync status summary. It then fills the
 * display fields and the sync indicator once. Later notifications go through the UI context's
 * dispatch service to UpdateFields or CalculateSyncIndicator. Destroy removes both subscriptions,
 * which otherwise keep this view model referenced by the record. Equality and hash code follow the
 * wrapped record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info.Incident;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using Pelravel.Responder.Records.ViewModels.Properties;
using ISyncStatusSummaryListener = Pelravel.Responder.Core.Media.Syncing.ISyncStatusSummaryListener;

namespace Pelravel.Responder.Records.ViewModels.IncidentRecord;

public class IncidentRecordViewModel : LoggingBaseViewModel, IDestructible, IEquatable<IncidentRecordViewModel>,
    ISyncStatusSummaryListener
{
    private readonly IUiContext _uiContext;
    private readonly IIncidentRecord _incidentRecord;
    private readonly IncidentSearchViewType _viewType;

    private string _nature;
    private string _allOfficers;
    private DateTimeOffset? _creationTime;
    private string _occurredBeforeDate;
    private string _occurredAfterDate;
    private string _partitionType;
    private SyncStatus _syncIndicator;
    private string _location;

    public IncidentRecordViewModel(ILogger logger, IIncidentRecord incidentRecord, IUiContext uiContext,
        IncidentSearchViewType viewType)
        : base(logger)
    {
        _uiContext = uiContext;
        _viewType = viewType;
        _incidentRecord = incidentRecord;

        // Hooking comes before populating, so the initial values are read while change
        // notifications are already wired.
        HookRecord();
        UpdateFields();
        CalculateSyncIndicator();
    }

    /// <summary>
    /// The checks run in priority order: a missing record first, then read permission, then view
    /// type. For example, a record without read permission in a CallForService view yields
    /// NoReadPermission.
    /// </summary>
    public DisplayType Display
    {
        get
        {
            if (_incidentRecord is null)
            {
                return DisplayType.AwaitingIncident;
            }

            if (!_incidentRecord.HasReadPermissions)
            {
                return DisplayType.NoReadPermission;
            }

            if (_viewType == IncidentSearchViewType.CallForService)
            {
                return DisplayType.CallForService;
            }

            return DisplayType.Standard;
        }
    }

    public enum DisplayType
    {
        AwaitingIncident,
        NoReadPermission,
        Standard,
        CallForService
    }

    public event EventHandler SyncIndicatorUpdated;
    public event EventHandler ValuesUpdated;

    private void HookRecord()
    {
        if (_incidentRecord is null)
        {
            return;
        }

        _incidentRecord.ValueChanged += IncidentRecordOnValueChanged;
        if (_incidentRecord is IEditableIncidentRecord incident)
        {
            // When Form is null, no sync listener is registered, and CalculateSyncIndicator
            // reports Enabled.
            incident.Form?.SyncStatusSummary.RegisterForStateChange(this);
        }
    }

    /// <summary>
    /// This mirrors HookRecord so that the same handler and listener are removed.
    /// </summary>
    private void UnhookRecord()
    {
        if (_incidentRecord is null)
        {
            return;
        }

        _incidentRecord.ValueChanged -= IncidentRecordOnValueChanged;

        if (_incidentRecord is IEditableIncidentRecord incident)
        {
            incident.Form?.SyncStatusSummary.UnRegisterForStateChange(this);
        }
    }

    /// <summary>
    /// The sync summary calls this, and the recalculation is queued through the dispatch service
    /// rather than run inline.
    /// </summary>
    public void OnSyncStatusChanged(ISyncStatusSummary item)
    {
        _uiContext.DispatchService
            .InvokeAsync(CalculateSyncIndicator);
    }

    private void CalculateSyncIndicator()
    {
        if (_incidentRecord is IEditableIncidentRecord incident)
        {
            if (incident.Form is not null)
            {
                SyncIndicator = incident.Form.SyncStatusSummary.SyncStatus;
                return;
            }
        }

        // Non-editable records and editable records without a form fall back to Enabled, which
        // hides the indicator.
        SyncIndicator = SyncStatus.Enabled;
    }

    private void IncidentRecordOnValueChanged(object sender, EventArgs e)
    {
        _uiContext.DispatchService
            .InvokeAsync(UpdateFields);
    }

    public string Subtitle => null;
    public IIncidentRecord IncidentRecord => _incidentRecord;

    public SyncStatus SyncIndicator
    {
        get => _syncIndicator;
        private set
        {
            // The visibility notification and SyncIndicatorUpdated are raised only when
            // SetPropertyAndLog returns true.
            if (SetPropertyAndLog(ref _syncIndicator, value))
            {
                RaisePropertyChanged(nameof(IsSyncIndicatorVisible));
                SyncIndicatorUpdated?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// The indicator is visible for any status other than Enabled.
    /// </summary>
    public bool IsSyncIndicatorVisible => _syncIndicator != SyncStatus.Enabled;
    public string CaseNumber { get; private set; }
    public string IncidentNumber { get; private set; }

    public string Nature
    {
        get => _nature;
        private set => SetProperty(ref _nature, value);
    }

    public string AllOfficers
    {
        get => _allOfficers;
        private set => SetProperty(ref _allOfficers, value);
    }

    public DateTimeOffset? CreationTime
    {
        get => _creationTime;
        private set => SetProperty(ref _creationTime, value);
    }

    /// <summary>
    /// This computed property has no setter to raise notifications, so UpdateFields raises it after
    /// assigning CreationTime.
    /// </summary>
    public string CreationTimeDisplay =>
        GetValueWithEmptyFallback(CreationTime?.ToTimestampDisplayValue(), Resources.Records_EmptyField);

    public string OccurredBeforeDate
    {
        get => _occurredBeforeDate;
        private set => SetProperty(ref _occurredBeforeDate, value);
    }

    public string OccurredAfterDate
    {
        get => _occurredAfterDate;
        private set => SetProperty(ref _occurredAfterDate, value);
    }

    public string PartitionType
    {
        get => _partitionType;
        private set => SetProperty(ref _partitionType, value);
    }

    public string Location
    {
        get => _location;
        private set => SetProperty(ref _location, value);
    }

    private void UpdateFields()
    {
        CaseNumber = _incidentRecord?.CaseNumber.FormatCaseNumber();
        IncidentNumber = _incidentRecord?.IncidentNumber;
        RaisePropertyChanged(nameof(CaseNumber));
        RaisePropertyChanged(nameof(IncidentNumber));
        Nature = GetValueWithEmptyFallback(IncidentRecord?.Nature, Resources.Records_EmptyField);
        AllOfficers = GetValueWithEmptyFallback(GetAllOfficers(), Resources.Records_EmptyField);
        CreationTime = IncidentRecord?.CreationTime;
        RaisePropertyChanged(nameof(CreationTimeDisplay));
        OccurredBeforeDate = GetValueWithEmptyFallback(IncidentRecord?.OccurredBeforeDate.ToTimestampDisplayValue(),
            Resources.Records_EmptyField);
        OccurredAfterDate = GetValueWithEmptyFallback(IncidentRecord?.OccurredAfterDate.ToTimestampDisplayValue(),
            Resources.Records_EmptyField);
        PartitionType = GetValueWithEmptyFallback(IncidentRecord?.PartitionType, Resources.Records_EmptyField);
        Location = GetValueWithEmptyFallback(IncidentRecord?.Location, Resources.Records_EmptyField);
        // ValuesUpdated fires only after every field is assigned. Display is re-raised because the
        // record's read permission may have changed.
        ValuesUpdated?.Invoke(this, EventArgs.Empty);
        RaisePropertyChanged(nameof(Display));
    }

    private IReadOnlyCollection<string> GetAllOfficers()
    {
        string primaryOfficer = IncidentRecord?.PrimaryOfficer;
        // The cast selects the IEnumerable overload of ToNonNull. A non-blank primary officer is
        // placed first, and no duplicate check is made. For example, primary "A" with responders
        // ["B", "A"] yields ["A", "B", "A"].
        var officers = ((IEnumerable<string>)IncidentRecord?.RespondingOfficers).ToNonNull().ToList();
        if (!string.IsNullOrWhiteSpace(primaryOfficer))
        {
            officers.Insert(0, primaryOfficer);
        }

        return officers;
    }

    /// <summary>
    /// Only null or empty values are replaced; a whitespace-only string is shown as is.
    /// </summary>
    private static string GetValueWithEmptyFallback(string value, string emptyFallback)
        => string.IsNullOrEmpty(value) ? emptyFallback : value;


    /// <summary>
    /// Each empty entry is replaced by the placeholder on its own, and a null or empty collection
    /// becomes a single placeholder. For example, ["A", ""] becomes "A", then the field separator,
    /// then the placeholder.
    /// </summary>
    private static string GetValueWithEmptyFallback(IReadOnlyCollection<string> value, string emptyFallback)
        => value is not null && value.Any()
            ? string.Join(Resources.Records_FieldSeparator, value.Select(x => GetValueWithEmptyFallback(x, emptyFallback)))
            : emptyFallback;


    public bool Equals(IncidentRecordViewModel other)
    {
        if (other is null)
        {
            return false;
        }

        if (ReferenceEquals(this, other))
        {
            return true;
        }

        // The two-argument static object.Equals treats two null records as equal, so two view
        // models over null records compare equal.
        return Equals(IncidentRecord, other.IncidentRecord);
    }

    public override bool Equals(object obj)
    {
        if (obj is null)
        {
            return false;
        }

        if (ReferenceEquals(this, obj))
        {
            return true;
        }

        // An exact type match is required, so an instance of a derived type never equals a base
        // instance.
        if (obj.GetType() != GetType())
        {
            return false;
        }

        return Equals((IncidentRecordViewModel)obj);
    }

    public override int GetHashCode()
    {
        // The hash uses the same record as Equals, and a null record hashes to 0.
        return IncidentRecord?.GetHashCode() ?? 0;
    }

    public void Destroy()
    {
        // After this call, record changes and sync status changes no longer reach this view model.
        UnhookRecord();
    }
}
