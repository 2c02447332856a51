/*
 * Keeps the global, not per-user, login browser type and camera URL in memory and persists them
 * through the global preferences repository. LoadGlobalStorageAsync fills the fields from the
 * saved snapshot and falls back to Internal when nothing is stored. Each setter updates its field
 * under the lock and then starts a background save through the session service. Each save takes a
 * snapshot under the lock and writes it while holding a one-slot semaphore, so overlapping saves
 * run one after another.
 */
using Pelravel.Responder.Core.Login.Internal.Models.GlobalPreferences;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Core.Preferences.Internal.Repositories;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Preferences.Internal.Services
{
    public class GlobalPreferencesService : IGlobalPreferencesService, IGlobalStorageComponent
    {
        private readonly object _lock = new object();
        private readonly IGlobalPreferencesRepository _globalPreferencesRepository;
        private readonly IGlobalSessionService _sessionService;
        /// <summary>
        /// With one slot, only one PutAsync runs at a time; a later save waits and then writes
        /// whatever values are current when its snapshot is taken.
        /// </summary>
        private readonly SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

        //Not readonly as we have a getter and setter that lock the object
        private BrowserType _loginBrowserType;
        private string _cameraUrl;

        public GlobalPreferencesService(IGlobalPreferencesRepository globalPreferencesRepository, IGlobalSessionService sessionService)
        {
            _globalPreferencesRepository = globalPreferencesRepository;
            _sessionService = sessionService;
            _loginBrowserType = BrowserType.Internal;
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
                // Save is started without waiting for it, after the lock is released, and with no
                // change check, so setting the same value still writes the snapshot again.
                _sessionService.FireAndForgetInSession(_ => Save(), true);
            }
        }

        public string CameraUrl
        {
            get
            {
                lock (_lock)
                {
                    return _cameraUrl;
                }
            }
            set
            {
                lock (_lock)
                {
                    _cameraUrl = value;
                }
                _sessionService.FireAndForgetInSession(_ => Save(), true);
            }
        }

        public async Task LoadGlobalStorageAsync()
        {
            SavedGlobalPreferences savedGlobalPreferences = await _globalPreferencesRepository.TryGetAsync();
            lock (_lock)
            {
                // A missing snapshot (null) yields Internal and a null camera URL; loading never
                // triggers a save.
                _loginBrowserType = savedGlobalPreferences?.LoginBrowserType ?? BrowserType.Internal;
                _cameraUrl = savedGlobalPreferences?.CameraUrl;
            }
        }

        private Task Save() => _semaphore.RunAsync(async _ =>
        {
            SavedGlobalPreferences savedGlobalPreferences;
            // Copying both fields under the lock gives a consistent pair; the await stays outside
            // because a lock block cannot contain await.
            lock (_lock)
            {
                savedGlobalPreferences = new SavedGlobalPreferences()
                {
                    LoginBrowserType = _loginBrowserType,
                    CameraUrl = _cameraUrl
                };
            }

            await _globalPreferencesRepository.PutAsync(savedGlobalPreferences);
        }, CancellationToken.None);
    }
}
