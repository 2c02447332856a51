/*
 * Keeps the loading flag and current error for the login screens as bindable properties that raise
 * change notifications through the base class. The login manager, user provisioning service and UI
 * dispatcher are stored in fields from constructor injection.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.UserProvisioning;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

namespace Pelravel.Responder.Core.Login.ViewModels.StateManager;

public class LoginViewModelStateManager : LoggingBaseViewModel, ILoginViewModelStateManager
{
    private readonly ILoginManager _loginManager;
    private readonly IUserProvisioningService _userProvisioningService;
    private readonly IUiDispatchService _uiDispatchService;

    private bool _isLoading;
    private LoginViewModelError _error;

    public LoginViewModelStateManager(
        ILogger<LoginViewModelStateManager> logger,
        ILoginManager loginManager,
        IUserProvisioningService userProvisioningService,
        IUiDispatchService uiDispatchService)
        : base(logger)
    {
        _loginManager = loginManager;
        _userProvisioningService = userProvisioningService;
        _uiDispatchService = uiDispatchService;
    }

    public bool IsLoading
    {
        get => _isLoading;
        set => SetProperty(ref _isLoading, value);
    }

    public LoginViewModelError Error
    {
        get => _error;
        set
        {
            // HasError is computed from Error, so it must be announced separately; it is raised
            // only when SetProperty reports a real change, so bindings to HasError refresh without
            // redundant notifications.
            if (SetProperty(ref _error, value))
            {
                RaisePropertyChanged(nameof(HasError));
            }
        }
    }

    /// <summary>
    /// Any non-null error object counts as an error.
    /// </summary>
    public bool HasError => Error != null;
}
