/*
 * Hosts a hidden, in-private WebView2 browser with its own throwaway user data folder for
 * rendering print jobs, and removes both afterwards. The constructor creates the folder, and
 * InitializeAsync must run before WebView or SetDimensions are usable; it also records the browser
 * process id. Dispose stops and closes the controller, then kills that process and deletes the
 * folder in any case, logging failures instead of throwing.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using System.Diagnostics;
using System.IO;

namespace Pelravel.Responder.Infrastructure.Platform.Internal.Printing;

public class OffScreenBrowser : IDisposable
{
    private readonly ILogger<OffScreenBrowser> _logger;
    private static readonly IntPtr HWND_MESSAGE = new(-3); // Message-only window, not visible on screen
    private readonly string _userDataFolder;

    private CoreWebView2Controller? _webViewController;
    private int _processId;
    private bool _isDisposed;

    public OffScreenBrowser(ILogger<OffScreenBrowser> logger, IStorageLocationManager storageLocationManager)
    {
        _logger = logger;
        // Each instance gets its own folder under Printing named with a new GUID, so separate
        // print jobs never share browser data.
        _userDataFolder = storageLocationManager.CreateTempDataSubDirectory(GenerateCacheSubDirectory());
    }

    public CoreWebView2? WebView => _webViewController?.CoreWebView2;

    public async Task<CoreWebView2> InitializeAsync()
    {
        _logger.LogInformation("Initializing webview controller");

        var environment = await CoreWebView2Environment.CreateAsync(null, _userDataFolder);
        var options = environment.CreateCoreWebView2ControllerOptions();
        options.IsInPrivateModeEnabled = true;

        _webViewController = await environment.CreateCoreWebView2ControllerAsync(HWND_MESSAGE, options);
        // Kept so Dispose can kill the browser process tree even if closing the controller fails.
        _processId = (int)_webViewController.CoreWebView2.BrowserProcessId;

        _logger.LogInformation("Webview controller initialized");
        return WebView!;
    }

    public void SetDimensions(int width, int height)
    {
        // Throws if called before InitializeAsync, because the controller is still null.
        var bounds = _webViewController!.Bounds;
        bounds.Width = width;
        bounds.Height = height;
        _webViewController.Bounds = bounds;
    }

    private static string GenerateCacheSubDirectory() => Path.Combine("Printing", $"PrintJob_{Guid.NewGuid()}");

    private void TryForceProcessClose()
    {
        try
        {
            // Kill(true) ends the whole process tree; any failure, such as a process that already
            // exited, is only logged.
            using var process = Process.GetProcessById(_processId);
            process.Kill(true);
            _logger.LogInformation("Killed webview process");
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Exception killing webview process");
        }
    }

    private void TryDeleteUserDataFolder()
    {
        try
        {
            Directory.Delete(_userDataFolder, true);
            _logger.LogInformation("Deleted webview user data folder");
        }
        catch (Exception ex)
        {
            _logger.LogWarning(ex, "Exception deleting webview user data folder");
        }
    }

    public void Dispose()
    {
        if (!_isDisposed)
        {
            try
            {
                // Set before cleanup starts, so a later Dispose call does nothing even if this
                // cleanup threw.
                _isDisposed = true;

                _logger.LogInformation("Cleaning up");
                _webViewController?.CoreWebView2?.Stop();
                _logger.LogInformation("Webview stopped");
                _webViewController?.Close();
                _logger.LogInformation("Closed webview controller");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception cleaning up");
            }
            finally
            {
                // Runs even when stopping or closing threw, so the process and the folder are
                // always attempted.
                TryForceProcessClose();
                TryDeleteUserDataFolder();
            }
        }
    }
}
