/*
 * Stores the single saved set of serial-number pools at machine scope in the object database. It
 * passes that scope, an item type and two names to the base repository, which does the reading and
 * writing.
 */
using Pelravel.Responder.Core.Configuration.Internal.SerialNumbers.Models;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;

namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers.Repository;

public class SerialNumberBatchRepository : BaseItemRepositoryUpgradable<SavedSerialNumberBatches>, 
    ISerialNumberBatchRepository
{
    public SerialNumberBatchRepository(
        IObjectDatabase database,
        ILogger<SerialNumberBatchRepository> logger)
		: base(RepositoryScope.Global, 
			database,
			logger,
			ItemType.SerialNumberBatch,
		"Configuration",
		nameof(ItemType.SerialNumberBatch))
	{	}


    static readonly Version s_currentVersion = new(100, 0, 0, 0);
    /// <summary>
    /// Only the current version is configured; no upgrade steps from earlier stored versions are
    /// registered here.
    /// </summary>
    protected override void ConfigureUpgrades(IUpgradeBuilder<SavedSerialNumberBatches> builder)
    {
        builder.SetupCurrent(s_currentVersion);
    }
}
