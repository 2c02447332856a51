/*
 * Holds the loading flag and current error shared by the login views, raising property-change
 * notifications through SetProperty. HasError is re-announced only when Error actually changes.
 * CanLogIn reads the login manager's restart flag on every access and raises no notification of
 * its own.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Login.ViewModels.StateManager;

public class LoginViewModelStateManager : BaseLoggingViewModel, ILoginViewModelStateManager
{
    private readonly ILoginManager _loginManager;
    private bool _isLoading;
    private LoginViewModelError? _error;

    public LoginViewModelStateManager(
        ILogger<LoginViewModelStateManager> logger,
        ILoginManager loginManager,
        IUiContext uiContext) : base(logger, uiContext)
    {
        _loginManager = loginManager;
    }

    public bool IsLoading
    {
        get => _isLoading;
        set => SetProperty(ref _isLoading, value);
    }

    public LoginViewModelError? Error
    {
        get => _error;
        set
        {
            if (SetProperty(ref _error, value))
            {
                RaisePropertyChanged(nameof(HasError));
            }
        }
    }

    public bool HasError => Error != null;
    public bool CanLogIn => !_loginManager.RestartRequired;
}
