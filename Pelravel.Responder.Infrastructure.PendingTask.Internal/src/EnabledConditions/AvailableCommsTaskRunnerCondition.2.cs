/*
 * Tracks whether comms are available: the constructor subscribes to status changes, and
 * IsConditionMet is true only while the status equals CommsStatus.Available.
 */
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.EnabledConditions;

public class AvailableCommsTaskRunnerCondition : BaseTaskRunnerCondition
{
    public AvailableCommsTaskRunnerCondition(ICommsStatusManager commsStatusManager)
    {
        commsStatusManager.StatusChanged += OnCommsStatusChanged;
        // Seeds the condition from the current status, since the event only reports later changes.
        UpdateEnabled(commsStatusManager.Status);
    }

    private void OnCommsStatusChanged(object i, CommsStatusChange e)
    {
        UpdateEnabled(e.NewStatus);
    }

    private void UpdateEnabled(CommsStatus status)
    {
        IsConditionMet = CalculateEnabled(status);
    }

    private bool CalculateEnabled(CommsStatus status)
    {
        return status == CommsStatus.Available;
    }

    public override bool ValidForConfig(BasePendingTaskRunnerConfig config)
    {
        return config.RequireAvailableComms;
    }
}
