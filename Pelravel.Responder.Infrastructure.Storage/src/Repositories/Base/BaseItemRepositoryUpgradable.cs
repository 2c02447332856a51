/*
 * Stores a singleton item as an UpgradableVersionedWrapper and delegates conversion in both
 * directions to one UpgradableWrapperConverter per repository instance. Subclasses describe their
 * upgrade steps in ConfigureUpgrades, which the converter receives as a delegate.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Model;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;

namespace Pelravel.Responder.Infrastructure.Storage.Repositories.Base
{
    /// <summary>
    /// Abastract base class for repositories for unversioned upgradable items.
    /// </summary>
    /// <typeparam name="T">The value type.</typeparam>
    public abstract class BaseItemRepositoryUpgradable<T> : BaseItemRepository<T, UpgradableVersionedWrapper>
        where T : class
    {
        private readonly UpgradableWrapperConverter<T> _converter;

        public BaseItemRepositoryUpgradable(RepositoryScope scope, IObjectDatabase database, ILogger logger, ItemType itemType, string area, string type)
            : base(scope, database, logger, itemType, area, type)
        {
            // The converter is created once here and holds the ConfigureUpgrades delegate. Every
            // later ToStored and FromStored call goes through this same converter.
            _converter = new UpgradableWrapperConverter<T>(ConfigureUpgrades);
        }

        /// <summary>
        /// Subclasses register their upgrade steps on the builder passed in here.
        /// </summary>
        protected abstract void ConfigureUpgrades(IUpgradeBuilder<T> builder);

        protected override UpgradableVersionedWrapper ToStored(T external) =>
            _converter.ToStored(external);

        protected override T ToExternal(UpgradableVersionedWrapper stored) =>
            _converter.FromStored(stored);
    }
}
