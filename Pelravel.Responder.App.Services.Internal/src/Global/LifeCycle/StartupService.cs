/*
 * Prepares the application for launch: the constructor records the host environment name for
 * logging and sets up culture, and the host is handed to every host-aware component before startup
 * runs. Startup work runs all startup-aware components together and then loads global storage.
 * Database-format, storage and encryption-setup failures are written to the startup log and turned
 * into a StartupResult. Two handlers cover errors that escape. One logs unobserved task exceptions
 * and marks them observed. The other logs UI-thread exceptions and either shows them to the user
 * or, for fatal types, flushes logging and lets the application terminate.
 */
using System.Reactive.Linq;
using System.Windows.Threading;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Global.LifeCycle;
using Pelravel.Responder.App.Services.Global.UI;
using Pelravel.Responder.App.Services.Internal.Global.Logging;
using Pelravel.Responder.Core.Login.ViewModels.StateManager;
using Pelravel.Responder.Core.Login.ViewModels.Startup;
using Pelravel.Responder.Infrastructure.Identity.HostInfo;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Logging.Identity;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Storage;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.System.Culture;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using Pelravel.Responder.Infrastructure.ViewModels.Error;

namespace Pelravel.Responder.App.Services.Internal.Global.LifeCycle;

public partial class StartupService : IStartupService
{
	private readonly ILogger<StartupService> _logger;
	private readonly IMainWindow _mainWindow;
	private readonly IStorageManager _storageManager;
	private readonly IExceptionHelper _exceptionHelper;
	private readonly IErrorDisplayer _errorDisplayer;
	private readonly ILoginViewModelNavigationManager _loginViewModelManager;
	private readonly IHostInfoService _hostInfoService;
	private readonly IEnumerable<IHostAware> _hostAwareComponents;
	private readonly IEnumerable<IStartupAware> _startupAwareCollection;
	private readonly IStartupLogWriter _startupLogWriter;
	private readonly ILoggingService _loggingService;

	public StartupService(ILogger<StartupService> logger, IMainWindow mainWindow,
		IStorageManager storageManager, IExceptionHelper exceptionHelper, IErrorDisplayer errorDisplayer,
		ILoginViewModelNavigationManager loginViewModelManager,

		IHostInfoService hostInfoService, IEnumerable<IHostAware> hostAwareComponents,
		IEnumerable<IRequiredComponent> requiredComponents, IEnumerable<IStartupAware> startupAwareCollection,
		IStartupLogWriter startupLogWriter, IHostEnvironment hostEnvironment, ICultureService cultureService, ILoggingService loggingService)
	{
		_logger = logger;
		_mainWindow = mainWindow;
		_storageManager = storageManager;
		_exceptionHelper = exceptionHelper;
		_errorDisplayer = errorDisplayer;
		_loginViewModelManager = loginViewModelManager;
		_hostInfoService = hostInfoService;
		_hostAwareComponents = hostAwareComponents;
		_startupAwareCollection = startupAwareCollection;
		_startupLogWriter = startupLogWriter;
		_loggingService = loggingService;

		// Set during construction, so the environment name is in place for log output before any
		// startup step runs.
		GlobalLoggingVariables.Environment = hostEnvironment.EnvironmentName;
		cultureService.SetUpCulture();
	}

	public void InitializeHostAwareComponents(IHost host)
	{
		// Every registered component gets the same host instance; an empty collection simply does
		// nothing.
		foreach (var hostAware in _hostAwareComponents)
		{
			hostAware.Host = host;
		}
	}

	public void Startup()
	{
		StartupAsync();
	}

	/// <summary>
	/// Hooks the error handlers, resolves the host name that the startup log and components read,
	/// runs the startup work, then opens the first login screen for its result and shows the main
	/// window. Not awaited by Startup, so the caller returns at the first await.
	/// </summary>
	private async Task StartupAsync()
	{
		TaskScheduler.UnobservedTaskException += LogUnobservedTaskException;
		_exceptionHelper.DisplayException += _errorDisplayer.DisplayException;
		HandleUiThreadExceptions();

		await _hostInfoService.Initialise();

		using (_logger.NewScope(s => s.Operation(ApplicationOperation.Startup).StartupProperties(_startupLogWriter)))
		{
			StartupResult result = await InitialiseStartupServices();

			await _loginViewModelManager.ShowInitialLoginViewModelAsync(result);
			_mainWindow.Show();
		}
	}

	private void HandleUiThreadExceptions()
	{
		Dispatcher.CurrentDispatcher.UnhandledException += OnDispatcherUnhandledException;
	}

	private void LogUnobservedTaskException(object sender, UnobservedTaskExceptionEventArgs args)
	{
		// For memory usage reasons, all unhandled tasks exceptions are swallowed in MS.NET until you are garbage collected. Tasks created with this policy prevent an unhandled exception from impacting the reliability of the whole application process. With this approach tasks follow a somewhat slow path to process unhandled exceptions, but it does mean that finalization isn't paused indefinitely while the exception is processed.
		_logger.LogError(args.Exception, "Unobserved task exception from sender {sender}.", sender);

		// Marking the exception observed stops the runtime from applying its unobserved-exception
		// escalation policy to it once it has been logged.
		args.SetObserved();
	}

	private void OnDispatcherUnhandledException(object? sender, DispatcherUnhandledExceptionEventArgs args)
	{
		_logger.LogError(args.Exception, "Unhandled exception on UI thread");

		if (IsUnrecoverableException(args.Exception))
		{
			// Handled stays false on this path, so the dispatcher rethrows the exception after
			// logging is flushed and the process ends.
			_logger.LogCritical(args.Exception, "Unrecoverable exception detected. Application will terminate.");
			_loggingService.FlushAndCloseLogging();
		}
		else
		{
			args.Handled = true; // Mark as handled to prevent immediate crash
			// The exception is wrapped for the error display, so the user sees it while the UI
			// keeps running.
			_errorDisplayer.DisplayException(sender, new (args.Exception));
		}
	}

	private static bool IsUnrecoverableException(Exception exception)
	{
		// Type patterns also match subclasses of these types; any other exception counts as
		// recoverable and is shown rather than ending the process.
		return exception is StackOverflowException or OutOfMemoryException or AccessViolationException
			or AppDomainUnloadedException or BadImageFormatException or CannotUnloadAppDomainException or InvalidProgramException;
	}

	private async Task<StartupResult> InitialiseStartupServices()
	{
		try
		{
			// All startup-aware components run concurrently; if any fail, awaiting WhenAll
			// rethrows the first faulted task's exception and global storage is never loaded.
			await Task.WhenAll(_startupAwareCollection.Select(x => x.StartupAsync()));

			await _storageManager.LoadGlobalStorageAsync();

		}
		catch (DatabaseFormatException ex)
		{
			// Only these three exception types become a StartupResult; any other exception
			// propagates out of this method to the caller.
			LogCriticalStartupFailure(ex);

			return StartupResult.FromDatabaseFormatError(ex);
		}
		catch (StorageException ex)
		{
			LogCriticalStartupFailure(ex);

			return StartupResult.FromStorageError(ex);
		}
		catch (EncryptionSetupException ex)
		{
			LogCriticalStartupFailure(ex);

			return StartupResult.FromEncryptionSetupError(ex);
		}

		// StartupErrorType.None with no exception data signals success to the caller.
		return new StartupResult(StartupErrorType.None, null, null);
	}

	private void LogCriticalStartupFailure(Exception ex)
	{
		_startupLogWriter.LogCriticalStartupFailure(ex);
	}

}
