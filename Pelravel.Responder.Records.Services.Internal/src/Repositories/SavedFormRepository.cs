using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using Pelravel.Responder.Records.Services.Internal.Repositories.Upgrades;

namespace Pelravel.Responder.Records.Services.Internal.Repositories {
	public class SavedFormRepository : BaseCollectionRepositoryUpgradable<SavedForm>, ISavedFormRepository {

		private static readonly Version s_currentV2MetaVersion = new Version(major: 2, minor: 0, build: 0, revision: 0);
		private static readonly Version s_v1MetaWithIsOnServerVersion = new Version(major: 1, minor: 1, build: 0, revision: 0);
		private static readonly Version s_initialV1MetaWithoutIsOnServerVersion = new Version(major: 1, minor: 0, build: 0, revision: 0);

		public SavedFormRepository(ILogger<SavedFormRepository> logger, IObjectDatabase objectDatabase)
			: base(RepositoryScope.Users, objectDatabase, logger, ItemType.RecordForm, "Records", "Forms") {
		}

		/// <summary>
		/// Forms with the same ClientId are stored under the same id.
		/// </summary>
		protected override string GetId(SavedForm value) => value.ClientId;

		protected override void ConfigureUpgrades(IUpgradeBuilder<SavedForm> builder) {
			builder.SetupCurrent(s_currentV2MetaVersion);

			builder.SetupObjectUpgrade<SavedForm>(s_v1MetaWithIsOnServerVersion, UpgradeFromV1MetaWithIsOnServerVersion);
			builder.SetupObjectUpgrade<SavedForm>(s_initialV1MetaWithoutIsOnServerVersion, UpgradeFromInitialV1MetaWithoutIsOnServerVersion);
		}

		private SavedForm UpgradeFromV1MetaWithIsOnServerVersion(SavedForm savedForm) {
			return new MetaV1ToV2Upgrader(savedForm).Upgrade();
		}

		private SavedForm UpgradeFromInitialV1MetaWithoutIsOnServerVersion(SavedForm savedForm) {
			return this.UpgradeFromV1MetaWithIsOnServerVersion(new IntroduceIsOnServerUpgrader(savedForm).Upgrade());
		}
	}
}
