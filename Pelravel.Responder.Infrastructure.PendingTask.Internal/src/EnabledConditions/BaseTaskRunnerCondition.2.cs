/*
 * Holds a task runner condition flag that subclasses set through the protected setter;
 * ConditionChanged is raised only when the value actually changes, so setting the same value again
 * raises nothing.
 */
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.EnabledConditions;

public abstract class BaseTaskRunnerCondition : ITaskRunnerEnableCondition
{
    private bool _isConditionMet;

    public bool IsConditionMet
    {
        get => _isConditionMet;
        protected set
        {
            if (_isConditionMet != value)
            {
                _isConditionMet = value;
                ConditionChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    public abstract bool ValidForConfig(BasePendingTaskRunnerConfig config);
    public event EventHandler ConditionChanged;
}
