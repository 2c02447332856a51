/*
 * Manages storage lifetimes in two layers: global storage behind one semaphore, and session
 * storage for an agency and user behind a second. Each load opens the repository managers first,
 * then checks the stored format for the scope, then loads the components or repositories built on
 * it. Unloads run those steps in reverse. The loaded flags turn repeated load or unload calls into
 * no-ops. The flags are set only after every step succeeds, so a failed load leaves the flag false
 * and a retry repeats every step.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Encryption;
using Pelravel.Responder.Infrastructure.Storage.Logging;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Manager;

public class StorageManager : IStorageManager
{
    /// <summary>
    /// Timeout passed with the global load to TryRunAsync on the global lock.
    /// </summary>
    private static readonly TimeSpan s_loadGlobalTimeout = TimeSpan.FromSeconds(30);

    private readonly IEnumerable<IRepositoryManager> _repositoryManagers;
    private readonly ISessionAwareNotifier _sessionAwareNotifier;
    private readonly IEnumerable<IStorageRepository> _storageRepositories;
    private readonly IEnumerable<IGlobalStorageComponent> _globalComponents;
    private readonly IStorageFormatChecker _storageFormatChecker;
    private readonly ILogger<StorageManager> _logger;
    private readonly SemaphoreSlim _sessionLock = new(1, 1);
    private readonly SemaphoreSlim _globalLock = new(1, 1);
    private readonly IGlobalSessionService _globalSessionService;
    private bool _sessionStorageLoaded;
    private bool _globalStorageLoaded;

    public StorageManager(
        IEnumerable<IRepositoryManager> repositoryManagers,
        ISessionAwareNotifier sessionAwareNotifier,
        IEnumerable<IStorageRepository> storageRepositories,
        IEnumerable<IGlobalStorageComponent> globalComponents,
        IStorageFormatChecker storageFormatChecker,
        ILogger<StorageManager> logger,
        IGlobalSessionService globalSessionService)
    {
        _repositoryManagers = repositoryManagers;
        _sessionAwareNotifier = sessionAwareNotifier;
        _storageRepositories = storageRepositories;
        _globalComponents = globalComponents;
        _storageFormatChecker = storageFormatChecker;
        _logger = logger;
        _globalSessionService = globalSessionService;
    }

    /// <summary>
    /// The global session starts after the lock is released, and on every call, even when global
    /// storage was already loaded.
    /// </summary>
    public async Task LoadGlobalStorageAsync()
    {
        await _globalLock.TryRunAsync(UnsafeLoadGlobalStorageAsync, s_loadGlobalTimeout);
        await _globalSessionService.StartSessionAsync();
    }

    private async Task UnsafeLoadGlobalStorageAsync()
    {
        if (!_globalStorageLoaded)
        {
            using IDisposable logScope = _logger.NewScope(s => s.LoadOperation(RepositoryScope.Global));

            _logger.LogStartOperation("Loading global storage");

            try
            {
                // All managers open their global repositories in parallel before the format check,
                // because the check reads the Global scope through the object database.
                await Task.WhenAll(_repositoryManagers.Select(x => x.LoadGlobalRepository()));
                await _storageFormatChecker.CheckFormatAsync(RepositoryScope.Global);
                await Task.WhenAll(_globalComponents.Select(x => x.LoadGlobalStorageAsync()));

                _globalStorageLoaded = true;
            }
            catch (DatabaseFormatException ex)
            {
                _logger.LogEndOperationFailure(ex, "Error loading global storage");
                throw;
            }
            catch (EncryptionSetupException ex)
            {
                _logger.LogEndOperationFailure(ex, "Error loading global storage");
                throw;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error loading global storage");
                throw new StorageException(RepositoryScope.Global, "Error loading storage", ex);
            }
        }
    }

    public async Task UnloadGlobalStorageAsync()
    {
        // The global session ends before the storage unloads, mirroring the load, which starts it
        // afterwards. Unlike the load, this RunAsync call is given no timeout.
        await _globalSessionService.EndSessionAsync();
        await _globalLock.RunAsync(UnsafeUnloadGlobalStorageAsync);
    }

    private async Task UnsafeUnloadGlobalStorageAsync()
    {
        if (_globalStorageLoaded)
        {
            using IDisposable logScope = _logger.NewScope(s => s.UnloadOperation(RepositoryScope.Global));

            _logger.LogStartOperation("Unloading global storage");

            try
            {
                // Components unload before the repositories they were loaded from are closed.
                await Task.WhenAll(_globalComponents.Select(x => x.UnloadGlobalStorageAsync()));
                await Task.WhenAll(_repositoryManagers.Select(x => x.UnloadGlobalRepository()));

                _globalStorageLoaded = false;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error unloading global storage");
                throw;
            }
        }
    }


    /// <summary>
    /// While a session is loaded, a further call returns without loading the new agency or user.
    /// </summary>
    public Task LoadSessionStorageAsync(string agency, string user)
    {
        return _sessionLock.RunAsync(() => UnsafeLoadSessionStorageAsync(agency, user));
    }

    private async Task UnsafeLoadSessionStorageAsync(string agency, string user)
    {
        if (!_sessionStorageLoaded)
        {
            using IDisposable logScope = _logger.NewScope(s => s.LoadOperation(RepositoryScope.UserInAgency)
                .AddProperty("storageUser", user));

            _logger.LogStartOperation("Loading session storage");

            try
            {
                // Scopes load from broadest to narrowest: Agency, then UserOnly, then
                // UserInAgency. Session listeners are notified only after all three are open.
                await LoadScopeAsync(RepositoryScope.Agency, r => r.LoadAgencyRepository(agency));
                await LoadScopeAsync(RepositoryScope.UserOnly, r => r.LoadUserOnlyRepository(user));
                await LoadScopeAsync(RepositoryScope.UserInAgency, r => r.LoadUserInAgencyRepository(agency, user));

                // Notifications run in sequence: identity, then core, then the rest. Unloading
                // runs them in the opposite order.
                await _sessionAwareNotifier.NotifyLoadIdentityAsync();
                await _sessionAwareNotifier.NotifyLoadCoreAsync();
                await _sessionAwareNotifier.NotifyLoadAsync();

                _sessionStorageLoaded = true;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error loading session storage");
                throw;
            }
        }
    }

    public Task UnloadSessionStorageAsync()
    {
        return _sessionLock.RunAsync(UnsafeUnloadSessionStorageAsync);
    }

    private async Task UnsafeUnloadSessionStorageAsync()
    {
        if (_sessionStorageLoaded)
        {
            using IDisposable logScope = _logger.NewScope(s => s.UnloadOperation(RepositoryScope.UserInAgency));

            _logger.LogStartOperation("Unloading session storage");

            try
            {
                // Listeners are notified before any repository closes, so they can still reach
                // storage while unloading. Repositories then close from the narrowest scope to the
                // broadest.
                await _sessionAwareNotifier.NotifyUnloadAsync();
                await _sessionAwareNotifier.NotifyUnloadCoreAsync();
                await _sessionAwareNotifier.NotifyUnloadIdentityAsync();

                await UnloadScopeAsync(RepositoryScope.UserInAgency, r => r.UnloadUserInAgencyRepository());
                await UnloadScopeAsync(RepositoryScope.UserOnly, r => r.UnloadUserOnlyRepository());
                await UnloadScopeAsync(RepositoryScope.Agency, r => r.UnloadAgencyRepository());

                _sessionStorageLoaded = false;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error unloading session storage");
                throw;
            }
        }
    }

    /// <summary>
    /// For Agency, for example, every manager runs LoadAgencyRepository in parallel, then the
    /// Agency format is checked, then only storage repositories whose Scope equals Agency load. A
    /// format mismatch stops the session load before any later scope opens.
    /// </summary>
    private async Task LoadScopeAsync(RepositoryScope scope, Func<IRepositoryManager, Task> loadRepositoryFunction)
    {
        await Task.WhenAll(_repositoryManagers.Select(loadRepositoryFunction));
        await _storageFormatChecker.CheckFormatAsync(scope);
        await Task.WhenAll(_storageRepositories
            .Where(r => r.Scope == scope)
            .Select(x => x.LoadStorageRepositoryAsync()));
    }

    /// <summary>
    /// Reverses LoadScopeAsync: the scope's storage repositories unload before the managers close
    /// the underlying repository.
    /// </summary>
    private async Task UnloadScopeAsync(RepositoryScope scope, Func<IRepositoryManager, Task> unloadRepositoryFunction)
    {
        await Task.WhenAll(_storageRepositories
            .Where(r => r.Scope == scope)
            .Select(x => x.UnloadStorageRepositoryAsync()));

        await Task.WhenAll(_repositoryManagers.Select(unloadRepositoryFunction));
    }
    }
