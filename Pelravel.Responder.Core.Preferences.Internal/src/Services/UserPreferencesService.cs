/*
 * Owns the user's preferences for the session: an in-memory Preferences cache, unit book-on
 * parameters, monitored areas and map preferences, each backed by its own repository. Loading
 * happens in two steps that must run in order. LoadGlobalStorageAsync reads the global-user copy
 * so display mode is known early. LoadCoreAsync then reads the local-user copy and the other items
 * and creates one save wrapper per repository. Each wrapper is registered as a pending task on one
 * runner, so the update methods only change cached values and request a save, and the write
 * happens later in the background.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Preferences.Internal.Context;
using Pelravel.Responder.Core.Preferences.Internal.PendingTasks;
using Pelravel.Responder.Core.Preferences.Internal.Repositories;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Core.Preferences.Models.Mapping;
using Pelravel.Responder.Core.Preferences.PendingTasks;
using Pelravel.Responder.Core.Preferences.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Storage.Repositories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Preferences.Internal.Services
{
    public class UserPreferencesService : IUserPreferencesService, IGlobalStorageComponent, ISessionAware
    {
        private readonly ILogger<UserPreferencesService> _logger;
        /// <summary>
        /// This runner is built from PreferencesSettings.SaveRunner, and every wrapper's pending
        /// task is added to it in LoadCoreAsync.
        /// </summary>
        private readonly IPendingTaskRunner _savePendingTaskRunner;
        private readonly IParameterizedFactory<SavePreferencePendingTask, ISavePreferenceWrapper> _savePreferenceTaskFactory;
        private readonly IUserPreferencesRepository _userPreferencesRepository;
        private readonly IGlobalUserPreferencesRepository _globalUserPreferencesRepository;
        private readonly ICadBookOnParamsRepository _cadBookOnParamsRepository;
        private readonly ICadMonitorAreasRepository _cadMonitorAreasRepository;
        private readonly IMapPreferencesRepository _mapPreferencesRepository;
        /// <summary>
        /// The wrappers stay null until LoadCoreAsync runs. The user preference updates skip saving
        /// while they are null. The book-on, monitor-area and map methods dereference them directly
        /// and need LoadCoreAsync to have completed.
        /// </summary>
        private SavePreferenceWrapper<Internal.Preferences> _userPreferencesWrapper;
        private SavePreferenceWrapper<Internal.Preferences> _globalUserPreferencesWrapper;
        private SavePreferenceWrapper<CadBookOnUserParams> _bookOnParamsWrapper;
        private SavePreferenceWrapper<ICollection<string>> _monitorAreasWrapper;
        private SavePreferenceWrapper<MapPreferences> _mapPreferencesWrapper;

        public event EventHandler<IPreferences> UserPreferencesLoaded;
        public event EventHandler BasemapPreferenceUpdated;
        public event EventHandler LayerPreferencesUpdated;

        //In-Memory cache for Preferences that are needed on in-session. All changes immediately go here as well as disk for persistence
        private Internal.Preferences _userPreferencesCache;
        /// <summary>
        /// This object is passed to the map wrapper at creation; the map update methods edit it in
        /// place and then only request a save.
        /// </summary>
        private MapPreferences _mapPreferencesCache;

        public UserPreferencesService(
            ILogger<UserPreferencesService> logger,
            IUserPreferencesRepository userPreferencesRepository,
            IGlobalUserPreferencesRepository globalUserPreferencesRepository,
            ICadBookOnParamsRepository cadBookOnParamsRepository,
            ICadMonitorAreasRepository cadMonitorAreasRepository,
            IMapPreferencesRepository mapPreferencesRepository,
            IOptions<PreferencesSettings> settingsOptions,
            IPendingTaskRunnerFactory pendingTaskRunnerFactory,
            IParameterizedFactory<SavePreferencePendingTask, ISavePreferenceWrapper> savePreferenceTaskFactory)
        {
            _logger = logger;
            _userPreferencesRepository = userPreferencesRepository;
            _globalUserPreferencesRepository = globalUserPreferencesRepository;
            _cadBookOnParamsRepository = cadBookOnParamsRepository;
            _cadMonitorAreasRepository = cadMonitorAreasRepository;
            _mapPreferencesRepository = mapPreferencesRepository;
            _savePreferenceTaskFactory = savePreferenceTaskFactory;

            PreferencesSettings preferenceSettings = settingsOptions.Value;
            _savePendingTaskRunner = pendingTaskRunnerFactory.Create(preferenceSettings.SaveRunner);
        }

        /*
         * User Preferences that need to be loaded immediately can get access to the central cache and subscribe to changes when they happen
         */

        #region User Preference In-Session At Application Start Update
        public void UpdateLightModePreference(bool isLightMode)
        {
            // Needs LoadGlobalStorageAsync to have set the cache, otherwise this dereferences
            // null; a save is requested only when the value actually changes.
            if (_userPreferencesCache.IsLightMode != isLightMode)
            {
                _userPreferencesCache.IsLightMode = isLightMode;
                RequestUserPreferencesSave();
            }
        }

        public void UpdateNavBarPositionPreference(NavBarPosition navBarPosition)
        {
            if (_userPreferencesCache.Position != navBarPosition)
            {
                _userPreferencesCache.Position = navBarPosition;
                RequestUserPreferencesSave();
            }
        }

        public void UpdatePrinterPreference(string printerName)
        {
            // There is no change check here, so setting the same printer still requests both
            // saves.
            _userPreferencesCache.PrinterName = printerName;
            RequestUserPreferencesSave();
        }

        public void UpdateApplicationScale(double scale)
        {
            // Doubles are compared with a 0.0001 tolerance. With a cached 1.0, a scale of 1.00005
            // differs by 0.00005, so nothing is saved; 1.25 differs by 0.25 and is stored and
            // saved.
            if (Math.Abs(_userPreferencesCache.ApplicationScale - scale) > 0.0001)
            {
                _userPreferencesCache.ApplicationScale = scale;
                RequestUserPreferencesSave();
            }
        }

        public void UpdateAudioMutedPreference(bool isAudioMuted)
        {
            if (_userPreferencesCache.IsAudioMuted != isAudioMuted)
            {
                _userPreferencesCache.IsAudioMuted = isAudioMuted;
                RequestUserPreferencesSave();
            }
        }

        public void UpdateWorkspaceGroupingToggledPreference(bool isWorkspaceGroupingToggled)
        {
            if (_userPreferencesCache.IsWorkspaceGroupingToggled != isWorkspaceGroupingToggled)
            {
                _userPreferencesCache.IsWorkspaceGroupingToggled = isWorkspaceGroupingToggled;
                RequestUserPreferencesSave();
            }
        }

        public void UpdateSearchGroupingToggledPreference(bool isSearchGroupingToggled)
        {
            if (_userPreferencesCache.IsSearchGroupingToggled != isSearchGroupingToggled)
            {
                _userPreferencesCache.IsSearchGroupingToggled = isSearchGroupingToggled;
                RequestUserPreferencesSave();
            }
        }

        #endregion

        #region CadBookOn
        /// <summary>
        /// Goes straight to the wrapper whose PreferenceCache the getter returns; if called before
        /// LoadCoreAsync it dereferences a null wrapper.
        /// </summary>
        public void UpdateCadBookOnParameters(CadBookOnUserParams cadBookOnUserParams) =>
            _bookOnParamsWrapper.UpdatePreference(cadBookOnUserParams);

        public void UpdateCadMonitorAreas(ICollection<string> monitorAreas) =>
            _monitorAreasWrapper.UpdatePreference(monitorAreas);
        #endregion

        #region Map Stuff
        public void UpdateLayerPreferences(IEnumerable<LayerSetting> layers)
        {
            // ToDictionary keys the layers by Id and throws ArgumentException on a duplicate Id
            // before the assignment, leaving the cache unchanged; a null sequence throws as well.
            _mapPreferencesCache.LayersSettings = layers.ToDictionary(x => x.Id, x => x);
            // The scope attaches the labels of the visible layers, so the log entries below carry
            // them.
            using (_logger.BeginUserActionScope(UserAction.SaveMapLayerPreferences,
                scope => scope.AddProperty("mapVisibleLayers", _mapPreferencesCache.LayersSettings.Values.Where(x => x.IsVisible).Select(x => x.Label))))
            {
                _logger.LogStartUserAction("Updating layer preferences");
                _mapPreferencesWrapper.RequestSave();
                _logger.LogEndUserActionSuccess("Finished updating layer preferences");
                // The event fires on every call, even when the layers are unchanged, and only
                // after the save has been requested.
                LayerPreferencesUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public void UpdateBasemapPreference(string basemapId)
        {
            // The static Equals handles null on either side, so clearing the basemap to null
            // counts as a change; an unchanged id neither saves nor raises the event.
            if (!Equals(_mapPreferencesCache.BasemapName, basemapId))
            {
                _mapPreferencesCache.BasemapName = basemapId;
                _mapPreferencesWrapper.RequestSave();
                BasemapPreferenceUpdated?.Invoke(this, EventArgs.Empty);
            }
        }
        #endregion

        #region Getters
        /// <summary>
        /// Returns the live cache object itself, so callers see later updates; before
        /// LoadGlobalStorageAsync it is null.
        /// </summary>
        public IPreferences GetUserPreferences() => _userPreferencesCache;

        public CadBookOnUserParams GetCadBookOnUserParams() => _bookOnParamsWrapper.PreferenceCache;

        public ICollection<string> GetMonitorAreas() => _monitorAreasWrapper.PreferenceCache;

        public MapPreferences GetMapPreferences() => _mapPreferencesWrapper.PreferenceCache;
        #endregion

        #region Loading
        /// <summary>
        /// Must run before LoadCoreAsync and before any update, because it creates the cache, using
        /// defaults when no global-user copy exists.
        /// </summary>
        public async Task LoadGlobalStorageAsync()
        {
            //Load our Global User preferences first so we can quickly determine colour mode
            Internal.Preferences globalUserPreferences = await _globalUserPreferencesRepository.TryGetAsync();
            _userPreferencesCache = globalUserPreferences ?? new Internal.Preferences();
            UserPreferencesLoaded?.Invoke(this, _userPreferencesCache);
        }

        public async Task LoadCoreAsync()
        {
            //Local User Preferences override that global user preferences if available
            Internal.Preferences userPreferences = await _userPreferencesRepository.TryGetAsync();
            // With no local-user copy, loadedPrefs is the very cache object set by
            // LoadGlobalStorageAsync.
            Internal.Preferences loadedPrefs = userPreferences ?? _userPreferencesCache;

            CadBookOnUserParams savedBookOnParams = await _cadBookOnParamsRepository.TryGetAsync();
            CadBookOnUserParams bookOnUserParams = savedBookOnParams ?? new CadBookOnUserParams();
            ICollection<string> monitorAreas = await _cadMonitorAreasRepository.TryGetAsync();
            // Each missing item falls back to an empty default, so every wrapper below receives a
            // non-null value.
            monitorAreas ??= new List<string>();
            MapPreferences mapPreferences = await _mapPreferencesRepository.TryGetAsync();
            _mapPreferencesCache = mapPreferences ?? new MapPreferences();

            // Both preference wrappers are created before the comparison below; with no local
            // copy, both are given the same object as the cache.
            _globalUserPreferencesWrapper = CreateSavePreferenceWrapper(_userPreferencesCache, _globalUserPreferencesRepository);
            _userPreferencesWrapper = CreateSavePreferenceWrapper(loadedPrefs, _userPreferencesRepository);
            _bookOnParamsWrapper = CreateSavePreferenceWrapper(bookOnUserParams, _cadBookOnParamsRepository);
            _monitorAreasWrapper = CreateSavePreferenceWrapper(monitorAreas, _cadMonitorAreasRepository);
            _mapPreferencesWrapper = CreateSavePreferenceWrapper(_mapPreferencesCache, _mapPreferencesRepository);

            // Preferences does not override Equals, so this compares references and is true when
            // the local repository returned an object other than the cache. That local copy then
            // replaces the cache and is handed to the global wrapper through UpdatePreference.
            // UserPreferencesLoaded then fires a second time.
            if (!Equals(_userPreferencesCache, loadedPrefs))
            {
                _userPreferencesCache = loadedPrefs;
                _globalUserPreferencesWrapper.UpdatePreference(_userPreferencesCache);
                UserPreferencesLoaded?.Invoke(this, _userPreferencesCache);
            }
        }

        /// <summary>
        /// Pairs a value with its repository and registers the save task at once, so RequestSave on
        /// the returned wrapper reaches the runner.
        /// </summary>
        private SavePreferenceWrapper<T> CreateSavePreferenceWrapper<T>(T preferences, IItemRepository<T> preferenceRepository) where T : class
        {
            var wrapper = new SavePreferenceWrapper<T>(preferences, preferenceRepository);
            CreatePendingSaveTask(wrapper);
            return wrapper;
        }

        private void CreatePendingSaveTask(ISavePreferenceWrapper wrapper)
        {
            // The factory ties the new task to this wrapper, and the task marks itself pending
            // whenever the wrapper raises SaveRequested.
            SavePreferencePendingTask task = _savePreferenceTaskFactory.Create(wrapper);
            _savePendingTaskRunner.Add(task);
        }
        #endregion

        #region Saving
        /// <summary>
        /// Changes to the cached preferences go to both the local-user and the global-user store;
        /// before LoadCoreAsync both wrappers are null and nothing is requested.
        /// </summary>
        private void RequestUserPreferencesSave()
        {
            _userPreferencesWrapper?.RequestSave();
            _globalUserPreferencesWrapper?.RequestSave();
        }
        #endregion
    }
}
