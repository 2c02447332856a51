/*
 * Wraps one incident record for display in a list, recomputing its case and incident numbers,
 * nature, officers, location, details and the chosen time whenever the record raises
 * ValueChanged. The constructor subscribes to the record and, for an editable record with a form,
 * to its sync status summary. Destroy undoes both subscriptions; until then the record's event
 * holds a delegate to this object and keeps it reachable. Change callbacks are queued on the UI
 * dispatch service before any field is touched. Equality and hash code follow the wrapped record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.IncidentRecord
{
    public class IncidentRecordViewModel : BaseLoggingViewModel, IDestructible, IEquatable<IncidentRecordViewModel>, ISyncStatusSummaryListener
    {
        private readonly IIncidentRecord _incidentRecord;

        private string _nature;
        private string _allOfficers;
        private DateTimeOffset? _sortDateTime;
        private string _sortDateTimeDisplay;
        private string _sortDateTimeFormat;
        private SyncStatus _syncIndicator;
        private string _location;
        private string _incidentDetails;

        public event EventHandler SyncIndicatorUpdated;
        public event EventHandler ValuesUpdated;

        /// <summary>
        /// Fields and the sync indicator are computed synchronously here so the entry is filled
        /// before first display; later changes arrive through the hooks registered just before.
        /// </summary>
        public IncidentRecordViewModel(ILogger<IncidentRecordViewModel> logger, IIncidentRecord incidentRecord,
            IUiContext uiContext, string formLabel, string searchText = null)
            : base(logger, uiContext)
        {
            _incidentRecord = incidentRecord;

            FormLabel = formLabel;
            SearchText = searchText;

            HookRecord();
            UpdateFields();
            CalculateSyncIndicator();
        }

        public enum DisplayType
        {
            AwaitingIncident,
            NoReadPermission,
            Standard
        }

        /// <summary>
        /// The null check comes first because HasReadPermissions cannot be read from a null record;
        /// UpdateFields raises a change for Display, since permissions may change along with the
        /// record.
        /// </summary>
        public DisplayType Display
        {
            get
            {
                if (_incidentRecord == null)
                {
                    return DisplayType.AwaitingIncident;
                }
                if (!_incidentRecord.HasReadPermissions)
                {
                    return DisplayType.NoReadPermission;
                }
                return DisplayType.Standard;
            }
        }

        private void HookRecord()
        {
            if (_incidentRecord == null)
            {
                return;
            }

            _incidentRecord.ValueChanged += IncidentRecordOnValueChanged;

            // Only an editable record with a non-null Form has a sync summary to listen to; every
            // other record gets Synced in CalculateSyncIndicator.
            if (_incidentRecord is IEditableIncidentRecord form && form.Form != null)
            {
                form.Form.SyncStatusSummary.RegisterForStateChange(this);
            }
        }

        private void UnhookRecord()
        {
            if (_incidentRecord == null)
            {
                return;
            }

            _incidentRecord.ValueChanged -= IncidentRecordOnValueChanged;

            // Uses the same condition as HookRecord, so it unregisters exactly what was registered
            // as long as Form is still the same object.
            if (_incidentRecord is IEditableIncidentRecord form && form.Form != null)
            {
                form.Form.SyncStatusSummary.UnRegisterForStateChange(this);
            }
        }

        public void OnSyncStatusChanged(ISyncStatusSummary item)
        {
            // Recalculation is queued on the UI dispatch service rather than run inline, so
            // SyncIndicator and its notifications are always set through the dispatcher.
            _uiContext.DispatchService.InvokeAsync(CalculateSyncIndicator);
        }

        private void CalculateSyncIndicator()
        {
            if (_incidentRecord is not IEditableIncidentRecord form || form.Form == null)
            {
                SyncIndicator = SyncStatus.Synced;
                return;
            }

            SyncIndicator = form.Form.SyncStatusSummary.SyncStatus;
        }

        private void IncidentRecordOnValueChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(UpdateFields);
        }

        public IIncidentRecord IncidentRecord => _incidentRecord;

        public SyncStatus SyncIndicator
        {
            get => _syncIndicator;
            private set
            {
                // The visibility notification and SyncIndicatorUpdated are raised only when
                // SetPropertyAndLog returns true, so repeating the same status raises neither.
                if (SetPropertyAndLog(ref _syncIndicator, value))
                {
                    RaisePropertyChanged(nameof(IsSyncIndicatorVisible));
                    SyncIndicatorUpdated?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Hidden only for Synced, which is also the status every record without an editable form
        /// receives.
        /// </summary>
        public bool IsSyncIndicatorVisible => _syncIndicator != SyncStatus.Synced;

        public string CaseNumber { get; private set; }
        public string IncidentNumber { get; private set; }
        public string FormLabel { get; }
        public string SearchText { get; }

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

        public DateTimeOffset? SortDateTime
        {
            get => _sortDateTime;
            private set => SetProperty(ref _sortDateTime, value);
        }

        public string SortDateTimeDisplay
        {
            get => _sortDateTimeDisplay;
            private set => SetProperty(ref _sortDateTimeDisplay, value);
        }

        public string SortDateTimeFormat
        {
            get => _sortDateTimeFormat;
            private set => SetProperty(ref _sortDateTimeFormat, value);
        }

        public string Location
        {
            get => _location;
            private set => SetProperty(ref _location, value);
        }

        public string IncidentDetails
        {
            get => _incidentDetails;
            private set => SetProperty(ref _incidentDetails, value);
        }

        /// <summary>
        /// ValuesUpdated fires after every field is assigned, so listeners read a complete set; it
        /// fires on each call even when no value changed.
        /// </summary>
        private void UpdateFields()
        {
            CaseNumber = IncidentRecord?.CaseNumber.FormatCaseNumber();
            IncidentNumber = IncidentRecord?.IncidentNumber;
            RaisePropertyChanged(nameof(CaseNumber));
            RaisePropertyChanged(nameof(IncidentNumber));
            Nature = IncidentRecord?.Nature;
            AllOfficers = ToSeparatedListString(GetAllOfficers());
            UpdateSortDateTime();
            Location = IncidentRecord?.Location;
            // Blank parts are dropped: Nature "Theft" with a null Location gives just "Theft", and
            // both blank gives null.
            IncidentDetails = ToSeparatedListString(IncidentRecord?.Nature, IncidentRecord?.Location);
            ValuesUpdated?.Invoke(this, EventArgs.Empty);
            RaisePropertyChanged(nameof(Display));
        }

        /// <summary>
        /// The first non-null time wins in the order assigned, reported (CfsDateTime), created. For
        /// example, with AssignedDateTime null and CfsDateTime set, the reported time is used with
        /// the Records_ReportedTime label. If all three are null, both the time and its label
        /// become null.
        /// </summary>
        private void UpdateSortDateTime()
        {
            if (IncidentRecord?.AssignedDateTime != null)
            {
                SortDateTime = IncidentRecord?.AssignedDateTime;
                SortDateTimeFormat = Resources.Records_AssignedTime;
            }
            else if (IncidentRecord?.CfsDateTime != null)
            {
                SortDateTime = IncidentRecord?.CfsDateTime;
                SortDateTimeFormat = Resources.Records_ReportedTime;
            }
            else if (IncidentRecord?.CreationTime != null)
            {
                SortDateTime = IncidentRecord?.CreationTime;
                SortDateTimeFormat = Resources.Records_CreatedTime;
            }
            else
            {
                SortDateTime = null;
                SortDateTimeFormat = null;
            }
            // Derived after the choice above, so the displayed text always matches SortDateTime
            // and is null when no time exists.
            SortDateTimeDisplay = SortDateTime?.ToTimestampDisplayValue();
        }

        /// <summary>
        /// Puts the primary officer first, followed by the responding officers. For example,
        /// primary "A" with responding ["B","C"] gives ["A","B","C"]. A name that appears as both
        /// primary and responding is listed twice, because no duplicates are removed.
        /// </summary>
        private List<string> GetAllOfficers()
        {
            string primaryOfficer = IncidentRecord?.PrimaryOfficer;
            List<string> officers = (IncidentRecord?.RespondingOfficers).ToNonNull().ToList();

            if (!string.IsNullOrWhiteSpace(primaryOfficer))
            {
                officers.Insert(0, primaryOfficer);
            }

            return officers;
        }
        /// <summary>
        /// Drops null and whitespace entries and returns null instead of an empty string when
        /// nothing is left; for example, ["", "B"] gives "B".
        /// </summary>
        private static string ToSeparatedListString(IReadOnlyCollection<string> values)
        {
            if (values is null || !values.Any(x => !string.IsNullOrWhiteSpace(x)))
            {
                return null;
            }

            return string.Join(Resources.Records_FieldSeparator, values.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x));
        }

        /// <summary>
        /// Applies the same rules as the collection overload to separately passed fields.
        /// </summary>
        private static string ToSeparatedListString(params string[] values)
        {
            if (values is null || !values.Any(x => !string.IsNullOrWhiteSpace(x)))
            {
                return null;
            }

            return string.Join(Resources.Records_FieldSeparator, values.Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => x));
        }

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

            // This resolves to the static object.Equals, so two null records count as equal;
            // otherwise the record's own Equals decides.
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

            // An exact type match is required, so an instance of a derived type never equals an
            // instance of this type.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((IncidentRecordViewModel)obj);
        }

        public override int GetHashCode()
        {
            // Hashes the same record that Equals compares, with 0 for a null record, so equal view
            // models always share a hash.
            return IncidentRecord?.GetHashCode() ?? 0;
        }

        /// <summary>
        /// Removes both subscriptions; after this call, later record or sync changes no longer
        /// reach this view model.
        /// </summary>
        public void Destroy()
        {
            UnhookRecord();
        }
    }
}
