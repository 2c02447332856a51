/*
 * Tracks all incident records that share one case number, kept sorted so that the first record is
 * the primary one, plus counters that decide whether the case is still needed. Add and Remove
 * change the set under a lock and, if the primary changed, move the FormStateChanged subscription
 * to the new primary. They then raise CollectionChanged and, if needed, PrimaryIdentityChanged
 * outside the lock. A separate pending-new-reference count calls ConflictResolved on every record
 * when it drops back to zero. IsRequired holds while the case is referenced or non-empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.Event;
using Pelravel.Responder.Records.Services.Internal.Logging;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Records.Services.Internal.Model.IncidentRecord
{
    public class CaseIncidentRecords : ICaseIncidentRecords
    {
        private readonly Microsoft.Extensions.Logging.ILogger _logger;
        /// <summary>
        /// Guards the set and both counters; events are raised after it is released.
        /// </summary>
        private readonly object _lock = new object();

        /// <summary>
        /// Ordered by s_recordComparer, which also decides duplicates: two distinct records
        /// comparing as 0 count as one element, so the second Add is ignored.
        /// </summary>
        private readonly SortedSet<IEditableIncidentRecord> _records =
            new SortedSet<IEditableIncidentRecord>(s_recordComparer);

        private readonly string _caseNumber;
        private int _referenceCount;
        /// <summary>
        /// Counted apart from _referenceCount and has no effect on IsReferenced.
        /// </summary>
        private int _pendingNewReferenceCount;

        public CaseIncidentRecords(Microsoft.Extensions.Logging.ILogger logger, string caseNumber)
        {
            _logger            = logger;
            _caseNumber = caseNumber;
        }

        public event EventHandler PrimaryIdentityChanged;

        public event EventHandler PrimaryStateChanged;

        public event EventHandler CollectionChanged;

        public string CaseNumber => _caseNumber;

        public IEditableIncidentRecord PrimaryRecord
        {
            get
            {
                lock (_lock)
                {
                    return PrimaryRecordUnsafe;
                }
            }
        }

        /// <summary>
        /// First in sort order, or null when empty; callers must hold _lock.
        /// </summary>
        private IEditableIncidentRecord PrimaryRecordUnsafe => _records.FirstOrDefault();

        private List<string> RecordIdsUnsafe => _records.Select(r => r.FormClientId).ToList();

        public IEditableIncidentRecord GetRecordByFormClientId(string formClientId)
        {
            lock (_lock)
            {
                return _records.FirstOrDefault(r => Equals(formClientId, r.FormClientId));
            }
        }

        public void Add(IEditableIncidentRecord record)
        {
            Update(records => records.Add(record), record, "add record");
        }

        public void Remove(IEditableIncidentRecord record)
        {
            Update(records => records.Remove(record), record, "remove record");
        }

        private void Update(Action<SortedSet<IEditableIncidentRecord>> update, IEditableIncidentRecord updateRecord, string updateDescription)
        {
            using (_logger.NewScope(scope => scope.IncidentRecordClientId(updateRecord.FormClientId).AddProperty("updateDescription", updateDescription).CaseNumber(_caseNumber)))
            {
                bool primaryChanged;
                lock (_lock)
                {
                    IEditableIncidentRecord oldPrimary = PrimaryRecordUnsafe;
                    List<string> oldRecordId = RecordIdsUnsafe;

                    update(_records);
                    IEditableIncidentRecord newPrimary = PrimaryRecordUnsafe;
                    List<string> newRecordIds = RecordIdsUnsafe;

                    // Judged by reference, so swapping the primary for a different object counts
                    // as a change even if it is equal.
                    primaryChanged = !ReferenceEquals(oldPrimary, newPrimary);
                    if (primaryChanged)
                    {
                        if (oldPrimary != null)
                        {
                            // The subscription follows the primary, so PrimaryStateChanged reports
                            // state changes of the current primary only.
                            oldPrimary.FormStateChanged -= OnPrimaryFormStateChange;
                        }

                        if (newPrimary != null)
                        {
                            newPrimary.FormStateChanged += OnPrimaryFormStateChange;
                        }
                    }

                    _logger.LogInformation("Updated records for case: primaryChanged: {primaryChanged} - {oldRecordIds} -> {newRecordIds}", primaryChanged, oldRecordId, newRecordIds);
                }

                // Raised on every Add or Remove, even when the set did not change, e.g. adding a
                // record already present.
                CollectionChanged?.Invoke(this, EventArgs.Empty);
                if (primaryChanged)
                {
                    PrimaryIdentityChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private void OnPrimaryFormStateChange(IEditableIncidentRecord record)
        {
            PrimaryStateChanged?.Invoke(this, EventArgs.Empty);
        }

        public void AddReference()
        {
            using (_logger.NewScope(scope => scope.CaseNumber(_caseNumber)))
            {
                lock (_lock)
                {
                    int oldCount = _referenceCount;
                    _referenceCount++;
                    _logger.LogInformation("Add case reference - reference count:  {oldReferenceCount} -> {newReferenceCount}", oldCount, _referenceCount);
                }
            }
        }

        public void RemoveReference()
        {
            using (_logger.NewScope(scope => scope.CaseNumber(_caseNumber)))
            {
                lock (_lock)
                {
                    int oldCount = _referenceCount;
                    // There is no floor at zero: an extra call makes the count negative, and
                    // IsReferenced stays false until it climbs above zero again.
                    _referenceCount--;
                    _logger.LogInformation("Remove case reference - reference count:  {oldReferenceCount} -> {newReferenceCount}", oldCount, _referenceCount);
                }
            }
        }

        public void AddPendingNewReference()
        {
            using (_logger.NewScope(scope => scope.CaseNumber(_caseNumber)))
            {
                lock (_lock)
                {
                    int oldCount = _pendingNewReferenceCount;
                    _pendingNewReferenceCount++;
                    _logger.LogInformation("Adding case pending new reference - reference count:  {oldReferenceCount} -> {newReferenceCount}", oldCount, _pendingNewReferenceCount);
                }
            }
        }

        public void RemovePendingNewReference()
        {
            using (_logger.NewScope(scope => scope.CaseNumber(_caseNumber)))
            {
                List<IEditableIncidentRecord> recordsToResolve;
                lock (_lock)
                {
                    int oldCount = _pendingNewReferenceCount;
                    _pendingNewReferenceCount--;

                    // Only the call that brings the count to exactly zero takes a snapshot; e.g.
                    // 2→1 resolves nothing, 1→0 resolves every record present.
                    recordsToResolve = _pendingNewReferenceCount == 0 ? _records.ToList() : new List<IEditableIncidentRecord>();
                    _logger.LogInformation("Remove case pending new reference - reference count:  {oldReferenceCount} -> {newReferenceCount} - recordsToResolve: {recordsToResolve}", oldCount, _pendingNewReferenceCount, recordsToResolve.Select(record => record.FormClientId).ToList());
                }

                // Runs outside the lock on the snapshot, so records added meanwhile are not
                // included.
                recordsToResolve.ForEach(record => record.ConflictResolved());
            }
        }

        public bool IsReferenced()
        {
            lock (_lock)
            {
                return _referenceCount > 0;
            }
        }

        public bool IsEmpty()
        {
            lock (_lock)
            {
                return !_records.Any();
            }
        }

        public bool IsRequired()
        {
            lock (_lock)
            {
                // IsReferenced and IsEmpty take _lock again; C# monitors are reentrant, so this
                // nests on the same thread.
                return IsReferenced() || !IsEmpty();
            }
        }

        private class RecordComparer : Comparer<IEditableIncidentRecord>
        {
            public override int Compare(IEditableIncidentRecord x, IEditableIncidentRecord y)
            {
                if (ReferenceEquals(x, y))
                {
                    return 0;
                }

                // Null sorts before any record.
                if (x == null)
                {
                    return -1;
                }

                if (y == null)
                {
                    return 1;
                }

                return CompareNonNull(x, y);
            }

            private int CompareNonNull(IEditableIncidentRecord x, IEditableIncidentRecord y)
            {
                // Priority 0 for records not created locally and 1 for local ones, so records from
                // the server sort first.
                int primaryC = GetPriority(x).CompareTo(GetPriority(y));
                if (primaryC != 0)
                {
                    return primaryC;
                }

                // Negated so later creation times come first; Nullable.Compare puts null below any
                // value, so after negation records without a creation time sort last.
                int timeC = -Nullable.Compare(x.CreationTime, y.CreationTime);
                if (timeC != 0)
                {
                    return timeC;
                }

                // Ordinal client id comparison breaks any remaining tie; records equal here too
                // are treated by the set as one element.
                return string.CompareOrdinal(x.FormClientId, y.FormClientId);
            }

            private int GetPriority(IEditableIncidentRecord record)
            {
                return record.IsCreatedLocally ? 1 : 0;
            }
        }

        private static readonly IComparer<IEditableIncidentRecord> s_recordComparer = new RecordComparer();
    }
}
