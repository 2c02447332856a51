/*
 * Concrete search whose local filter is the shared text match. Everything else, caching, state and
 * server merging, comes from the base class.
 */
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.IncidentRecord;

public class IncidentRecordSearch : BaseIncidentRecordSearch, IIncidentRecordSearch
{
    public IncidentRecordSearch(
        ILogger<IncidentRecordSearch> logger,
        IIncidentRecordsService incidentRecordsService,
        IFactory<IRecordsClient> clientFactory,
        ICodeTableService codeTableService,
        IUserSessionService sessionService) : base(logger, incidentRecordsService, clientFactory, codeTableService, sessionService)
    {
    }

    /// <summary>
    /// Empty text never reaches this filter, because Prepare shows all device records first.
    /// Whitespace-only text does reach it and matches no record, so for such text the list holds
    /// only what the server returns.
    /// </summary>
    protected override bool FilterRecordLocally(IIncidentRecord? record, string? searchText)
        => record.FilterForSearch(searchText);
}
