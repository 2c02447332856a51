/*
 * Binds the shared app scale view model to the user session. Starting a session enables scaling
 * and applies the saved scale, or 1 when no preferences exist. Ending a session resets and
 * disables it. Scale changes are saved to preferences only while a session is active.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.ViewModels.Scaling;

namespace Pelravel.Responder.App.Services.Internal.Global.UI;

public class AppScaleManager : IAppScaleManager, ISessionAware
{
    private readonly IUserPreferencesService _userPreferencesService;
    private bool _isInSession;

    public AppScaleManager(AppScaleViewModel appScale, IUserPreferencesService userPreferencesService)
    {
        _userPreferencesService = userPreferencesService;
        AppScale = appScale;
        AppScale.ScaleUpdated += AppScaleOnScaleUpdated;
    }

    public AppScaleViewModel AppScale { get; }

    public void SessionStarted()
    {
        var preferences = _userPreferencesService.GetUserPreferences();
        AppScale.IsEnabled = true;
        AppScale.Scale = preferences?.ApplicationScale ?? 1;
        // Set only after the stored scale is applied, so that assignment is not written back to
        // preferences.
        _isInSession = true;
    }

    public void SessionEnded()
    {
        // Cleared before Reset so the reset value is not saved as the user's preference.
        _isInSession = false;
        AppScale.Reset();
        AppScale.IsEnabled = false;
    }

    private void AppScaleOnScaleUpdated(object sender, EventArgs e)
    {
        if (_isInSession)
        {
            _userPreferencesService.UpdateApplicationScale(AppScale.Scale);
        }
    }
}
