/*
 * Lazily builds and caches three top-level file database locations, one for each fixed
 * subdirectory name, and gets each directory path from the storage location manager on first use.
 * A single lock guards all three cache fields, so the getters and the reset methods never
 * interleave. A reset only drops the cached instance, so the next read constructs a fresh location
 * that scans its directory again.
 */
using Pelravel.Responder.Infrastructure.Storage.Manager;

namespace Pelravel.Responder.Infrastructure.Storage.FileSystem.Internal.Database;

public class FileBaseDatabaseLocationManager
{
    private const string SubPathGlobal = "Global";
    private const string SubPathAgencies = "Agencies";
    private const string SubPathUsersOnly = "Users";
    private readonly IStorageLocationManager _storageLocationManager;
    /// <summary>
    /// One lock is shared by all three cached locations, so creating one location blocks reads of
    /// the other two until it finishes.
    /// </summary>
    private readonly object _lock = new object();
    private IFileDatabaseLocation? _globalDatabase;
    private IFileDatabaseLocation? _agenciesDatabase;
    private IFileDatabaseLocation? _usersOnlyDatabase;

    public FileBaseDatabaseLocationManager(IStorageLocationManager storageLocationManager)
    {
        _storageLocationManager = storageLocationManager;
    }

    public IFileDatabaseLocation GlobalDatabase
    {
        get
        {
            lock (_lock)
            {
                // The null-coalescing assignment runs under the lock, so concurrent first reads
                // get the same instance and the directory is scanned only once per cache fill.
                return _globalDatabase ??= CreateDatabase(SubPathGlobal);
            }
        }
    }

    public IFileDatabaseLocation AgenciesDatabase
    {
        get
        {
            lock (_lock)
            {
                return _agenciesDatabase ??= CreateDatabase(SubPathAgencies);
            }
        }
    }

    public IFileDatabaseLocation UsersOnlyDatabase
    {
        get
        {
            lock (_lock)
            {
                return _usersOnlyDatabase ??= CreateDatabase(SubPathUsersOnly);
            }
        }
    }

    public void ResetGlobalDatabase()
    {
        lock (_lock)
        {
            // Instances handed out earlier stay usable; only later reads get a newly constructed
            // location.
            _globalDatabase = null;
        }
    }

    public void ResetAgenciesDatabase()
    {
        lock (_lock)
        {
            _agenciesDatabase = null;
        }
    }

    public void ResetUsersOnlyDatabase()
    {
        lock (_lock)
        {
            _usersOnlyDatabase = null;
        }
    }

    private IFileDatabaseLocation CreateDatabase(string subPath)
    {
        return new FileDatabaseLocation(GetFullPath(subPath));
    }

    private string GetFullPath(string subPath)
    {
        // The returned string becomes the root path that the new location creates and scans.
        return _storageLocationManager.CreateAppDataSubDirectory(subPath);
    }
}
