using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.Logout;
using Pelravel.Responder.Core.Login.ViewModels.Login;
using Pelravel.Responder.Core.Login.ViewModels.Startup;
using Pelravel.Responder.Core.Preferences.Models;

namespace Pelravel.Responder.Core.Login.ViewModels.StateManager;

/// <summary>
/// Interface for the component that manages the login view models
/// </summary>
public interface ILoginViewModelNavigationManager
{
    /// <summary>
    /// The <see cref="ILoginViewModelStateManager"/>
    /// </summary>
    ILoginViewModelStateManager StateManager { get; }

    /// <summary>
    ///     Gets a value indicating whether inline login is available.
    /// </summary>
    bool IsInlineLoginAvailable { get; }

    /// <summary>
    ///     Shows the first login screen.
    /// </summary>
    /// <param name="startupResult">
    /// Result of platform initialization phase which hooks up during startup.
    /// </param>
    /// <returns>The Task that does the container setup.</returns>
    Task ShowInitialLoginViewModelAsync(StartupResult startupResult = null);

    /// <summary>
    ///     Logs in through browser.
    /// </summary>
    /// <param name="browserType">The browser type.</param>
    /// <returns>The login reulst.</returns>
    Task<LoginResult> LoginAsync(BrowserType browserType);

    /// <summary>
    ///     Logs in with Windows (biometrics) hello [or PIN].
    /// </summary>
    /// <returns>The login result.</returns>
    Task<LoginResult> UnlockHelloAsync();

    /// <summary>
    ///     Unlocks with a PIN.
    /// </summary>
    /// <param name="pin">The PIN.</param>
    /// <returns>The login result.</returns>
    Task<LoginResult> UnlockAsync(string pin);

    Task<LoginResult> AuthenticatePin(string pin);

    /// <summary>
    ///     Provisions a PIN.
    /// </summary>
    /// <param name="pin">The PIN.</param>
    /// <returns>if provisioning succeeds.</returns>
    Task<bool> ProvisionPinAsync(string pin);

    /// <summary>
    ///     Every pin related view has a forgot pin link.
    ///     Handles within the view models what all needs to happen.
    /// </summary>
    /// <param name="browserType">The browser type to use.</param>
    /// <returns>The login result.</returns>
    Task<LoginResult> ForgotPinAsync(BrowserType browserType);

    /// <summary>
    ///     Changes the users agency.
    /// </summary>
    /// <param name="agency">The new agency.</param>
    /// <returns>The login result.</returns>
    Task<LoginResult> ChangeAgencyAsync(string agency);

    /// <summary>
    ///     Navigates to PIN unlock page.
    /// </summary>
    /// <returns>The Task that navigates</returns>
    Task NavigateToPinUnlockAsync();

    /// <summary>
    ///     Logs out of the application.
    /// </summary>
    /// <returns>The result.</returns>
    Task<LogoutResult> LogoutAsync();

    /// <summary>
    ///     Used when the client is offline, kills the app with nothing to return to, so it logs out and updates.
    /// </summary>
    /// <returns>A <see cref="Task"/>.</returns>
    Task LogoutAndUpdateAsync();
}
