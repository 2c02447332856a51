/*
 * Enables runners whose config requires an available network. It combines the comms status with
 * the current network connection. It computes the result once in the constructor and again on each
 * change event from either source, and writes it to IsConditionMet.
 */
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.EnabledConditions;

public class AvailableNetworkTaskRunnerCondition : BaseTaskRunnerCondition
{
    private readonly ICommsStatusManager _commsStatusManager;
    private readonly INetworkInfoService _networkInfoService;

    public AvailableNetworkTaskRunnerCondition(ICommsStatusManager commsStatusManager, INetworkInfoService networkInfoService)
    {
        _commsStatusManager = commsStatusManager;
        _networkInfoService = networkInfoService;
        commsStatusManager.StatusChanged += CommsStatusManagerOnCommsStatusChanged;
        networkInfoService.ConnectionChanged += NetworkInfoServiceOnConnectionChanged;
        // Sets IsConditionMet at construction, so the value holds before any event fires.
        UpdateEnabled(commsStatusManager.Status, networkInfoService.CurrentConnection);
    }

    private void NetworkInfoServiceOnConnectionChanged(object sender, EventArgs e)
    {
        UpdateEnabled(
            _commsStatusManager.Status,
            _networkInfoService.CurrentConnection
        );
    }

    private void CommsStatusManagerOnCommsStatusChanged(object i, CommsStatusChange e)
    {
        // Takes the status carried by the event instead of reading it again from the manager.
        UpdateEnabled(
            e.NewStatus,
            _networkInfoService.CurrentConnection
        );
    }

    private void UpdateEnabled(CommsStatus status, INetworkConnectionInfo connectionInfo)
    {
        IsConditionMet = CalculateEnabled(status, connectionInfo);
    }

    private bool CalculateEnabled(CommsStatus status, INetworkConnectionInfo connectionInfo)
    {
        // Available is enough whatever the connection. WaitingForNetwork counts only while
        // connected, and every other status gives false. For example, WaitingForNetwork with
        // IsConnected false gives false.
        return status switch
        {
            CommsStatus.Available => true,
            CommsStatus.WaitingForNetwork => connectionInfo.IsConnected,
            _ => false
        };
    }

    public override bool ValidForConfig(BasePendingTaskRunnerConfig config)
    {
        // The condition applies only to configs that set RequireAvailableNetwork.
        return config.RequireAvailableNetwork;
    }
}
