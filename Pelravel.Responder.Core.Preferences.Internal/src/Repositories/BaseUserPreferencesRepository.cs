using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Preferences.Internal.Context;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using System;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Core.Preferences.Internal.Repositories
{
    public abstract class BaseUserPreferencesRepository : BaseItemRepositoryUpgradable<Internal.Preferences>
    {
        private static readonly Version s_noGroupingTogglesVersion = new Version(1, 0, 0, 0);
        private static readonly Version s_currentVersion = new Version(2, 0, 0, 0);

        protected BaseUserPreferencesRepository(
            RepositoryScope scope,
            IObjectDatabase database,
            ILogger logger,
            ItemType itemType,
            string area,
            string type) :
                base(scope, database, logger, itemType, area, type)
        {
        }

        protected override void ConfigureUpgrades(IUpgradeBuilder<Internal.Preferences> builder)
        {
            builder.SetupCurrent(s_currentVersion);
            builder.SetupObjectUpgrade<NonGroupingToggleUserPreferences>(s_noGroupingTogglesVersion, UpgradeFromNonGroupingToggles);
        }

        /// <summary>
        /// Copies the five fields the old shape had; the two grouping toggles are not set and keep
        /// their Preferences defaults of false. For example, an old item with scale 1.5 and light
        /// mode off comes back with scale 1.5, light mode off and both toggles false.
        /// </summary>
        private static Internal.Preferences UpgradeFromNonGroupingToggles(NonGroupingToggleUserPreferences oldPreferences)
        {
            return new Internal.Preferences
            {
                ApplicationScale = oldPreferences.ApplicationScale,
                IsLightMode = oldPreferences.IsLightMode,
                Position = oldPreferences.Position,
                IsAudioMuted = oldPreferences.IsAudioMuted,
                PrinterName = oldPreferences.PrinterName,
            };
        }
    }
}
