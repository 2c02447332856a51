/*
 * Presents one incident record as bindable display fields plus a sync indicator. The constructor
 * subscribes to the record's ValueChanged event and, for an editable record that has a form, to
 * the form's sync status summary. It then fills the fields and the indicator once. Later
 * notifications are queued on the UI context's dispatch service, which reruns UpdateFields or
 * CalculateSyncIndicator. Destroy drops both subscriptions, and equality and hashing follow the
 * wrapped record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using Pelravel.Responder.Records.ViewModels.Properties;
using static Pelravel.Responder.Infrastructure.Util.Parsing.DateParsing;

namespace Pelravel.Responder.Records.ViewModels.IncidentRecord
{
    public class IncidentRecordViewModel : LoggingBaseViewModel, IDestructible, IEquatable<IncidentRecordViewModel>, ISyncStatusSummaryListener
    {
        public enum DisplayType
        {
            AwaitingIncident,
            NoReadPermission,
            Standard,
            CallForService
        }

        private readonly IUiContext _uiContext;
        private readonly IIncidentRecord _incidentRecord;
        /// <summary>
        /// This is fixed at construction, and Display reports CallForService when it is set and the
        /// record is readable.
        /// </summary>
        private readonly bool _isCallForService;

        private string _nature;
        private string _allOfficers;
        private DateTimeOffset? _creationTime;
        private string _occurredBeforeDate;
        private string _occurredAfterDate;
        private string _partitionType;
        private SyncStatus _syncIndicator;
        private string _location;

        public event EventHandler SyncIndicatorUpdated;
        public event EventHandler ValuesUpdated;

        /// <summary>
        /// isCallForService defaults to false, which gives the Standard display for a readable
        /// record. Subscribing before the first fill means a change raised during that fill still
        /// queues another UpdateFields pass.
        /// </summary>
        public IncidentRecordViewModel(ILogger logger, IIncidentRecord incidentRecord, IUiContext uiContext, bool isCallForService = false)
            : base(logger)
        {
            _uiContext = uiContext;
            _isCallForService = isCallForService;

            _incidentRecord = incidentRecord;

            HookRecord();
            UpdateFields();

            CalculateSyncIndicator();
        }

        /// <summary>
        /// The checks run in order: read permission, then the call-for-service flag, then record
        /// presence. For example, an unreadable record built with isCallForService true yields
        /// NoReadPermission.
        /// </summary>
        public DisplayType Display
        {
            get
            {
                if (!_incidentRecord.HasReadPermissions)
                {
                    return DisplayType.NoReadPermission;
                }

                if (_isCallForService)
                {
                    return DisplayType.CallForService;
                }

                if (IncidentRecord != null)
                {
                    return DisplayType.Standard;
                }

                return DisplayType.AwaitingIncident;
            }
        }

        /// <summary>
        /// A null record gets no subscriptions. An editable record with a null Form gets the change
        /// handler but no sync listener.
        /// </summary>
        private void HookRecord()
        {
            if (_incidentRecord == null)
            {
                return;
            }

            _incidentRecord.ValueChanged += IncidentRecordOnValueChanged;
            if (_incidentRecord is IEditableIncidentRecord editableRecord)
            {
                editableRecord.Form?.SyncStatusSummary.RegisterForStateChange(this);
            }
        }

        /// <summary>
        /// This removes the same handler and listener that HookRecord added.
        /// </summary>
        private void UnhookRecord()
        {
            if (_incidentRecord == null)
            {
                return;
            }

            _incidentRecord.ValueChanged -= IncidentRecordOnValueChanged;
            if (_incidentRecord is IEditableIncidentRecord editableRecord)
            {
                editableRecord.Form?.SyncStatusSummary.UnRegisterForStateChange(this);
            }
        }

        /// <summary>
        /// The item argument is ignored, and the status is read again from the record's form when
        /// the queued CalculateSyncIndicator runs.
        /// </summary>
        public void OnSyncStatusChanged(ISyncStatusSummary item)
        {
            _uiContext.DispatchService.InvokeAsync(CalculateSyncIndicator);
        }

        /// <summary>
        /// A non-editable record, or an editable one without a form, gets Unavailable, which makes
        /// IsSyncIndicatorVisible false.
        /// </summary>
        private void CalculateSyncIndicator()
        {
            if (_incidentRecord is IEditableIncidentRecord editableRecord)
            {
                if (editableRecord.Form != null)
                {
                    SyncIndicator = editableRecord.Form.SyncStatusSummary.SyncStatus;
                    return;
                }
            }

            SyncIndicator = SyncStatus.Unavailable;
        }

        /// <summary>
        /// The field refresh is queued on the dispatch service instead of running inside this
        /// handler.
        /// </summary>
        private void IncidentRecordOnValueChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(UpdateFields);
        }

        public string Subtitle => null;

        public IIncidentRecord IncidentRecord
        {
            get { return _incidentRecord; }
        }

        /// <summary>
        /// The setter notifies only when SetPropertyAndLog reports a change, and only then do the
        /// visibility notification and SyncIndicatorUpdated follow.
        /// </summary>
        public SyncStatus SyncIndicator
        {
            get { return _syncIndicator; }
            private set
            {
                if (SetPropertyAndLog(ref _syncIndicator, value))
                {
                    RaisePropertyChanged(nameof(IsSyncIndicatorVisible));
                    SyncIndicatorUpdated?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public bool IsSyncIndicatorVisible => _syncIndicator != SyncStatus.Unavailable;

        /// <summary>
        /// CaseNumber and IncidentNumber are plain auto-properties that raise nothing themselves,
        /// so UpdateFields raises their change notifications by hand.
        /// </summary>
        public string CaseNumber { get; private set; }

        public string IncidentNumber { get; private set; }

        public string Nature
        {
            get { return _nature; }
            private set
            {
                SetProperty(ref _nature, value);
            }
        }

        public string AllOfficers
        {
            get { return _allOfficers; }
            private set
            {
                SetProperty(ref _allOfficers, value);
            }
        }

        public DateTimeOffset? CreationTime
        {
            get { return _creationTime; }
            private set
            {
                SetProperty(ref _creationTime, value);
            }
        }

        /// <summary>
        /// This is computed from CreationTime and has no notifying setter, so UpdateFields raises
        /// it after setting CreationTime. A null time shows the empty-field placeholder.
        /// </summary>
        public string CreationTimeDisplay
        {
            get { return GetValueWithEmptyFallback(CreationTime?.ToTimestampDisplayValue(), Resources.Records_EmptyField); }
        }

        public string OccurredBeforeDate
        {
            get { return _occurredBeforeDate; }
            private set
            {
                SetProperty(ref _occurredBeforeDate, value);
            }
        }

        public string OccurredAfterDate
        {
            get { return _occurredAfterDate; }
            private set
            {
                SetProperty(ref _occurredAfterDate, value);
            }
        }

        public string PartitionType
        {
            get { return _partitionType; }
            private set
            {
                SetProperty(ref _partitionType, value);
            }
        }

        public string Location
        {
            get { return _location; }
            private set
            {
                SetProperty(ref _location, value);
            }
        }

        private void UpdateFields()
        {
            // The null-conditional chain skips FormatCaseNumber when the record is null, leaving
            // CaseNumber null. Unlike the fields below, these two get no placeholder.
            CaseNumber = _incidentRecord?.CaseNumber.FormatCaseNumber();
            IncidentNumber = _incidentRecord?.IncidentNumber;
            RaisePropertyChanged(nameof(CaseNumber));
            RaisePropertyChanged(nameof(IncidentNumber));
            Nature = GetValueWithEmptyFallback(IncidentRecord?.Nature, Resources.Records_EmptyField);
            AllOfficers = GetValueWithEmptyFallback(GetAllOfficers(), Resources.Records_EmptyField);
            CreationTime = IncidentRecord?.CreationTime;
            RaisePropertyChanged(nameof(CreationTimeDisplay));
            // A null record short-circuits the whole chain to null, and the fallback turns that
            // into the placeholder.
            OccurredBeforeDate = GetValueWithEmptyFallback(IncidentRecord?.OccurredBeforeDate.ToTimestampDisplayValue(), Resources.Records_EmptyField);
            OccurredAfterDate = GetValueWithEmptyFallback(IncidentRecord?.OccurredAfterDate.ToTimestampDisplayValue(), Resources.Records_EmptyField);
            PartitionType = GetValueWithEmptyFallback(IncidentRecord?.PartitionType, Resources.Records_EmptyField);
            Location = GetValueWithEmptyFallback(IncidentRecord?.Location, Resources.Records_EmptyField);
            
            // ValuesUpdated fires only after every field is set, so listeners see the complete new
            // set of values.
            ValuesUpdated?.Invoke(this, EventArgs.Empty);
            // New values may mean that the display view should be updated, particularly for personal incidents with
            // no records
            RaisePropertyChanged(nameof(Display));
        }
        
        /// <summary>
        /// The responders are copied into a new list, so the Insert leaves the record's collection
        /// unchanged. A non-blank primary officer is then put first, and duplicates are not
        /// removed. For example, primary "P" with responders ["R1", "R2"] gives ["P", "R1", "R2"],
        /// and a whitespace-only primary is dropped.
        /// </summary>
        private IReadOnlyCollection<string> GetAllOfficers()
        {
            var primaryOfficer = IncidentRecord?.PrimaryOfficer;
            List<string> allOfficers = (IncidentRecord?.RespondingOfficers).ToNonNull().ToList();
            if (!string.IsNullOrWhiteSpace(primaryOfficer))
            {
                allOfficers.Insert(0, primaryOfficer);
            }
            return allOfficers;
        }
        
        /// <summary>
        /// The check uses IsNullOrEmpty, not IsNullOrWhiteSpace, so a value made only of spaces is
        /// displayed as it is.
        /// </summary>
        private static string GetValueWithEmptyFallback(string value, string emptyFallback)
        {
            return string.IsNullOrEmpty(value) ? emptyFallback : value;
        }
        
        /// <summary>
        /// A null or empty collection becomes one placeholder. Otherwise each empty entry gets its
        /// own placeholder before joining, so ["A", null] gives "A", the field separator, then the
        /// placeholder.
        /// </summary>
        private static string GetValueWithEmptyFallback(IReadOnlyCollection<string> value, string emptyFallback)
        {
            return value == null || !value.Any()
                ? emptyFallback
                : string.Join(Resources.Records_FieldSeparator, value.Select(x => GetValueWithEmptyFallback(x, emptyFallback)));
        }
        
        /// <summary>
        /// Two view models are equal when their records are equal under the static object.Equals,
        /// which also counts two null records as equal.
        /// </summary>
        public bool Equals(IncidentRecordViewModel other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return Equals(IncidentRecord, other.IncidentRecord);
        }

        /// <summary>
        /// An exact runtime type match is required, so an instance of a derived type never equals a
        /// base instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((IncidentRecordViewModel)obj);
        }

        /// <summary>
        /// The hash uses the same record that Equals compares, and a null record hashes to 0.
        /// </summary>
        public override int GetHashCode()
        {
            return IncidentRecord?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Without this call, the record's ValueChanged event keeps a reference to this instance.
        /// </summary>
        public void Destroy()
        {
            UnhookRecord();
        }
    }
}
