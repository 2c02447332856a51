/*
 * Connection screen where the user enters a camera address and password and starts a connection
 * through the camera service. On navigation the address is prefilled from global preferences when
 * empty. The service's StateChanged event, marshalled to the UI thread, keeps a busy indicator in
 * step with the connection state. The busy flag and the address together decide whether
 * ConnectCommand can run, and a change to either re-queries the command. The connect itself runs
 * fire-and-forget in the user session, and failures are only logged.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Camera.Properties;
using Pelravel.Responder.Core.Camera.Services;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Controls;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Camera.Connection;

public class CameraConnectionViewModel : BaseNavigationViewModel
{
    private readonly ICameraService _cameraService;
    private readonly IUserSessionService _userSessionService;
    private readonly IGlobalPreferencesService _globalPreferencesService;

    private ActionCommandBase? _connectCommand;
    private string? _url;
    private string? _password;

    public CameraConnectionViewModel(ILogger<CameraConnectionViewModel> logger,
                                     IUiContext uiContext,
                                     ICameraService cameraService,
                                     IUserSessionService userSessionService,
                                     IGlobalPreferencesService globalPreferencesService) : base(logger, uiContext)
    {
        BusyIndicator = new BusyIndicatorViewModel
        {
            BusyContentLower = Resources.Camera_Connecting
        };

        _cameraService = cameraService;
        _userSessionService = userSessionService;
        _globalPreferencesService = globalPreferencesService;
        _cameraService.StateChanged += CameraServiceOnStateChanged;
    }

    public BusyIndicatorViewModel BusyIndicator { get; }

    public string? Url
    {
        get => _url;
        set
        {
            // Only the address feeds into CanConnect, so only address changes refresh the command
            // state; password changes do not.
            if (SetProperty(ref _url, value))
            {
                UpdateState();
            }
        }
    }

    public string? Password
    {
        get => _password;
        set => SetProperty(ref _password, value);
    }

    /// <summary>
    /// Created on first read. Until then _connectCommand is null, and the null-conditional call in
    /// UpdateState skips the refresh.
    /// </summary>
    public ICommand ConnectCommand => _connectCommand ??= CreateCommand(UserAction.ConnectCamera,
                                                                        Connect,
                                                                        CanConnect);

    public override void OnNavigatedTo(IRegion region,
                                       NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        // Keeps an address the user has already typed when returning to this screen; only an empty
        // or whitespace address is replaced by the saved preference.
        if (string.IsNullOrWhiteSpace(_url))
        {
            Url = _globalPreferencesService.CameraUrl;
        }
        UpdateState();
    }

    private void CameraServiceOnStateChanged(object? sender,
                                             EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(UpdateState);
    }

    private void UpdateState()
    {
        CameraConnectionState connectionState = _cameraService.State;
        // For example, Connecting or DisconnectingUserRequested shows the busy overlay and disables
        // connect, while any other state hides it and leaves CanConnect depending on the address
        // alone.
        BusyIndicator.IsBusy = connectionState is CameraConnectionState.Connecting or CameraConnectionState.DisconnectingUserRequested;
        _connectCommand?.RaiseCanExecuteChanged();
    }

    private bool CanConnect()
    {
        return !BusyIndicator.IsBusy && !string.IsNullOrWhiteSpace(Url);
    }

    public void Connect()
    {
        // Checks the condition again because Connect is public and can be called without going
        // through the command.
        if (CanConnect())
        {
            // Url is non-blank here because CanConnect passed; the password may still be null.
            var request = new CameraConnectionRequest(Url!,
                                                      Password);
            _userSessionService.FireAndForgetInSession(token => ConnectAsync(request, token));
        }
    }

    private async Task ConnectAsync(CameraConnectionRequest request,
                                    CancellationToken cancellationToken)
    {
        try
        {
            await _cameraService.ConnectAsync(request, cancellationToken);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error connecting to the camera");
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        _cameraService.StateChanged -= CameraServiceOnStateChanged;
    }
}
