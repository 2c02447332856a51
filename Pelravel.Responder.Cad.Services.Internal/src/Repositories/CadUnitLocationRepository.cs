using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using Microsoft.Extensions.Logging;
using System;


namespace Pelravel.Responder.Cad.Services.Internal.Repositories
{

public class CadUnitLocationRepository
    : BaseCollectionRepositoryUpgradable<EventResponseUnitLocation>, ICadUnitLocationRepository
{
    public CadUnitLocationRepository(IObjectDatabase database, ILogger<CadUnitLocationRepository> logger)
        : base(RepositoryScope.Agency, database, logger, ItemType.CacheUnitLocation, "Cad", "UnitLocation")
    {
    }

    private static readonly System.Version s_currentVersion = new System.Version(1, 0, 0, 0);
    protected override void ConfigureUpgrades(IUpgradeBuilder<EventResponseUnitLocation> builder)
    {
        builder.SetupCurrent(s_currentVersion);
    }
    /// <summary>
    /// Two locations with the same EntityId share one key.
    /// </summary>
    protected override string GetId(EventResponseUnitLocation value) => value.EntityId;
}
}
