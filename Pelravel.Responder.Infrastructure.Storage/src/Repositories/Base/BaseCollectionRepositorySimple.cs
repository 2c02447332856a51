/*
 * Collection repository whose stored form is the external type itself. Both conversion hooks
 * return their argument unchanged, so values go to the database as given and come back as read,
 * and subclasses supply only GetId.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories.Base
{
    public abstract class BaseCollectionRepositorySimple<T> : BaseCollectionRepository<T, T>
            where T : class
    {
        protected BaseCollectionRepositorySimple(
            RepositoryScope scope,
            IObjectDatabase database,
            ILogger logger,
            ItemType itemType,
            string area,
            string type
        )
            : base(scope, database, logger, itemType, area, type)
        {
        }

        protected override T ToStored(T external)
        {
            return external;
        }

        protected override T ToExternal(T stored)
        {
            return stored;
        }
    }
}
