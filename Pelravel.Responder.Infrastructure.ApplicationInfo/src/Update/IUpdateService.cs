/*
 * Checks for and applies application updates, exposing current state through properties and
 * raising matching change events.
 */
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Update {
    public interface IUpdateService {
        event EventHandler<IUpdateStatus> LastStatusUpdated;
        event EventHandler<bool> IsCheckingChanged;
        event EventHandler<bool> IsUpdatingChanged;

        IUpdateStatus LastStatus { get; }
        bool IsChecking { get; }
        bool IsUpdating { get; }
        Uri AppInstallerUri { get; }
        Task<IUpdateStatus> CheckStatusAsync();
        /// <summary>
        /// Reports progress as integer percentages through the callback; restart defaults to true.
        /// </summary>
        Task<bool> TryUpdateAsync(Action<int> updatePercentage, bool restart = true);
    }
}
