/*
 * Abstracts the app's main window. It covers registering the window as owner of dialogs, showing
 * it, queuing a deferred close and turning on automation peers.
 */
namespace Pelravel.Responder.App.Services.Global.UI;

/// <summary>
/// QueueClose returns without waiting, so the window may still be open when the call returns.
/// </summary>
public interface IMainWindow
{
    /// <summary>
    /// Registers the providing window as the primary app window. Should only be called once. Dialogs will be owned by this window.
    /// </summary>
    void RegisterAsMainWindow();

    /// <summary>
    /// Shows the main window
    /// </summary>
    void Show();

    /// <summary>
    /// Closes the window with low priority to defer it over other critical operations.
    /// </summary>
    void QueueClose();

    /// <summary>
    /// Enables automation peers for UI automation clients like Ranorex
    /// </summary>
    void EnableAutomationPeers();
}
