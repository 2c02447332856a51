/*
 * Collection repository that wraps each item with a format version string on write and checks that
 * string on read. The expected version comes from an overridable method.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Model;
using System;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories.Base
{
    public abstract class BaseCollectionRepositoryVersioned<T> : BaseCollectionRepository<T, SimpleVersionedWrapper<T>>
            where T : class
    {
        private readonly bool _throwOnUnexpectedFormat;

        protected BaseCollectionRepositoryVersioned(
            RepositoryScope scope,
            IObjectDatabase database,
            ILogger logger,
            ItemType itemType,
            string area,
            string type,
            bool throwOnUnexpectedFormat = true
        )
            : base(scope, database, logger, itemType, area, type)
        {
            _throwOnUnexpectedFormat = throwOnUnexpectedFormat;
        }

        protected override SimpleVersionedWrapper<T> ToStored(T external)
        {
            return new SimpleVersionedWrapper<T>
            {
                Value = external,
                Version = GetExpectedVersion()
            };
        }

        protected override T ToExternal(SimpleVersionedWrapper<T> stored)
        {
            // A null stored wrapper yields null instead of failing. On a version mismatch the
            // wrapper throws FormatException, unless the constructor flag was false, in which case
            // the value is returned anyway.
            return stored?.GetValue(GetExpectedVersion(), _throwOnUnexpectedFormat);
        }

        protected virtual string GetExpectedVersion()
        {
            return new Version(1, 0, 0, 0).ToString();
        }
    }
}
