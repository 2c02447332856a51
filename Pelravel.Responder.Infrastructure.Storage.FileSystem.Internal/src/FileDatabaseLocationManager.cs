/*
 * Resolves file database locations for each repository scope and keeps the one currently loaded
 * for each scope. The load methods build a location, either global, an agency subdirectory, a user
 * subdirectory, or a user nested under an agency, and record it under its scope. GetFileDatabase
 * reads that record. The unload methods remove it and, for top-level scopes, also reset the base
 * manager's cache. The generation methods resolve the same locations but only return their root
 * paths. Every Task-returning method does its work synchronously and returns a completed task.
 */
using System;
using System.Collections.Concurrent;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Internal.Database;
using Pelravel.Responder.Infrastructure.Storage.Internal.Manager;
using Pelravel.Responder.Infrastructure.Storage.Manager;

namespace Pelravel.Responder.Infrastructure.Storage.FileSystem.Internal.Database;

public class FileDatabaseLocationManager : IRepositoryManager, IFileDatabaseLocationManager, IDatabaseLocationGenerator
{
    private const string SubPathUsersInAgency = "Users";

    private readonly ILogger<FileDatabaseLocationManager> _logger;
    private readonly FileBaseDatabaseLocationManager _baseLocationManager;

    /// <summary>
    /// At most one location per scope is held at a time; a new load for a scope replaces the
    /// previous entry.
    /// </summary>
    private readonly ConcurrentDictionary<RepositoryScope, IFileDatabaseLocation> _databaseLocations;

    public FileDatabaseLocationManager(ILogger<FileDatabaseLocationManager> logger, FileBaseDatabaseLocationManager baseLocationManager)
    {
        _logger = logger;
        _baseLocationManager = baseLocationManager;

        _databaseLocations = new ConcurrentDictionary<RepositoryScope, IFileDatabaseLocation>();
    }

    public IFileDatabaseLocation GetFileDatabase(RepositoryScope scope)
    {
        // The indexer throws KeyNotFoundException when the scope has not been loaded or has
        // already been unloaded.
        return _databaseLocations[scope];
    }

    public Task LoadGlobalRepository()
    {
        LoadDatabase(RepositoryScope.Global, GetGlobalDatabase);

        return Task.CompletedTask;
    }

    public Task LoadAgencyRepository(string? agency)
    {
        LoadDatabase(RepositoryScope.Agency, () => GetAgencyDatabase(agency));

        return Task.CompletedTask;
    }

    public Task LoadUserOnlyRepository(string? user)
    {
        LoadDatabase(RepositoryScope.UserOnly, () => GetUserOnlyDatabase(user));

        return Task.CompletedTask;
    }

    public Task LoadUserInAgencyRepository(string? agency, string? user)
    {
        LoadDatabase(RepositoryScope.UserInAgency, () => GetUserInAgencyDatabase(agency, user));

        return Task.CompletedTask;
    }

    private IFileDatabaseLocation GetGlobalDatabase()
    {
        return _baseLocationManager.GlobalDatabase;
    }

    private IFileDatabaseLocation GetAgencyDatabase(string? agency)
    {
        return _baseLocationManager.AgenciesDatabase.GetSubLocation(agency);
    }

    private IFileDatabaseLocation GetUserOnlyDatabase(string? user)
    {
        return _baseLocationManager.UsersOnlyDatabase.GetSubLocation(user);
    }

    private IFileDatabaseLocation GetUserInAgencyDatabase(string? agency, string? user)
    {
        // Resolves the agency's directory, then its fixed Users subdirectory, then the user's
        // directory, which keeps these users apart from the top-level Users database.
        return GetAgencyDatabase(agency)
            .GetSubLocation(SubPathUsersInAgency)
            .GetSubLocation(user);
    }

    public Task UnloadGlobalRepository()
    {
        UnloadDatabase(RepositoryScope.Global);
        // Resetting after removal means the next load constructs a new global location that scans
        // its directory again.
        _baseLocationManager.ResetGlobalDatabase();

        return Task.CompletedTask;
    }

    public Task UnloadAgencyRepository()
    {
        UnloadDatabase(RepositoryScope.Agency);
        _baseLocationManager.ResetAgenciesDatabase();

        return Task.CompletedTask;
    }

    public Task UnloadUserOnlyRepository()
    {
        UnloadDatabase(RepositoryScope.UserOnly);
        _baseLocationManager.ResetUsersOnlyDatabase();

        return Task.CompletedTask;
    }

    public Task UnloadUserInAgencyRepository()
    {
        // No base reset is needed: these locations are cached inside the agencies database tree,
        // which is dropped when the agency repository is reset.
        UnloadDatabase(RepositoryScope.UserInAgency);

        return Task.CompletedTask;
    }

    #region Generation

    /// <summary>
    /// Path generation goes through the same lookups as loading, so it can create directories and
    /// reserve names even when no scope is loaded.
    /// </summary>
    public string GenerateGlobalBasePath()
    {
        return GetGlobalDatabase().GetRootPath();
    }

    public string GenerateAgencyBasePath(string agency)
    {
        return GetAgencyDatabase(agency).GetRootPath();
    }

    public string GenerateUserOnlyBasePath(string user)
    {
        return GetUserOnlyDatabase(user).GetRootPath();
    }

    public string GenerateUserInAgencyBasePath(string agency, string user)
    {
        return GetUserInAgencyDatabase(agency, user).GetRootPath();
    }

    #endregion

    private void LoadDatabase(RepositoryScope scope, Func<IFileDatabaseLocation> databaseProducer)
    {
        _logger.LogInformation("Loading database location for scope {scope}", scope);

        // The producer runs right away, so directory creation happens during the load call, and
        // any exception it throws leaves the previous entry in place.
        _databaseLocations[scope] = databaseProducer.Invoke();
    }

    private void UnloadDatabase(RepositoryScope scope)
    {
        _logger.LogInformation("Unloading database location for scope {scope}", scope);

        _databaseLocations.TryRemove(scope, out _);
    }
}
