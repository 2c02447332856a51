/*
 * Persists the saved serial-number batches through the upgradable base repository. It passes the
 * static scope, the SerialNumberBatches item type, "Configuration" and that item type's name to
 * the base.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Internal.SerialNumbers.Models;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using System;

namespace Pelravel.Responder.Core.Configuration.Internal.SerialNumbers.Repository;

public class SerialNumberBatchRepository : BaseItemRepositoryUpgradable<SavedSerialNumberBatches>, ISerialNumberBatchRepository
{
    private static readonly Version s_currentVersion = new(100, 0, 0, 0);

    public SerialNumberBatchRepository(IObjectDatabase database, ILogger<SerialNumberBatchRepository> logger) : base(RepositoryScope.Static, database, logger, ItemType.SerialNumberBatches, "Configuration", ItemType.SerialNumberBatches.ToString()) { }

    protected override void ConfigureUpgrades(IUpgradeBuilder<SavedSerialNumberBatches> builder)
    {
        builder.SetupCurrent(s_currentVersion);
    }
}
