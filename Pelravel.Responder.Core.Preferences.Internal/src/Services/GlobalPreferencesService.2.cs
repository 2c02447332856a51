/*
 * Keeps the login browser type in memory, fills it from the global preferences repository in
 * LoadGlobalStorageAsync, and writes it back each time the property is set. A plain lock guards
 * the field for every read and write. Saves go through RunAsync on a single-slot semaphore, and
 * each save copies the field under the lock before calling PutAsync.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Login.Internal.Models.GlobalPreferences;
using Pelravel.Responder.Core.Preferences.Internal.Repositories;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Preferences.Internal.Services;

public class GlobalPreferencesService : IGlobalPreferencesService, ISessionAware, IGlobalStorageComponent
{
    private readonly IGlobalPreferencesRepository _globalPreferencesRepository;
    private readonly IGlobalSessionService _sessionService;
    private readonly object _lock = new();
    /// <summary>
    /// Created with one slot and a maximum of one; only Save uses it.
    /// </summary>
    private readonly SemaphoreSlim _semaphore = new(1, 1);
    private BrowserType _loginBrowserType;

    public GlobalPreferencesService(IGlobalPreferencesRepository globalPreferencesRepository, IGlobalSessionService sessionService)
	{
        _globalPreferencesRepository = globalPreferencesRepository;
        _sessionService = sessionService;
        // Holds until LoadGlobalStorageAsync runs.
        _loginBrowserType = BrowserType.DefaultBrowser;
    }

    public BrowserType LoginBrowserType
    {
        get
        {
            lock (_lock)
            {
                return _loginBrowserType;
            }
        }
        set
        {
            lock (_lock)
            {
                _loginBrowserType = value;
            }

            // Save reads the field again later, so after two quick sets a save may store the newer
            // value.
            _sessionService.FireAndForgetInSession(_ => Save(), true);
        }
    }

    public async Task LoadGlobalStorageAsync()
    {
        var sv = await _globalPreferencesRepository.TryGetAsync();
        lock (_lock)
        {
            // A null result, meaning nothing is stored, falls back to DefaultBrowser.
            _loginBrowserType = sv?.LoginBrowserType ?? BrowserType.DefaultBrowser;
        }
    }

    private async Task Save()
    {
        await _semaphore.RunAsync(async _ =>
        {
            SavedGlobalPreferences savedGlobalPreferences;
            // Copying under the lock lets PutAsync be awaited outside it, since a lock block
            // cannot contain an await.
            lock (_lock)
            {
                savedGlobalPreferences = new SavedGlobalPreferences
                {
                    LoginBrowserType = _loginBrowserType
                };
            }
            await _globalPreferencesRepository.PutAsync(savedGlobalPreferences);
        }, CancellationToken.None);
    }
}
