/*
 * Enable condition for runners that need the network. It combines the comms status with the
 * current connection from the network info service and recomputes whenever either source raises
 * its change event.
 */
using System;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.EnabledConditions
{
    public class AvailableNetworkTaskRunnerCondition
        : BaseTaskRunnerCondition
    {
        private readonly ICommsStatusManager _commsStatusManager;
        private readonly INetworkInfoService _networkInfoService;

        public AvailableNetworkTaskRunnerCondition(ICommsStatusManager commsStatusManager, INetworkInfoService networkInfoService)
        {
            _commsStatusManager = commsStatusManager;
            _networkInfoService = networkInfoService;
            commsStatusManager.StatusChanged += CommsStatusManagerOnCommsStatusChanged;
            networkInfoService.ConnectionChanged += NetworkInfoServiceOnConnectionChanged;
            Recalculate();
        }

        private void NetworkInfoServiceOnConnectionChanged(object? sender, EventArgs e)
        {
            Recalculate();
        }

        private void CommsStatusManagerOnCommsStatusChanged(object? sender, CommsStatusChange e)
        {
            Recalculate();
        }
        
        /// <summary>
        /// Connected is enough on its own, whatever the connection.
        /// ConnectionFailing counts only while a connection is reported, and every other status
        /// fails. For example, ConnectionFailing with no connection gives false, and with a connection
        /// gives true.
        /// </summary>
        private bool CalculateEnabled(CommsStatus status, INetworkConnectionInfo connectionInfo)
        {
            switch (status)
            {
                case CommsStatus.Connected:
                    return true;
                case CommsStatus.ConnectionFailing:
                    return connectionInfo.IsConnected;
                default:
                    return false;
            }
        }

        protected override bool CalculateIsConditionMetUnsafe()
        {
            // Reads both values fresh on each call, so a change reported by either event source is
            // reflected.
            return CalculateEnabled(_commsStatusManager.Status, _networkInfoService.CurrentConnection);
        }
        
        public override bool ValidForConfig(BasePendingTaskRunnerConfig config)
        {
            return config.RequireAvailableNetwork;
        }
    }
}
