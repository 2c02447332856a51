using Pelravel.Responder.Cad.Services.Internal.Dtos;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Storage.Database;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Base;
using Pelravel.Responder.Infrastructure.Storage.Repositories.Upgrade;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Microsoft.Extensions.Logging;
using System;

namespace Pelravel.Responder.Cad.Services.Internal.Repositories
{

public class CadUnitRepository : BaseCollectionRepositoryUpgradable<AnnotatedUnit>, ICadUnitRepository
{
    public CadUnitRepository(IObjectDatabase database, ILogger<CadUnitRepository> logger)
        : base(RepositoryScope.Agency, database, logger, ItemType.CacheUnit, "Cad", "Units")
    {
    }

    // Whenever there is a change we need to update this
    private static readonly System.Version s_currentVersion = new System.Version(2, 0, 0, 0);
    /// <summary>
    /// Items stored at this version have incident references without EntityId and are passed
    /// through AddEntityIdToIncidentReferences.
    /// </summary>
    private static readonly System.Version s_withoutIncidentRefEventId = new System.Version(1, 0, 0, 0);

    protected override void ConfigureUpgrades(IUpgradeBuilder<AnnotatedUnit> builder)
    {
        builder.SetupCurrent(s_currentVersion);
        builder.SetupObjectUpgrade<AnnotatedUnit>(s_withoutIncidentRefEventId, AddEntityIdToIncidentReferences);
    }

    private AnnotatedUnit AddEntityIdToIncidentReferences(AnnotatedUnit annotatedUnit)
    {
        var data = annotatedUnit?.Dto?.Data;
        // Only one branch runs: when a summary exists, any detail data is left as it is.
        if (data?.UnitSummary is { } summary)
        {
            AddEntityIdToIncidentHandle(summary.AssignedIncident);
            // Stacked incidents get the same treatment as the assigned incident.
            summary.StackedIncidents.ToNonNull().ForEach(AddEntityIdToIncidentHandle);
        }
        else if (data?.UnitDetail is { } detail)
        {
            AddEntityIdToIncidentFeed(detail.AssignedIncident);
            detail.StackedIncidents.ToNonNull().ForEach(AddEntityIdToIncidentFeed);
        }

        // The same instance comes back, changed in place; a null unit is returned as null.
        return annotatedUnit;
    }

    private void AddEntityIdToIncidentHandle(IncidentHandle_2? incidentHandle)
    {
        if (incidentHandle != null)
        {
            // An existing EntityId is kept. For example, with EntityId null and Key "abc",
            // EntityId becomes "abc", and an EntityId that is already set stays as it is.
            incidentHandle.EntityId ??= incidentHandle.Key;
        }
    }

    private void AddEntityIdToIncidentFeed(IncidentFeed? incidentFeed)
    {
        if (incidentFeed != null)
        {
            // Same rule as for incident handles: Key is used only when EntityId is null.
            incidentFeed.EntityId ??= incidentFeed.Key;
        }
    }

    /// <summary>
    /// Units are keyed by Id, not by an entity id.
    /// </summary>
    protected override string GetId(AnnotatedUnit value) => value.Id;
}
}
