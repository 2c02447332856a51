/*
 * Collection repository that stores each item inside an UpgradableVersionedWrapper, delegating
 * both directions to a converter built from the subclass's ConfigureUpgrades. Reads accept any
 * format version the subclass registered and bring it up to the current type, while writes stamp
 * the converter's current format.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Model;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories.Base
{
    public abstract class BaseCollectionRepositoryUpgradable<T>
            : BaseCollectionRepository<T, UpgradableVersionedWrapper>
            where T : class
    {
        private readonly UpgradableWrapperConverter<T> _converter;

        protected abstract void ConfigureUpgrades(IUpgradeBuilder<T> builder);

        protected BaseCollectionRepositoryUpgradable(
            RepositoryScope scope,
            IObjectDatabase database,
            ILogger logger,
            ItemType itemType,
            string area,
            string type
        )
            : base(scope, database, logger, itemType, area, type)
        {
            // ConfigureUpgrades is invoked from this base constructor, before any derived
            // constructor body runs, so an override must not depend on fields that the derived
            // constructor sets.
            _converter = new UpgradableWrapperConverter<T>(ConfigureUpgrades);
        }

        protected override UpgradableVersionedWrapper ToStored(T external)
        {
            return _converter.ToStored(external);
        }

        protected override T ToExternal(UpgradableVersionedWrapper stored)
        {
            return _converter.FromStored(stored);
        }
    }
}
