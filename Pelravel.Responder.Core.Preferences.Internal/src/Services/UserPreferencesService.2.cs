using System;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Preferences.Internal.Repositories;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.Core.Preferences.Internal.Services;

/// <summary>
/// Service for managing and accessing user settings and preferences within a specific user session.
/// </summary>
public class UserPreferencesService : IUserPreferencesService, ISessionAware
{
    private Preferences _preferencesCache;
    private readonly IUserPreferencesRepository _userPreferencesRepository;
    private readonly IUserSessionService _sessionService;

    /// <summary>
    /// Initializes a new instance of the <see cref="UserPreferencesService"/> class.
    /// </summary>
    /// <param name="userPreferencesRepository">Repository for persistent storage of user preferences.</param>
    /// <param name="sessionService">The associated <see cref="IUserSessionService"/> this service is tied to.</param>
    public UserPreferencesService(IUserPreferencesRepository userPreferencesRepository,
        IUserSessionService sessionService)
    {
        _userPreferencesRepository = userPreferencesRepository;
        _sessionService = sessionService;
    }

    /// <inheritdoc />
    public void UpdateLightModePreference(bool isLightMode)
    {
        _preferencesCache.IsLightMode = isLightMode;
        SaveCache();
    }

    /// <inheritdoc />
    public event EventHandler<NavBarPosition> NavBarPositionUpdated;

    /// <inheritdoc />
    public void UpdateNavBarPositionPreference(NavBarPosition navBarPosition)
    {
        if (_preferencesCache.Position != navBarPosition)
        {
            _preferencesCache.Position = navBarPosition;
            SaveCache();
            NavBarPositionUpdated?.Invoke(this, navBarPosition);
        }
    }
    
    /// <inheritdoc />
    public void UpdatePrinterPreference(string printerName)
    {
        _preferencesCache.PrinterName = printerName;
        SaveCache();
    }

    /// <inheritdoc />
    public void UpdateApplicationScale(double scale)
    {
        _preferencesCache.ApplicationScale = scale;
        SaveCache();
    }

    private void SaveCache()
    {
        _sessionService.FireAndForgetInSession(_ => _userPreferencesRepository.PutAsync(_preferencesCache), true);
    }

    /// <inheritdoc />
    public IPreferences GetUserPreferences()
    {
        return _preferencesCache;
    }

    public async Task LoadCoreAsync()
    {
        var savedPrefs = await _userPreferencesRepository.TryGetAsync();
        _preferencesCache = savedPrefs ?? new Preferences();
    }
}
