using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Cad.Dtos;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Version = System.Version;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.Services.Internal.Cad.Repositories;

public class CadUnitRepository : BaseCollectionRepositoryUpgradable<AnnotatedUnit>, ICadUnitRepository
{
    public CadUnitRepository(IObjectDatabase database, ILogger<CadUnitRepository> logger)
        : base(RepositoryScope.Agency, database, logger, ItemType.CadUnit, "Cad", "Units")
    {
    }

    protected override void ConfigureUpgrades(IUpgradeBuilder<AnnotatedUnit> builder)
    {
        builder.SetupCurrent(s_currentVersion);

        // The registered step changes the unit in place and returns the same instance.
        builder.SetupObjectUpgrade<AnnotatedUnit>(s_withoutIncidentRefEventId, AddEntityIdToIncidentReferences);
    }

    private AnnotatedUnit AddEntityIdToIncidentReferences(AnnotatedUnit annotatedUnit)
    {
        // A null unit, DTO or data is returned unchanged. The summary is checked before the
        // detail, so when both are set, only the summary's references are filled.
        if (annotatedUnit?.Dto?.Data is { } data)
        {
            if (data.UnitSummary is { } summary)
            {
                AddEntityIdToIncidentHandle(summary.AssignedIncident);
                summary.StackedIncidents.ToNonNull().ForEach(AddEntityIdToIncidentHandle);
            }
            else if (data.UnitDetail is { } detail)
            {
                AddEntityIdToIncidentFeed(detail.AssignedIncident);
                detail.StackedIncidents.ToNonNull().ForEach(AddEntityIdToIncidentFeed);
            }
        }

        return annotatedUnit;
    }

    private void AddEntityIdToIncidentHandle(IncidentHandle_2? incidentHandle)
    {
        if (incidentHandle is not null)
        {
            // The ??= keeps an EntityId that is already set, so running the step twice changes
            // nothing. For example, Key "A" with a null EntityId ends with EntityId "A".
            incidentHandle.EntityId ??= incidentHandle.Key;
        }
    }

    private void AddEntityIdToIncidentFeed(IncidentFeed? incidentFeed)
    {
        if (incidentFeed is not null)
        {
            // Same rule for detail feeds: an existing EntityId wins, and a null one takes the Key.
            incidentFeed.EntityId ??= incidentFeed.Key;
        }
    }

    protected override string GetId(AnnotatedUnit value)
        => value.Id;

    private static readonly Version s_currentVersion = new(2, 0, 0, 0);
    private static readonly Version s_withoutIncidentRefEventId = new(1, 0, 0, 0);
}
