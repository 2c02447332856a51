/*
 * Immutable snapshot of a pending task's state: every stored value is set once in the constructor
 * and exposed through getter-only properties, so a different state means a new instance. Equality
 * and hashing cover the seven stored values, so two snapshots with the same content compare equal
 * and hash alike.
 */
using System;

namespace Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

public class PendingTaskState : IPendingTaskState
{
    public PendingTaskState(bool isObsolete, bool isPending, bool isExecuting, int failureCount, int priority,
        DateTime? lastExecutionStarted, DateTime? lastExecutionCompleted)
    {
        IsObsolete = isObsolete;
        IsPending = isPending;
        IsExecuting = isExecuting;
        FailureCount = failureCount;
        Priority = priority;
        LastExecutionStarted = lastExecutionStarted;
        LastExecutionCompleted = lastExecutionCompleted;
    }

    public bool IsObsolete { get; }
    public bool IsPending { get; }
    public bool IsExecuting { get; }
    public int FailureCount { get; }
    /// <summary>
    /// Computed from FailureCount rather than stored, so at most one of IsSucceeding and IsFailing
    /// holds: 0 gives succeeding, 2 gives failing, and a negative count makes both false.
    /// </summary>
    public bool IsSucceeding => FailureCount == 0;
    public bool IsFailing => FailureCount > 0;
    public int Priority { get; }
    public DateTime? LastExecutionStarted { get; }
    public DateTime? LastExecutionCompleted { get; }

    /// <summary>
    /// Compares only the seven stored values, since IsSucceeding and IsFailing follow from
    /// FailureCount; the nullable DateTime comparisons are true when both sides are null.
    /// </summary>
    protected bool Equals(PendingTaskState other)
    {
        return IsObsolete == other.IsObsolete && IsPending == other.IsPending && IsExecuting == other.IsExecuting &&
               FailureCount == other.FailureCount && Priority == other.Priority &&
               LastExecutionStarted == other.LastExecutionStarted &&
               LastExecutionCompleted == other.LastExecutionCompleted;
    }

    public override bool Equals(object obj)
    {
        if (obj is null)
            return false;
        if (ReferenceEquals(this, obj))
            return true;
        // Requires the exact same runtime type, so a subclass instance never equals a base
        // instance even when every value matches, which keeps Equals symmetric.
        if (obj.GetType() != GetType())
            return false;
        return Equals((PendingTaskState)obj);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            // Folds in each value that Equals compares, multiplying by 397 and XORing; unchecked
            // lets overflow wrap instead of throwing, and equal snapshots always produce equal
            // hashes.
            var hashCode = IsObsolete.GetHashCode();
            hashCode = (hashCode * 397) ^ IsPending.GetHashCode();
            hashCode = (hashCode * 397) ^ IsExecuting.GetHashCode();
            hashCode = (hashCode * 397) ^ FailureCount;
            hashCode = (hashCode * 397) ^ Priority;
            hashCode = (hashCode * 397) ^ LastExecutionStarted.GetHashCode();
            hashCode = (hashCode * 397) ^ LastExecutionCompleted.GetHashCode();
            return hashCode;
        }
    }

    /// <summary>
    /// Lists stored and derived values by name, for example "IsObsolete: False, IsPending: True,
    /// ...".
    /// </summary>
    public override string ToString() =>
        $"{nameof(IsObsolete)}: {IsObsolete}, {nameof(IsPending)}: {IsPending}, {nameof(IsExecuting)}: {IsExecuting}, {nameof(FailureCount)}: {FailureCount}, {nameof(IsSucceeding)}: {IsSucceeding}, {nameof(IsFailing)}: {IsFailing}, {nameof(Priority)}: {Priority}, {nameof(LastExecutionStarted)}: {LastExecutionStarted}, {nameof(LastExecutionCompleted)}: {LastExecutionCompleted}";
}
