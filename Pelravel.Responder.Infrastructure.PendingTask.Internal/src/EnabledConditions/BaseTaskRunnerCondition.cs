/*
 * Shared state for enable conditions. Subclasses supply the calculation, and Recalculate stores
 * the result under a lock, notifying listeners only when it differs from the previous value, which
 * starts out false.
 */
using System;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.EnabledConditions
{
    public abstract class BaseTaskRunnerCondition : ITaskRunnerEnableCondition
    {
        public event EventHandler? ConditionChanged;

        private bool _isConditionMet;
        private readonly object _lock = new object();

        public bool IsConditionMet
        {
            get
            {
                lock (_lock)
                {
                    return _isConditionMet;
                }
            }
        }

        protected abstract bool CalculateIsConditionMetUnsafe();

        protected void Recalculate()
        {
            bool changed;
            lock (_lock)
            {
                var wasEnabled = _isConditionMet;
                // Runs with the lock held. A true result during a subclass constructor raises the
                // event before any listener can be attached.
                var isEnabled = CalculateIsConditionMetUnsafe();
                changed = wasEnabled != isEnabled;
                _isConditionMet = isEnabled;
            }

            // The event is raised after the lock is released, so listener code, which reads
            // IsConditionMet and may take its own locks, runs without this lock held.
            if (changed)
            {
                ConditionChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public abstract bool ValidForConfig(BasePendingTaskRunnerConfig config);
    }
}
