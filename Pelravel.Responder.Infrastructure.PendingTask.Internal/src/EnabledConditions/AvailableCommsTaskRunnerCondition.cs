/*
 * Enable condition that holds only while the comms status is Connected. It recomputes
 * on every status change and relies on the base class to raise ConditionChanged only when the
 * result flips.
 */
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.EnabledConditions
{
    public class AvailableCommsTaskRunnerCondition
        : BaseTaskRunnerCondition
    {
        private readonly ICommsStatusManager _commsStatusManager;

        public AvailableCommsTaskRunnerCondition(ICommsStatusManager commsStatusManager)
        {
            _commsStatusManager = commsStatusManager;
            // Subscribed before the initial Recalculate, so the value is current from construction
            // onward.
            commsStatusManager.StatusChanged += OnCommsStatusChanged;
            Recalculate();
        }

        private void OnCommsStatusChanged(object? sender, CommsStatusChange e)
        {
            Recalculate();
        }

        protected override bool CalculateIsConditionMetUnsafe()
        {
            return _commsStatusManager.Status == CommsStatus.Connected;
        }

        public override bool ValidForConfig(BasePendingTaskRunnerConfig config)
        {
            return config.RequireAvailableComms;
        }
    }
}
