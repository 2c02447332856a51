/*
 * Immutable snapshot of a task's state with value equality, which BasePendingTask uses to decide
 * whether an update raises StateChanged. All stored values are set once in the constructor. The
 * two success flags are computed from FailureCount, so Equals and the hash leave them out.
 */
using System;

namespace Pelravel.Responder.Infrastructure.PendingTask.PendingTask
{
    public class PendingTaskState: IPendingTaskState
    {
        public bool IsObsolete { get; }
        public bool IsPending { get; }
        public bool IsExecuting { get; }
        public int FailureCount { get; }
        /// <summary>
        /// For a non-negative count exactly one of the two flags is true: FailureCount 0 gives
        /// IsSucceeding, and 3 gives IsFailing.
        /// </summary>
        public bool IsSucceeding => FailureCount == 0;
        public bool IsFailing => FailureCount > 0;
        public SchedulePriority Priority { get; }
        public DateTime? LastExecutionStarted { get; }
        public DateTime? LastExecutionCompleted { get; }

        public PendingTaskState(
            bool isObsolete,
            bool isPending,
            bool isExecuting,
            int failureCount,
            SchedulePriority priority,
            DateTime? lastExecutionStarted,
            DateTime? lastExecutionCompleted)
        {
            IsObsolete = isObsolete;
            IsPending = isPending;
            IsExecuting = isExecuting;
            FailureCount = failureCount;
            Priority = priority;
            LastExecutionStarted = lastExecutionStarted;
            LastExecutionCompleted = lastExecutionCompleted;
        }

        /// <summary>
        /// Compares all seven stored values; the nullable DateTime comparison is true when both are
        /// null or both hold the same time.
        /// </summary>
        protected bool Equals(PendingTaskState other)
        {
            return IsObsolete == other.IsObsolete
                && IsPending == other.IsPending
                && IsExecuting == other.IsExecuting
                && FailureCount == other.FailureCount
                && Priority == other.Priority
                && LastExecutionStarted == other.LastExecutionStarted
                && LastExecutionCompleted == other.LastExecutionCompleted;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type check, so an instance of a derived class never equals a plain
            // PendingTaskState with the same values.
            if (obj.GetType() != GetType()) return false;
            return Equals((PendingTaskState)obj);
        }

        public override int GetHashCode()
        {
            // Multiply-and-XOR over the same seven values that Equals uses, so equal states hash
            // equally; unchecked lets the multiplications wrap instead of throwing.
            unchecked
            {
                var hashCode = IsObsolete.GetHashCode();
                hashCode = (hashCode * 397) ^ IsPending.GetHashCode();
                hashCode = (hashCode * 397) ^ IsExecuting.GetHashCode();
                hashCode = (hashCode * 397) ^ FailureCount;
                hashCode = (hashCode * 397) ^ Priority.GetHashCode();
                hashCode = (hashCode * 397) ^ LastExecutionStarted.GetHashCode();
                hashCode = (hashCode * 397) ^ LastExecutionCompleted.GetHashCode();
                return hashCode;
            }
        }

        /// <summary>
        /// Includes the two derived flags that Equals ignores.
        /// </summary>
        public override string ToString()
        {
            return 
                $"{nameof(IsObsolete)}: {IsObsolete}, "
                + $"{nameof(IsPending)}: {IsPending}, "
                + $"{nameof(IsExecuting)}: {IsExecuting}, "
                + $"{nameof(FailureCount)}: {FailureCount}, "
                + $"{nameof(IsSucceeding)}: {IsSucceeding}, "
                + $"{nameof(IsFailing)}: {IsFailing}, "
                + $"{nameof(Priority)}: {Priority}, "
                + $"{nameof(LastExecutionStarted)}: {LastExecutionStarted}, "
                + $"{nameof(LastExecutionCompleted)}: {LastExecutionCompleted}";
        }
    }
}
