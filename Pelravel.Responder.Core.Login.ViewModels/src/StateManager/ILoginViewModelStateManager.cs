using Pelravel.Responder.Core.Login.ViewModels.Login;

namespace Pelravel.Responder.Core.Login.ViewModels.StateManager;

/// <summary>
/// Interface for the component that manages the state of the login view models
/// </summary>
public interface ILoginViewModelStateManager
{
    /// <summary>
    ///     Gets or sets a value indicating whether the UI is currently loading/working on something.
    /// </summary>
    bool IsLoading { get; set; }

    /// <summary>
    ///     Gets or sets the error.
    /// </summary>
    LoginViewModelError Error { get; set; }

    /// <summary>
    ///     Gets a value indicating whether there is currently an error.
    /// </summary>
    bool HasError { get; }

    /// <summary>
    ///     Gets a value indicating whether signing in is possible, which it is not once a restart is required.
    /// </summary>
    bool CanLogIn { get; }
}
