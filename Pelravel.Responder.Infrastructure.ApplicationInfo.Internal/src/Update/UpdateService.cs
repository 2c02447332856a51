/*
 * Checks for and installs updates of the packaged app through its App Installer file. A check asks
 * the Windows package for update availability. On an Error result, it probes the App Installer URI
 * over HTTP to tell offline from other failures and retries once. Checks go through a semaphore,
 * and each result is stored as LastStatus, which raises LastStatusUpdated. TryUpdateAsync reuses
 * LastStatus when it already shows an update, otherwise runs a fresh check. It then optionally
 * registers for relaunch and installs through PackageManager. The IsChecking and IsUpdating flags
 * raise change events around these operations, and startup fires an initial check without waiting
 * for it.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Logging;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Packaging;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Update;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Update
{
    public class UpdateService : IUpdateService, IStartupAware
    {
        public event EventHandler<IUpdateStatus> LastStatusUpdated;
        public event EventHandler<bool> IsCheckingChanged;
        public event EventHandler<bool> IsUpdatingChanged;

        /// <summary>
        /// Guards only the three status fields; events are raised outside it.
        /// </summary>
        private readonly object _lock = new object();

        private readonly ILogger<UpdateService> _logger;
        private readonly IPackageSource _packageSource;
        private readonly HttpClient _httpClient;

        /// <summary>
        /// Allows one holder at a time, so update checks started through CheckStatusAsync do not
        /// overlap.
        /// </summary>
        private readonly SemaphoreSlim _checkSemaphore = new SemaphoreSlim(1, 1);

        private IUpdateStatus _lastStatus;
        private bool _isChecking;
        private bool _isUpdating;

        public UpdateService(ILogger<UpdateService> logger, IPackageSource packageSource, HttpClient httpClient)
        {
            _logger = logger;
            _packageSource = packageSource;
            _httpClient = httpClient;

            // Starts as NotChecked, so UpdateAvailable is false until a check completes.
            _lastStatus = UpdateStatus.CreateUnknown();
        }

        public IUpdateStatus LastStatus
        {
            get
            {
                lock (_lock)
                {
                    return _lastStatus;
                }
            }
            // Stores under the lock, then logs and raises LastStatusUpdated outside it, so
            // handlers never run while holding _lock and a racing setter may change the value
            // before a handler reads it.
            set
            {
                lock (_lock)
                {
                    _lastStatus = value;
                }

                _logger.LogInformation("Updating last updates status: {Status}", value);
                LastStatusUpdated?.Invoke(this, value);
            }
        }

        public bool IsChecking
        {
            get
            {
                lock (_lock)
                {
                    return _isChecking;
                }
            }
            set
            {
                lock (_lock)
                {
                    _isChecking = value;
                }
                IsCheckingChanged?.Invoke(this, value);

            }
        }
        public bool IsUpdating
        {
            get
            {
                lock (_lock)
                {
                    return _isUpdating;
                }
            }
            set
            {
                lock (_lock)
                {
                    _isUpdating = value;
                }
                IsUpdatingChanged?.Invoke(this, value);
            }
        }
        /// <summary>
        /// Null when the PackageManager lookup failed or the package has no App Installer info.
        /// </summary>
        public Uri AppInstallerUri => _packageSource.CurrentPackageFromPackageManager?.GetAppInstallerInfo()?.Uri;

        /// <summary>
        /// Based on Package.Current, while checks and installs use the PackageManager copy.
        /// </summary>
        protected bool HasPackage => _packageSource.HasCurrentPackage;

        public Task<IUpdateStatus> CheckStatusAsync()
        {
            return _checkSemaphore.RunAsync(CheckStatusUnsafeAsync);
        }

        /// <summary>
        /// IsChecking is reset in finally even when the check throws; LastStatus is set only when a
        /// status is returned.
        /// </summary>
        private async Task<IUpdateStatus> CheckStatusUnsafeAsync()
        {
            IsChecking = true;
            try
            {
                var status = await GetStatusUnsafeAsync();
                LastStatus = status;
                return status;
            }
            finally
            {
                IsChecking = false;
            }
        }

        /// <summary>
        /// Returns a status instead of throwing for any failure inside the try. On an Error
        /// availability it GETs the App Installer URI. Unreachable gives Offline. Reachable on the
        /// first attempt recurses once with isRetrying set, which opens a nested logging scope and
        /// takes a new start time. A second Error gives an Error status carrying ExtendedError.
        /// </summary>
        protected virtual async Task<IUpdateStatus> GetStatusUnsafeAsync(bool isRetrying = false)
        {
            var now = DateTime.Now;

            using var _ = _logger.NewScope(s => s.Operation(UpdateOperation.CheckForUpdates));

            _logger.LogStartOperation("Starting check for updates");
            if (!HasPackage)
            {
                _logger.LogEndOperationFailure("Cannot check for updates, no package available");
                return UpdateStatus.CreateNotUpdatable(now);
            }

            // If this lookup returned null, the call below throws and the catch turns it into an
            // Error status.
            var appPackage = _packageSource.CurrentPackageFromPackageManager;

            try
            {
                var updateResult = await appPackage.CheckUpdateAvailabilityAsync();

#pragma warning disable S1871
                switch (updateResult?.Availability)
                {
                    case Windows.ApplicationModel.PackageUpdateAvailability.Error:
                    {
                        // Sadly error codes don't map well
                        // https://learn.microsoft.com/en-us/uwp/api/windows.applicationmodel.packageupdateavailability?view=winrt-26100
                        // https://learn.microsoft.com/en-us/windows/win32/debug/system-error-codes
                        //   0x80188303, //System.Net.Http.HttpRequestException (0x80072EFD): An error occurred while sending the request. ---> System.Net.WebException (0x80072EFD): Unable to connect to the remote server ---> System.Net.Sockets.SocketException (0x80072EFD): No connection could be made because the target machine actively refused it. (127.0.0.1:443)
                        _logger.LogInformation(updateResult.ExtendedError,
                            "Received error response checking for updates: {Error}",
                            updateResult.ExtendedError.Message);

                        // Because of the issue above, need to check for HttpRequestException manually
                        var remoteServerAccessible =
                            await IsAppInstallerAccessibleAsync(
                                appPackage.GetAppInstallerInfo().Uri);
                        if (!remoteServerAccessible)
                        {
                            _logger.LogEndOperationFailure("Error checking for updates, appinstaller is inaccessible");
                            return UpdateStatus.CreateOffline(now);
                        }

                        if (!isRetrying)
                        {
                            _logger.LogInformation("Error checking for updates, retrying");
                            return await GetStatusUnsafeAsync(true);
                        }

                        _logger.LogEndOperationFailure(updateResult.ExtendedError,
                            "Failed to check for updates: {Result}", updateResult);
                        // Built from the exception, so Availability is Error and HasError is true.
                        return UpdateStatus.Create(now, updateResult.ExtendedError);
                    }
                    // Every non-Error availability, such as NoUpdates, Available or Required, is
                    // converted by UpdateStatus.Create.
                    default:
                    {
                        _logger.LogEndOperationSuccess("Completed check for updates: {Availability}", updateResult.Availability);
                        return UpdateStatus.Create(now, updateResult);
                    }
                }
#pragma warning restore S1871
            }
            catch (Exception e)
            {
                // Any other failure becomes an Error status stamped with the original start time.
                _logger.LogEndOperationFailure(e, "Unexpected error checking for updates");
                return UpdateStatus.Create(now, e);
            }
        }

        /// <summary>
        /// Used only to separate an unreachable server from other update errors.
        /// </summary>
        private async Task<bool> IsAppInstallerAccessibleAsync(Uri appInstallerUri)
        {
            try
            {
                // HEAD or GET? For whatever reason HEAD doesn't seem to work :shrug:
                using var response = await _httpClient.GetAsync(appInstallerUri);
                // True only for a 2xx response; the response is disposed on leaving the block.
                return response.IsSuccessStatusCode;
            }
            catch
            {
                // Any exception, such as a network failure or an invalid URI, counts as
                // inaccessible.
                return false;
            }
        }

        /// <summary>
        /// Trusts a cached positive status and avoids a new check. Example: after startup fails
        /// offline, LastStatus is Offline, UpdateAvailable is false, and a fresh check runs here.
        /// </summary>
        private async Task<bool> IsUpdateAvailableAsync()
        {
            var isUpdateAvailable = LastStatus.UpdateAvailable;
            if (!isUpdateAvailable) isUpdateAvailable = (await CheckStatusAsync()).UpdateAvailable;
            return isUpdateAvailable;
        }

        /// <summary>
        /// Returns true after the install operation completes and false when no update is found.
        /// Exceptions are logged and rethrown, and IsUpdating is cleared in finally on every path.
        /// </summary>
        public virtual async Task<bool> TryUpdateAsync(Action<int> updatePercentage, bool restart = true)
        {
            using var _ =
                _logger.NewScope(s => s.Operation(Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Logging.UpdateOperation.Update));

            try
            {
                // Set inside the try so the finally always clears it.
                IsUpdating = true;

                await Task.Delay(TimeSpan.FromSeconds(1));

                if (await IsUpdateAvailableAsync())
                {
                    if (restart)
                    {
                        // Must register for restart BEFORE doing the update
                        RegisterForRelaunch();
                    }

                    await UpdateAsync(updatePercentage);

                    _logger.LogInformation("Completed application update");

                    return true;
                }

                _logger.LogEndOperationWarning(
                    "Not updating, as no update available");

                return false;
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Error updating application");
                throw;
            }
            finally
            {
                IsUpdating = false;
            }
        }

        /// <summary>
        /// Passes no command line and no restart flags to the relaunch helper.
        /// </summary>
        protected void RegisterForRelaunch()
        {
            RelaunchHelper.RegisterApplicationRestart(null, RelaunchHelper.RestartFlags.NONE);
        }

        private async Task UpdateAsync(Action<int> progressAction)
        {
            var packageManager = new Windows.Management.Deployment.PackageManager();
            var uri = _packageSource.CurrentPackageFromPackageManager.GetAppInstallerInfo().Uri;

            _logger.LogInformation("Calling AddPackageByAppInstallerFileAsync {Uri}", uri);

            // ForceTargetAppShutdown lets the installer close this running app, so the process can
            // end while this operation is pending; the relaunch registered earlier brings it back.
            var operationInfo = packageManager.AddPackageByAppInstallerFileAsync(uri,
                Windows.Management.Deployment.AddPackageByAppInstallerOptions.ForceTargetAppShutdown,
                packageManager.GetDefaultPackageVolume());
            // Forwards each progress report to the caller's callback, casting the percentage to
            // int.
            operationInfo.Progress = (_, progress) =>
            {
                progressAction((int) progress.percentage);
                _logger.LogInformation("Update progress {Percent}% {State}", progress.percentage, progress.state);
            };

            _logger.LogInformation("Called AddPackageByAppInstallerFileAsync");

            await operationInfo;

            _logger.LogInformation("Awaited AddPackageByAppInstallerFileAsync");
        }

        /// <summary>
        /// Fire-and-forget: startup returns immediately, and the result reaches listeners through
        /// LastStatusUpdated.
        /// </summary>
        public Task StartupAsync()
        {
            _ = CheckStatusAsync();
            return Task.CompletedTask;
        }
    }
}
