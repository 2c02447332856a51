/*
 * Enable condition tied to the session lifecycle. It is unmet on construction, met once
 * LoadingComplete is called, and unmet again after SessionEnded.
 */
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.EnabledConditions
{
    public class SessionStartedTaskRunnerCondition
        : BaseTaskRunnerCondition, ISessionAware
    {
        private bool _inSession;
        
        public SessionStartedTaskRunnerCondition()
        {
        }

        public override bool ValidForConfig(BasePendingTaskRunnerConfig config)
        {
            return config.RequireSessionStarted;
        }

        public void LoadingComplete()
        {
            // Recalculate raises ConditionChanged only if the value actually flips, so repeated
            // calls cause no extra notifications.
            _inSession = true;
            Recalculate();
        }

        public void SessionEnded()
        {
            _inSession = false;
            Recalculate();
        }

        protected override bool CalculateIsConditionMetUnsafe()
        {
            return _inSession;
        }
    }
}
