using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Logging;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories.Base
{
    /// <summary>
    /// Abstract base class for repositories for unversioned non-upgradable values with a single instance with ID independent of type (eg general app settings but not user settings)
    /// and where the values are stored as a single top-level JSON or similar blob.
    /// </summary>
    /// <typeparam name="T">The type of the singleton item.</typeparam>
    public abstract class BaseItemRepositorySimple<T> : BaseItemRepository<T, T>
        where T : class
    {
        protected BaseItemRepositorySimple(RepositoryScope scope, IObjectDatabase database, ILogger logger, ItemType itemType, string area, string type)
            : base(scope, database, logger, itemType, area, type) { }

        protected override T ToStored(T external) => external;

        protected override T ToExternal(T stored) => stored;
    }
}
