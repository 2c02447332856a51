/*
 * Runs application startup. The constructor records the host environment name for logging and sets
 * up culture, and the host is handed to each host-aware component before Startup is called.
 * Startup launches the asynchronous sequence without awaiting it. That sequence runs all
 * startup-aware components together and then loads global storage. Three known failure types
 * become a StartupResult that drives login navigation before the main window is shown, while any
 * other failure is written to the startup log and the window is not shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Logging;
using Pelravel.Responder.App.Services.LifeCycle;
using Pelravel.Responder.App.Services.UI;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Login.ViewModels.Startup;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using Pelravel.Responder.Infrastructure.ViewModels.Error;
using IHostAware = Pelravel.Responder.App.Services.LifeCycle.IHostAware;

namespace Pelravel.Responder.App.Services.Internal.LifeCycle
{
    public class StartupService : IStartupService
    {
        private readonly ILogger<StartupService> _logger;
        private readonly IMainWindow _mainWindow;
        private readonly IStorageManager _storageManager;
        private readonly IExceptionHelper _exceptionHelper;
        private readonly IErrorDisplayer _errorDisplayer;
        private readonly ILoginViewModelNavigationManager _loginViewModelManager;
        private readonly IDeviceService _deviceService;
        private readonly IEnumerable<IHostAware> _hostAwareComponents;
        private readonly IEnumerable<IStartupAware> _startupAwareCollection;
        private readonly IStartupLogWriter _startupLogWriter;

        public StartupService(ILogger<StartupService> logger,
                              IMainWindow mainWindow,
                              IStorageManager storageManager,
                              IExceptionHelper exceptionHelper,
                              IErrorDisplayer errorDisplayer,
                              ILoginViewModelNavigationManager loginViewModelManager,
                              IDeviceService deviceService,
                              IEnumerable<IHostAware> hostAwareComponents,
                              IEnumerable<IRequiredComponent> requiredComponents,
                              IEnumerable<IStartupAware> startupAwareCollection,
                              IStartupLogWriter startupLogWriter,
                              IHostEnvironment hostEnvironment,
                              ICultureService cultureService)
        {
            _logger = logger;
            _mainWindow = mainWindow;
            _storageManager = storageManager;
            _exceptionHelper = exceptionHelper;
            _errorDisplayer = errorDisplayer;
            _loginViewModelManager = loginViewModelManager;
            _deviceService = deviceService;
            _hostAwareComponents = hostAwareComponents;
            _startupAwareCollection = startupAwareCollection;
            _startupLogWriter = startupLogWriter;

            // Set in the constructor, so the environment name is present on log output before any
            // startup step runs.
            Infrastructure.Logging.Identity.GlobalLoggingVariables.Environment = hostEnvironment.EnvironmentName;

            cultureService.SetUpCulture();
        }

        public void InitializeHostAwareComponents(IHost host)
        {
            // Each component receives the same host instance, and an empty collection does
            // nothing.
            foreach (IHostAware component in _hostAwareComponents)
            {
                component.Host = host;
            }
        }

        public void Startup()
        {
            // The task is discarded rather than awaited, so this method returns at the first await
            // inside StartupAsync, and failures after the log scope opens are caught there instead
            // of reaching the caller.
            _ = StartupAsync();
        }

        private async Task StartupAsync()
        {
            using IDisposable _ = this._logger.BeginLogScope(s => s.Operation(ApplicationOperation.Startup));
            // The using declaration keeps the scope open until the method ends, so the catch below
            // also logs inside the startup scope.
            try
            {
                StartupResult result = await InitialiseStartupServices();

                // Navigation comes before Show, so if navigation throws, the window is not shown
                // and the exception goes to the catch.
                this._loginViewModelManager.NavigateForStartupResult(result);
                this._mainWindow.Show();
            }
            catch (Exception exception)
            {
                // Any exception that InitialiseStartupServices does not turn into a result ends
                // here as a critical startup failure and is not rethrown.
                LogCriticalStartupFailure(exception);
            }
        }

        private async Task<StartupResult> InitialiseStartupServices()
        {
            try
            {
                // Components start concurrently. If any of them fails, awaiting WhenAll rethrows
                // the first exception of the combined task, and global storage is not loaded.
                await Task.WhenAll(this._startupAwareCollection.Select(x => x.StartupAsync()));

                await this._storageManager.LoadGlobalStorageAsync();
            }
            catch (DatabaseFormatException exception)
            {
                // Only these three exception types become a StartupResult, and any other exception
                // propagates to StartupAsync.
                LogCriticalStartupFailure(exception);
                return StartupResult.FromDatabaseFormatError(exception);
            }
            catch (StorageException exception)
            {
                LogCriticalStartupFailure(exception);
                return StartupResult.FromStorageError(exception);
            }
            catch (EncryptionSetupException exception)
            {
                LogCriticalStartupFailure(exception);
                return StartupResult.FromEncryptionSetupError(exception);
            }

            // NoError with no exception data marks success for the navigation step.
            return new StartupResult(StartupErrorType.NoError, null, null);
        }

        private void LogCriticalStartupFailure(Exception ex)
        {
            _startupLogWriter.LogCriticalStartupFailure(ex);
        }
    }
}
