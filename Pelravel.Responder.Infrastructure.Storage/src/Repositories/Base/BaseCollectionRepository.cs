/*
 * Generic repository for a collection of items kept under one area/type path in an object
 * database, each addressed by a string id. Callers work with an external type, and subclasses
 * supply the conversion to and from the stored type plus the id extraction, which every operation
 * routes through. Each public operation opens a logging scope tagged with the repository scope,
 * the item type and the specific operation. It then logs the start and either success or failure,
 * and rethrows any exception unchanged after logging it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories.Base
{
    public abstract class BaseCollectionRepository<TExternal, TStored> : ICollectionRepository<TExternal>
            where TExternal : class
            where TStored : class
    {
        private readonly RepositoryScope _scope;
        private readonly IObjectDatabase _database;
        private readonly ItemType _itemType;
        /// <summary>
        /// Two-segment location inside the database, area then type, passed with every database
        /// call.
        /// </summary>
        private readonly string[] _path;
        private readonly ILogger _logger;

        /// <summary>
        /// Subclass hooks: ToStored runs on each write, ToExternal runs on each item read back, and
        /// GetId picks the key a value is written under.
        /// </summary>
        protected abstract TStored ToStored(TExternal external);

        protected abstract TExternal ToExternal(TStored stored);

        protected abstract string GetId(TExternal value);

        protected BaseCollectionRepository(
            RepositoryScope scope,
            IObjectDatabase database,
            ILogger logger,
            ItemType itemType,
            string area,
            string type
        )
        {
            _scope = scope;
            _database = database;
            _logger = logger;
            _itemType = itemType;
            _path = new[] { area, type };
        }

        public async Task PutAsync(TExternal value)
        {
            // The id is taken before the scope opens so that it can tag the log scope, which means
            // an exception from GetId is thrown before anything is logged.
            var id = GetId(value);

            using (BeginDatabaseScope(s => s.WriteItemOperation().ItemId(id)))
            {
                _logger.LogStartOperation("Putting {itemType} into repository", _itemType);
                try
                {
                    // Conversion happens inside the try, so a ToStored failure is logged as a put
                    // failure before being rethrown.
                    await _database.PutAsync(_scope, _path, id, ToStored(value));
                    _logger.LogEndOperationSuccess("Successfully put {itemType} into repository", _itemType);
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "Error putting {itemType} into repository", _itemType);
                    throw;
                }
            }
        }

        public async Task<TExternal> TryGetAsync(string id)
        {
            using (BeginDatabaseScope(s => s.ReadItemOperation(id)))
            {
                _logger.LogStartOperation("Try getting {itemType} from repository", _itemType);
                try
                {
                    var storedItem = await _database.TryGetAsync<TStored>(_scope, _path, id);
                    // Absence is reported as a success with a null result, and ToExternal is not
                    // called for it.
                    if (storedItem is null)
                    {
                        _logger.LogEndOperationSuccess("{itemType} not found in repository", _itemType);
                        return null;
                    }

                    var external = ToExternal(storedItem);
                    _logger.LogEndOperationSuccess("Successfully got {itemType} from repository", _itemType);
                    return external;
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "Error getting {itemType} from repository", _itemType);
                    throw;
                }
            }
        }

        /// <summary>
        /// Same logging pattern as TryGetAsync, but the database result goes to ToExternal without
        /// a null check.
        /// </summary>
        public async Task<TExternal> GetAsync(string id)
        {
            using (BeginDatabaseScope(s => s.ReadItemOperation(id)))
            {
                _logger.LogStartOperation("Getting {itemType} from repository", _itemType);
                try
                {
                    var storedItem = await _database.GetAsync<TStored>(_scope, _path, id);
                    var external = ToExternal(storedItem);
                    _logger.LogEndOperationSuccess("Successfully got {itemType} from repository", _itemType);
                    return external;
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "Error getting {itemType} from repository", _itemType);
                    throw;
                }
            }
        }

        public async Task<IEnumerable<TExternal>> GetAllAsync()
        {
            using (BeginDatabaseScope(s => s.ReadAllOperation()))
            {
                _logger.LogStartOperation("Getting all {typeName} from repository", _itemType);
                try
                {
                    var allItems = await _database.GetAllAsync<TStored>(_scope, _path);
                    // ToList forces every conversion here, inside the try, so a conversion failure
                    // is logged and the count logged below is the real item count. An empty
                    // collection yields an empty list.
                    var allExternal = allItems.Select(ToExternal).ToList();
                    _logger.LogEndOperationSuccess("Successfully got all {itemCount} {typeName} from repository", allExternal.Count, _itemType);
                    return allExternal;
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "Error getting all {typeName} from repository", _itemType);
                    throw;
                }
            }
        }

        public async Task RemoveAsync(string id)
        {
            using (BeginDatabaseScope(s => s.RemoveItemOperation(id)))
            {
                _logger.LogStartOperation("Removing {typeName} from repository", _itemType);
                try
                {
                    await _database.RemoveAsync<TExternal>(_scope, _path, id);
                    _logger.LogEndOperationSuccess("Successfully removed {typeName} from repository", _itemType);
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "Error removing {typeName} from repository", _itemType);
                    throw;
                }
            }
        }

        public async Task RemoveAllAsync()
        {
            using (BeginDatabaseScope(s => s.RemoveAllOperation()))
            {
                _logger.LogStartOperation("Removing all {typeName} from repository", _itemType);
                try
                {
                    await _database.RemoveAllAsync<TExternal>(_scope, _path);
                    _logger.LogEndOperationSuccess("Successfully removed all {typeName} from repository", _itemType);
                }
                catch (Exception e)
                {
                    _logger.LogEndOperationFailure(e, "Error removing all {typeName} from repository", _itemType);
                    throw;
                }
            }
        }

        /// <summary>
        /// Builds the scope shared by all operations. The database scope and item type are set
        /// first, then the caller's action adds the operation tags, for example WriteItemOperation
        /// plus ItemId(id) for a put. Disposing the returned object at the end of each using block
        /// ends the scope.
        /// </summary>
        private IDisposable BeginDatabaseScope(Action<ILogScope> configureScopeAction)
        {
            return _logger.NewScope(s =>
            {
                s.DatabaseScope(_scope);
                s.ItemType(_itemType);
                configureScopeAction(s);
            }, true);
        }
    }
}
