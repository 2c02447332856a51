/*
 * Resolves the app-data root and its temp subfolder once, at construction, and creates both. It
 * then hands out named subfolders under either one. Creation failures are only logged, so callers
 * can receive paths that do not exist. On shutdown the whole temp folder is deleted recursively,
 * and the next construction creates it again.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Manager;

public class StorageLocationManager : IStorageLocationManager, IShutdownAware
{
    private readonly ILogger<StorageLocationManager> _logger;

    public string AppDataDirectory { get; }
    public string AppTempDataDirectory { get; }

    public StorageLocationManager(ILogger<StorageLocationManager> logger, IHostEnvironment hostEnvironment)
    {
        _logger = logger;

        AppDataDirectory = AppDataDirectoryLocator.GetAppDataDirectoryLocation(hostEnvironment);
        AppTempDataDirectory = Path.Combine(AppDataDirectory, "temp");

        EnsureDirectoryExists(AppDataDirectory);
        EnsureDirectoryExists(AppTempDataDirectory);
    }


    public string CreateAppDataSubDirectory(string name)
    {
        return CreateSubDirectory(AppDataDirectory, name);
    }

    public string CreateTempDataSubDirectory(string name)
    {
        return CreateSubDirectory(AppTempDataDirectory, name);
    }

    /// <summary>
    /// The recursive delete also removes every folder handed out by CreateTempDataSubDirectory. Any
    /// failure is logged, and shutdown still completes.
    /// </summary>
    public virtual Task ShutdownAsync()
    {
        try
        {
            Directory.Delete(AppTempDataDirectory, true);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error deleting temp data directory");
        }

        return Task.CompletedTask;
    }

    /// <summary>
    /// Directory.CreateDirectory succeeds without change when the folder already exists, so
    /// repeated calls with the same name return the same path.
    /// </summary>
    protected void EnsureDirectoryExists(string directory)
    {
        try
        {
            Directory.CreateDirectory(directory);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error creating app data sub directory");
        }
    }

    /// <summary>
    /// Returns the combined path even when creating the folder failed.
    /// </summary>
    private string CreateSubDirectory(string root, string name)
    {
        string dir = Path.Combine(root, name);
        EnsureDirectoryExists(dir);
        return dir;
    }
    }
