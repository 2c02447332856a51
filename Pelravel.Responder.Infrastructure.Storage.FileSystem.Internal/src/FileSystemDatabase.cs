/*
 * Stores and reads byte streams as individual files, addressed by a scope, a list of path
 * components and an id. Every public method first turns scope and path into a location. It starts
 * at the scope's root from the location manager, descends one sub-location per component, and then
 * asks that location for a directory path or an item file path. Writes go to a GUID-named file in
 * the app temp directory, are flushed to disk, and are then moved over the target, so the target
 * only changes once a complete file exists. Reads hand a read-only file stream to a
 * caller-supplied reader callback. Each operation runs inside a logging scope that records start,
 * success or failure, and errors are rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Storage.Database;
using System.IO;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.Storage.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;

namespace Pelravel.Responder.Infrastructure.Storage.FileSystem.Internal.Database
{
    public class FileSystemDatabase : IStreamDatabase
    {
        /// <summary>
        /// Resolves the root location for each scope; all item and directory paths are derived from
        /// it in GetDatabaseLocation.
        /// </summary>
        private readonly IFileDatabaseLocationManager _databaseManager;
        private readonly ILogger<FileSystemDatabase> _logger;
        /// <summary>
        /// Used only to find the app temp directory that PutAsync writes into before moving a file
        /// into place.
        /// </summary>
        private readonly IStorageLocationManager _storageLocationManager;

        public FileSystemDatabase(IFileDatabaseLocationManager databaseManager, ILogger<FileSystemDatabase> logger, IStorageLocationManager storageLocationManager)
        {
            _databaseManager = databaseManager;
            _logger = logger;
            _storageLocationManager = storageLocationManager;
        }

        /// <summary>
        /// The writer callback fills the stream. The target file is replaced only after the
        /// callback and the flush succeed; on any failure the temp file is deleted and the
        /// exception rethrown.
        /// </summary>
        public async Task PutAsync(RepositoryScope scope, string[] path, string id, System.Func<Stream, Task> writer)
        {
            string tempFilePath = GetTempFilePath();
            string filePath = GetFilePath(scope, path, id);

            using (_logger.NewScope(s => s.FileSystemDbWriteOperation().FilePath(filePath).TempFilePath(tempFilePath)))
            {
                try
                {
                    _logger.LogStartOperation("Start database write");

                    await using (var fs = File.Create(tempFilePath))
                    {
                        // The writer gets a wrapper whose Close does nothing, so if the writer
                        // closes the stream it was given, fs stays open for the Flush(true) below.
                        var closeSuppressingStream = new SuppressCloseDelegatingStream(fs);
                        await writer(closeSuppressingStream).ConfigureAwait(false);
                        // ensure we have flushed any pending changes last, when the underlying stream is still active
                        fs.Flush(true);
                    }

                    _logger.LogInformation("Successfully wrote to temp file {tempFilePath}", tempFilePath);
                    // Overwrite replaces any existing item with the same id; if the move throws,
                    // the catch below removes the temp file.
                    File.Move(tempFilePath, filePath, overwrite: true);
                    _logger.LogEndOperationSuccess("Successfully wrote to database");
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "Error writing to database");
                    try
                    {
                        // Cleanup failures are only logged, so the caller sees the original write
                        // error rather than the delete error.
                        File.Delete(tempFilePath);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogEndOperationFailure(ex, $"Error deleting {tempFilePath}");
                    }

                    throw;
                }
            }
        }


        /// <summary>
        /// Returns default when no file exists for the id: null for reference types, the type's
        /// default value otherwise. Read errors are logged and rethrown rather than treated as
        /// missing.
        /// </summary>
        public async Task<T?> TryGetAsync<T>(RepositoryScope scope, string[] path, string id, System.Func<Stream, Task<T>> reader)
        {
            string filePath = GetFilePath(scope, path, id);

            using (_logger.NewScope(s => s.FileSystemDbReadOperation().FilePath(filePath)))
            {
                _logger.LogStartOperation("Start database try get");

                try
                {
                    // If the file is removed between this check and the open, FileMode.Open
                    // throws, and the error is logged and rethrown like any other read failure.
                    if (File.Exists(filePath))
                    {
                        var result = await GetFileAsync(filePath, reader);
                        _logger.LogEndOperationSuccess($"Successfully got from database");
                        return result;
                    }

                    _logger.LogEndOperationSuccess($"Not found in database");
                    return default;
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "Error reading from database");
                    throw;
                }
            }
        }


        /// <summary>
        /// Unlike TryGetAsync there is no existence check, so a missing id surfaces as the
        /// FileNotFoundException thrown when FileStream opens the file.
        /// </summary>
        public async Task<T> GetAsync<T>(RepositoryScope scope, string[] path, string id, System.Func<Stream, Task<T>> reader)
        {
            string filePath = GetFilePath(scope, path, id);

            using (_logger.NewScope(s => s.FileSystemDbReadOperation().FilePath(filePath)))
            {
                _logger.LogStartOperation("Start database get");

                try
                {
                    var result = await GetFileAsync(filePath, reader);
                    _logger.LogEndOperationSuccess($"Successfully got from database");
                    return result;
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "Error reading from database");
                    throw;
                }
            }
        }

        /// <summary>
        /// The stream is opened synchronously and returned through a completed task. The caller
        /// owns it and must dispose it, and the logging scope ends before any byte is read.
        /// </summary>
        public Task<Stream> OpenReadStreamAsync(RepositoryScope scope, string[] path, string id)
        {
            string filePath = GetFilePath(scope, path, id);

            using (_logger.NewScope(s => s.FileSystemDbReadOperation().FilePath(filePath)))
            {
                _logger.LogStartOperation("Start database get stream");

                try
                {
                    var result = OpenReadStream(filePath);
                    _logger.LogEndOperationSuccess($"Successfully got stream from database");
                    return Task.FromResult(result);
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "Error getting stream from database");
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads every file directly in the directory, without visiting subdirectories, and returns
        /// what could be read. A file whose read fails is logged and left out. With three files and
        /// one unreadable, the result holds two items and the end is logged as a warning, not a
        /// failure.
        /// </summary>
        public async Task<IEnumerable<T>> GetAllAsync<T>(RepositoryScope scope, string[] path, System.Func<Stream, Task<T>> reader)
        {
            string dirPath = GetDirectoryPath(scope, path);
            bool hasErrors = false;
            
            using (_logger.NewScope(s => s.FileSystemDbReadOperation().DirectoryPath(dirPath)))
            {
                _logger.LogStartOperation("Start database read all");

                try
                {
                    var items = new List<T>();
                    // A missing directory or an error while enumerating reaches the outer catch
                    // and fails the whole call, unlike a single file's read error.
                    foreach (var filePath in Directory.EnumerateFiles(dirPath))
                    {
                        using (_logger.NewScope(s => s.FilePath(filePath)))
                        {
                            try
                            {
                                _logger.LogInformation("Reading file {filePath}", filePath);
                                var item = await GetFileAsync(filePath, reader);
                                items.Add(item);
                            }
                            catch (Exception e)
                            {
                                hasErrors = true;
                                _logger.LogError(e, "Error reading file {filePath}", filePath);
                            }
                        }
                    }

                    if (hasErrors)
                    {
                        _logger.LogEndOperationWarning("Database read encountered errors");
                    }
                    else
                    {
                        _logger.LogEndOperationSuccess("Successfully read all from database, count {itemCount}", items.Count);
                    }

                    return items;
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "Error reading all from database");
                    throw;
                }
            }
        }


        /// <summary>
        /// The stream is disposed once the reader's task completes, so the reader must finish with
        /// it and not keep it beyond its own await.
        /// </summary>
        private async Task<T> GetFileAsync<T>(string filePath, System.Func<Stream, Task<T>> reader)
        {
            await using (var fileStream = OpenReadStream(filePath))
            {
                return await reader(fileStream);
            }
        }


        /// <summary>
        /// FileMode.Open throws if the file is absent. This FileStream constructor shares the file
        /// for reading only, so other readers can open it at the same time.
        /// </summary>
        private Stream OpenReadStream(string filePath)
        {
            return new FileStream(filePath, FileMode.Open, FileAccess.Read);
        }


        /// <summary>
        /// File.Delete does not throw when the file is already gone, so removing an unknown id
        /// still ends as a success.
        /// </summary>
        public async Task RemoveAsync(RepositoryScope scope, string[] path, string id)
        {
            string filePath = GetFilePath(scope, path, id);

            using (_logger.NewScope(s => s.FileSystemDbWriteOperation().FilePath(filePath)))
            {
                try
                {
                    _logger.LogStartOperation("Start database remove");

                    await RemoveFileAsync(filePath);
                    _logger.LogEndOperationSuccess("Successfully removed from database");
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "Error removing from database");
                    throw;
                }
            }
        }


        /// <summary>
        /// Deletes only the files directly in the directory, leaving subdirectories and the
        /// directory itself. Per-file failures are logged and skipped so the remaining files are
        /// still tried. An enumeration failure, such as a missing directory, is logged as a failure
        /// and rethrown.
        /// </summary>
        public async Task RemoveAllAsync(RepositoryScope scope, string[] path)
        {
            string dirPath = GetDirectoryPath(scope, path);
            bool hasErrors = false;
            
            using (_logger.NewScope(s => s.FileSystemDbWriteOperation().DirectoryPath(dirPath)))
            {
                try
                {
                    _logger.LogStartOperation("Start database remove all");
                
                    foreach (var filePath in Directory.EnumerateFiles(dirPath))
                    {
                        using (_logger.NewScope(s => s.FilePath(filePath)))
                        {
                            try
                            {
                                _logger.LogInformation("Removing file");
                                await RemoveFileAsync(filePath);
                            }
                            catch (Exception e)
                            {
                                hasErrors = true;
                                _logger.LogError(e, "Error deleting file {filePath}", filePath);
                            }
                        }
                    }
                
                    if (hasErrors)
                    {
                        _logger.LogEndOperationWarning($"Database remove all encountered errors");
                    }
                    else
                    {
                        _logger.LogEndOperationSuccess("Successfully removed all from database");
                    }
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "Error removing all from database");
                    throw;
                }
            }
        }

        /// <summary>
        /// Deletion is synchronous; the completed task only fits the async call sites.
        /// </summary>
        private Task RemoveFileAsync(string filepath)
        {
            File.Delete(filepath);
            return Task.CompletedTask;
        }


        /// <summary>
        /// Task.Run moves the blocking file check onto the thread pool, and any exception from
        /// StreamExists is carried by the returned task.
        /// </summary>
        public Task<bool> ContainsAsync(RepositoryScope scope, string[] path, string id)
        {
            return Task.Run(() => StreamExists(scope, path, id));
        }

        /// <summary>
        /// Uses the same thread-pool offloading as ContainsAsync; which files count as ids is
        /// decided by the location's GetItemIds.
        /// </summary>
        public Task<IReadOnlyCollection<string>> ListIdsAsync(RepositoryScope scope, string[] path)
        {
            return Task.Run(() => GetStreamIds(scope, path));
        }

        private IReadOnlyCollection<string> GetStreamIds(RepositoryScope scope, string[] path)
        {
            var databaseLocation = GetDatabaseLocation(scope, path);

            using (_logger.NewScope(s => s.FileSystemDbReadOperation().DirectoryPath(databaseLocation.GetRootPath())))
            {
                try
                {
                    _logger.LogStartOperation("Start finding stream IDs");

                    var result = databaseLocation.GetItemIds();

                    _logger.LogEndOperationSuccess("Finished finding stream IDs");
                    return result;
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "Error finding stream IDs");
                    throw;
                }
            }
        }


        /// <summary>
        /// A path that exists but is a directory gives false, since File.Exists only reports files.
        /// </summary>
        private bool StreamExists(RepositoryScope scope, string[] path, string id)
        {
            string filePath = GetFilePath(scope, path, id);

            using (_logger.NewScope(s => s.FileSystemDbReadOperation().FilePath(filePath)))
            {
                try
                {
                    _logger.LogStartOperation("Start check stream exists");

                    bool result = File.Exists(filePath);

                    _logger.LogEndOperationSuccess("Successfully checked stream exists");
                    return result;
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "Error checking if stream exists");
                    throw;
                }
            }
        }

        private string GetDirectoryPath(RepositoryScope scope, string[] path)
        {
            return GetDatabaseLocation(scope, path).GetRootPath();
        }

        private string GetFilePath(RepositoryScope scope, string[] path, string id)
        {
            return GetDatabaseLocation(scope, path).GetItemPath(id);
        }

        /// <summary>
        /// Starts at the scope's root and descends one level per component in order. For example,
        /// ["a", "b"] gives root.GetSubLocation("a").GetSubLocation("b"), and an empty array gives
        /// the root itself; a null array throws in the foreach.
        /// </summary>
        private IFileDatabaseLocation GetDatabaseLocation(RepositoryScope scope, string[] path)
        {
            // start at root
            var databaseLocation = _databaseManager.GetFileDatabase(scope);

            foreach (var component in path)
            {
                databaseLocation = databaseLocation.GetSubLocation(component);
            }

            return databaseLocation;
        }

        /// <summary>
        /// All scopes share one temp directory, and the random GUID name keeps concurrent writes
        /// from colliding on the same temp file.
        /// </summary>
        private string GetTempFilePath()
        {
            return Path.Combine(_storageLocationManager.AppTempDataDirectory, Guid.NewGuid().ToString());
        }
    }
}
