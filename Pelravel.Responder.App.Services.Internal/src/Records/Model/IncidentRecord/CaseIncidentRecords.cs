/*
 * Gathers every incident record for one case number, kept sorted so the first record is the
 * primary one shown. Add and Remove go through Update, which, under a lock, compares the primary
 * before and after the change and moves the form-state listener to the new primary. It then raises
 * CollectionChanged and, if the primary changed, PrimaryIdentityChanged outside the lock. Two
 * counters track the users and the pending new-case flows that hold the case, and IsRequired
 * reports whether the case must be kept.
 */
namespace Pelravel.Responder.App.Services.Internal.Records.Model.IncidentRecord;

using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Logging;
using Microsoft.Extensions.Logging;

public class CaseIncidentRecords : ICaseIncidentRecords
{
    private readonly ILogger _logger;
    private readonly String _caseNumber;

    private readonly Object _lock = new();

    // Selects the most relevant record for a case when multiple exist
    private static readonly IComparer<IEditableIncidentRecord> s_recordComparer = new RecordComparer();

    /// <summary>
    /// Orders server records before locally created ones, then newer before older. For example, a
    /// server record from yesterday sorts ahead of a local record from today, and a record with no
    /// creation time sorts after one that has a time, because the negated Nullable.Compare places
    /// null last.
    /// </summary>
    private class RecordComparer : Comparer<IEditableIncidentRecord>
    {
        public override Int32 Compare(IEditableIncidentRecord? x, IEditableIncidentRecord? y)
        {
            if (ReferenceEquals(x, y))
                return 0;

            if (x is null)
                return -1;
            if (y is null)
                return 1;

            // SortedSet treats a zero result as the same element, so two records with the same
            // origin and creation time are ordered by their form client ids.
            return CompareNonNull(x, y);
        }

        private Int32 CompareNonNull(IEditableIncidentRecord x, IEditableIncidentRecord y)
        {
            // Prefer server records
            var priorityComparison = GetPriority(x).CompareTo(GetPriority(y));
            if (priorityComparison != 0)
                return priorityComparison;
            // Prefer newer records
            var timeComparison = -Nullable.Compare(x.CreationTime, y.CreationTime);
            return timeComparison != 0 ? timeComparison : String.CompareOrdinal(x.FormClientId, y.FormClientId);
        }

        private Int32 GetPriority(IEditableIncidentRecord record)
        {
            return record.IsCreatedLocally ? 1 : 0;
        }
    }

    public CaseIncidentRecords(
        ILogger logger,
        String caseNumber)
    {
        _logger = logger;
        _caseNumber = caseNumber;
    }

    public event EventHandler? PrimaryIdentityChanged;
    public event EventHandler? PrimaryStateChanged;
    public event EventHandler? CollectionChanged;

    public String CaseNumber => _caseNumber;

    private readonly SortedSet<IEditableIncidentRecord> _records = new(s_recordComparer);

    public IEditableIncidentRecord? PrimaryRecord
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
    /// Must be read while holding _lock; the set's first element is the primary, or null when the
    /// set is empty.
    /// </summary>
    private IEditableIncidentRecord? PrimaryRecordUnsafe => _records.FirstOrDefault();

    private List<String?> RecordIdsUnsafe => _records.Select(record => record.FormClientId).ToList();

    public IEditableIncidentRecord? GetRecordByFormClientId(String formClientId)
    {
        // Linear scan over the set, matching by client id with null-aware Equals.
        lock (_lock)
            return _records.FirstOrDefault(r => Equals(formClientId, r.FormClientId));
    }

    public void Add(IEditableIncidentRecord record)
    {
        Update(records => records.Add(record), record, "add record");
    }

    public void Remove(IEditableIncidentRecord record)
    {
        Update(records => records.Remove(record), record, "remove record");
    }

    private void Update(Action<SortedSet<IEditableIncidentRecord>> update, IEditableIncidentRecord updateRecord, String updateDescription)
    {
        using var _ = _logger.NewScope(
            scope => scope.IncidentRecordClientId(updateRecord.FormClientId)
                .AddProperty("updateDescription", updateDescription)
                .CaseNumber(_caseNumber),
            ensureTraceId: true);

        Boolean primaryChanged;
        lock (_lock)
        {
            var oldPrimary = PrimaryRecordUnsafe;
            var oldRecordIds = RecordIdsUnsafe;
            // Snapshots are taken before and after the mutation, so the primary-change check and
            // the id lists in the log line come from one consistent view.
            update(_records);
            var newPrimary = PrimaryRecordUnsafe;
            var newRecordIds = RecordIdsUnsafe;

            // There can be multiple form records when a worker offline creates a new case. Each form represents a version that forms a conflict. Need to know
            // when the FormState was changed to Synced so this case can be resolved.
            // Replace the primary record state change to a new listener. The new primary will be reported as a change to consumers if needed.
            primaryChanged = !ReferenceEquals(oldPrimary, newPrimary);
            // Only the current primary is subscribed to FormStateChanged, so PrimaryStateChanged
            // reflects just that record.
            if (primaryChanged)
            {
                oldPrimary?.FormStateChanged -= OnPrimaryFormStateChange;
                newPrimary?.FormStateChanged += OnPrimaryFormStateChange;
            }
            _logger.LogInformation("Updated records for case: primaryChanged: {primaryChanged} - {oldRecordIds} -> {newRecordIds}", primaryChanged, oldRecordIds, newRecordIds);
        }

        // Events are raised after the lock is released, so handlers can call back into this object
        // without the lock still being held.
        CollectionChanged?.Invoke(this, EventArgs.Empty);
        if (primaryChanged)
            PrimaryIdentityChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnPrimaryFormStateChange(IEditableIncidentRecord record)
    {
        PrimaryStateChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Count of active users of the case; IsReferenced is true while it is above zero.
    /// </summary>
    private Int32 _referenceCount = 0;
    /// <summary>
    /// Count of pending new-case flows; when it returns to exactly zero, every record is told its
    /// conflict is resolved.
    /// </summary>
    private Int32 _pendingNewReferenceCount = 0;

    public void AddReference()
    {
        using var _ = _logger.NewScope(scope => scope.CaseNumber(_caseNumber), ensureTraceId: true);
        lock (_lock)
        {
            var oldReferenceCount = _referenceCount;
            _referenceCount++;
            _logger.LogInformation("Add case reference - reference count:  {oldReferenceCount} -> {newReferenceCount}", oldReferenceCount, _referenceCount);
        }
    }

    public void RemoveReference()
    {
        using var _ = _logger.NewScope(scope => scope.CaseNumber(_caseNumber), ensureTraceId: true);
        lock (_lock)
        {
            var oldReferenceCount = _referenceCount;
            _referenceCount--;
            _logger.LogInformation("Remove case reference - reference count:  {oldReferenceCount} -> {newReferenceCount}", oldReferenceCount, _referenceCount);
        }
    }
    public void AddPendingNewReference()
    {
        using var _ = _logger.NewScope(scope => scope.CaseNumber(_caseNumber), ensureTraceId: true);
        lock (_lock)
        {
            var oldReferenceCount = _pendingNewReferenceCount;
            _pendingNewReferenceCount++;
            _logger.LogInformation("Adding case pending new reference - reference count:  {oldReferenceCount} -> {newReferenceCount}", oldReferenceCount,
                _pendingNewReferenceCount);
        }
    }

    public void RemovePendingNewReference()
    {
        using var _ = _logger.NewScope(scope => scope.CaseNumber(_caseNumber), ensureTraceId: true);
        List<IEditableIncidentRecord> recordsToResolve;
        lock (_lock)
        {
            var oldReferenceCount = _pendingNewReferenceCount;
            _pendingNewReferenceCount--;
            // Records are only collected when the count lands on zero. With two pending
            // references, the first removal leaves 1 and resolves nothing; the second reaches 0
            // and resolves every record.
            recordsToResolve = _pendingNewReferenceCount == 0 ? _records.ToList() : new ();
            _logger.LogInformation(
                "Remove case pending new reference - reference count:  {oldReferenceCount} -> {newReferenceCount} - recordsToResolve: {recordsToResolve}", oldReferenceCount,
                _pendingNewReferenceCount, recordsToResolve.Select(record => record.FormClientId).ToList());
        }
        // ConflictResolved is called outside the lock on a copied list, so anything it triggers
        // cannot change the set during the iteration.
        recordsToResolve.ForEach(record => record.ConflictResolved());
    }

    public Boolean IsReferenced()
    {
        lock (_lock) return _referenceCount > 0;
    }

    public Boolean IsEmpty()
    {
        lock (_lock) return !_records.Any();
    }

    public Boolean IsRequired()
    {
        // Monitor locks are reentrant, so the nested locks in IsReferenced and IsEmpty do not
        // block. The case is required while it is referenced or holds any record.
        lock (_lock) return IsReferenced() || !IsEmpty();
    }
}
