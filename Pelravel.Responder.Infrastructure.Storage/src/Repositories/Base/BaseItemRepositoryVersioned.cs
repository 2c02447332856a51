using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Model;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories.Base
{
    /// <summary>
    /// Abstract base class for repositories for items that are written with a stored version.
    /// </summary>
    /// <typeparam name="T">The external type.</typeparam>
    public class BaseItemRepositoryVersioned<T> : BaseItemRepository<T, SimpleVersionedWrapper<T>>
        where T : class
    {
        private readonly bool _throwOnUnexpectedFormat;

        public BaseItemRepositoryVersioned(RepositoryScope scope, IObjectDatabase database, ILogger logger, ItemType itemType, string area, string type, bool throwOnUnexpectedFormat = true)
            : base(scope, database, logger, itemType, area, type)
        {
            _throwOnUnexpectedFormat = throwOnUnexpectedFormat;
        }

        protected override SimpleVersionedWrapper<T> ToStored(T external) =>
            new()
            {
                Value = external,
                Version = GetExpectedVersion()
            };

        protected override T? ToExternal(SimpleVersionedWrapper<T>? stored) =>
            stored?.GetValue(GetExpectedVersion(), _throwOnUnexpectedFormat);

        /// <summary>
        /// Gets the version expected by this version of the repository.
        /// The default implementation returns 1.0.0.0.
        /// </summary>
        /// <returns></returns>
        protected virtual string GetExpectedVersion() => new Version(1, 0, 0, 0).ToString();
    }
}
