using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Logging;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories.Base
{
    /// <summary>
    /// Abstract base class for repositories for values with a single instance with ID independent of type (eg general app settings but not user settings)
    /// and where the values are stored as a single top-level JSON or similar blob.
    /// </summary>
    /// <typeparam name="TExternal">The external inferface type.</typeparam>
    /// <typeparam name="TStored">The internal stored database type.</typeparam>
    public abstract class BaseItemRepository<TExternal, TStored> : IItemRepository<TExternal>
        where TExternal : class
        where TStored : class
    {
        private readonly RepositoryScope _scope;
        private readonly IObjectDatabase _database;
        private readonly ItemType _itemType;
        private readonly string[] _path;
        private readonly string _id;
        private readonly ILogger _logger;

        protected abstract TStored ToStored(TExternal external);

        protected abstract TExternal ToExternal(TStored stored);

        protected BaseItemRepository(RepositoryScope scope, IObjectDatabase database, ILogger logger, ItemType itemType, string area, string type)
        {
            _scope = scope;
            _database = database;
            _logger = logger;
            _itemType = itemType;
            _path = [area];
            _id = type;
        }

        protected ILogger Logger => _logger;

        /// <summary>
        /// Checks for the existence of the single item.
        /// </summary>
        /// <returns></returns>
        public async Task<bool> HasValueAsync()
        {
            using var logScope = BeginDatabaseScope(s => s.ReadItemOperation());
            _logger.LogStartOperation("Checking for {itemType} singleton in repository", _itemType);
            try
            {
                var result = await _database.ContainsAsync<TStored>(_scope, _path, _id);
                _logger.LogEndOperationSuccess("Successfully checked {itemType} singleton in repository, exists={itemExists}", _itemType, result);
                return result;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error checking for {itemType} in repository", _itemType);
                throw;
            }
        }

        /// <summary>
        /// Try to get the singleton value from the database. If it doesn't exist then null is returned.
        /// </summary>
        /// <returns>The item or default/null if it doesn't exist.</returns>
        public virtual async Task<TExternal?> TryGetAsync()
        {
            using var logScope = BeginDatabaseScope(s => s.ReadItemOperation());
            _logger.LogStartOperation("Try getting {itemType} singleton from repository", _itemType);
            try
            {
                var stored = await _database.TryGetAsync<TStored>(_scope, _path, _id);
                if (stored == null)
                {
                    _logger.LogEndOperationSuccess("{itemType} singleton not found in repository", _itemType);
                    return default;
                }
                else
                {
                    var result = ToExternal(stored);
                    _logger.LogEndOperationSuccess("Successfully got {itemType} singleton from repository", _itemType);
                    return result;
                }
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error getting {itemType} from repository", _itemType);
                throw;
            }
        }

        /// <summary>
        /// Get the singleton value from the repository. Throws an exception if it doesn't exist.
        /// </summary>
        /// <returns>The recipient.</returns>
        public async Task<TExternal> GetAsync()
        {
            using var logScope = BeginDatabaseScope(s => s.ReadItemOperation());
            _logger.LogStartOperation("Getting {itemType} singleton from repository", _itemType);
            try
            {
                var stored = await _database.GetAsync<TStored>(_scope, _path, _id);
                var result = ToExternal(stored);
                _logger.LogEndOperationSuccess("Successfully got {itemType} singleton from repository", _itemType);
                return result;
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error getting {itemType} from repository", _itemType);
                throw;
            }
        }

        /// <summary>
        /// Puts the specified value into the singleton database item.
        /// </summary>
        /// <param name="value">The value to be put/replaced.</param>
        /// <returns></returns>
        public virtual async Task PutAsync(TExternal value)
        {
            using var logScope = BeginDatabaseScope(s => s.WriteItemOperation());
            _logger.LogStartOperation("Putting {itemType} singleton into repository", _itemType);
            try
            {
                await _database.PutAsync(_scope, _path, _id, ToStored(value));
                _logger.LogEndOperationSuccess("Successfully put {itemType} singleton into repository", _itemType);
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error putting {itemType} singleton into repository", _itemType);
                throw;
            }
        }

        /// <summary>
        /// Removes the singleton value from the repository, if it exists. Ignores it if it doesn't exist.
        /// </summary>
        /// <returns></returns>
        public async Task RemoveAsync()
        {
            using var logScope = BeginDatabaseScope(s => s.RemoveItemOperation());
            _logger.LogStartOperation("Removing {itemType} singleton from repository", _itemType);
            try
            {
                await _database.RemoveAsync<TExternal>(_scope, _path, _id);
                _logger.LogEndOperationSuccess("Successfully removed {itemType} singleton from repository", _itemType);
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error removing {itemType} singleton from repository", _itemType);
                throw;
            }
        }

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
