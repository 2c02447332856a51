using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;

namespace Pelravel.Responder.Core.Login.ViewModels.Update;

/// <summary>
///     This interface defines the properties used to enable
///     the update status bar item that is visible on the login
///     dialog and the menu which is visibile within the container.
/// </summary>
public interface IAppUpdateViewModel
{
    /// <summary>
    ///     Occurs when the state of the update becomes true.
    /// </summary>
    event EventHandler StateChanged;

    /// <summary>
    ///     Gets the status of the update.
    /// </summary>
    IUpdateStatus Status { get; }

    /// <summary>
    ///     Gets a value indicating whether the app is currently checking for an update.
    /// </summary>
    bool IsChecking { get; }

    /// <summary>
    ///     Gets a value indicating whether the app is currently updating.
    /// </summary>
    bool IsUpdating { get; }

    /// <summary>
    ///     Gets the percentage complete of the update process.
    /// </summary>
    int UpdatePercentage { get; }

    /// <summary>
    ///     Gets the application installer URI.
    /// </summary>
    Uri AppInstallerUri { get; }

    /// <summary>
    ///     Gets the check for updates command.
    /// </summary>
    ICommand CheckForUpdatesCommand { get; }

    /// <summary>
    ///     Gets the shut down and update command.
    /// </summary>
    ICommand ShutDownAndUpdateCommand { get; }

    /// <summary>
    ///     Checks for an update of the application.
    /// </summary>
    /// <returns>A <see cref="Task"/>.</returns>
    Task CheckForUpdatesAsync();

    /// <summary>
    ///     Shuts down the application and updates it.
    /// </summary>
    /// <returns>A <see cref="Task"/>.</returns>
    Task ShutdownAndUpdateAsync();

    /// <summary>
    ///     Updates the application.
    /// </summary>
    /// <returns>A <see cref="Task"/>.</returns>
    Task UpdateAsync();
}
