/*
 * Keeps unit locations on the device as an upgradable collection, keyed by each record's EntityId.
 * The upgradable collection base calls back into this class for two things: the upgrade setup and
 * the id of each stored item.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Version = System.Version;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;

namespace Pelravel.Responder.App.Services.Internal.Cad.Repositories;

public class CadUnitLocationRepository : BaseCollectionRepositoryUpgradable<EventResponseUnitLocation>, ICadUnitLocationRepository
{
    public CadUnitLocationRepository(IObjectDatabase database, ILogger<CadUnitLocationRepository> logger)
        : base(RepositoryScope.Agency, database, logger, ItemType.CadUnitLocation, "Cad", "UnitLocation")
    {
    }

    protected override void ConfigureUpgrades(IUpgradeBuilder<EventResponseUnitLocation> builder)
    {
        builder.SetupCurrent(s_currentVersion);
    }

    /// <summary>
    /// Returns the EntityId as it is, with no null check or fallback here.
    /// </summary>
    protected override string GetId(EventResponseUnitLocation value)
        => value.EntityId;

    private static readonly Version s_currentVersion = new(1, 0, 0, 0);
}
