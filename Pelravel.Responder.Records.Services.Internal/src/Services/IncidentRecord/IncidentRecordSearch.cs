/*
 * Concrete incident record search that plugs the shared FilterForSearch extension in as its local
 * filter and inherits all other searching behaviour from the base.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;

namespace Pelravel.Responder.Records.Services.Internal.Services.IncidentRecord;

public class IncidentRecordSearch : BaseIncidentRecordSearch, IIncidentRecordSearch
{
    public IncidentRecordSearch(
        ILogger<IncidentRecordSearch> logger,
        IIncidentRecordsService incidentRecordsService,
        IFactory<IRecordsClient> clientFactory,
        ICodeTableService codeTableService,
        IUserSessionService sessionService
    ) : base(logger, incidentRecordsService, clientFactory, codeTableService, sessionService)
    {
    }

    /// <summary>
    /// Whitespace-only text passes the base empty-text check but matches no local record here, so
    /// only server results can appear for it.
    /// </summary>
    protected override bool FilterRecordLocally(IIncidentRecord record, string searchText)
    {
        return record.FilterForSearch(searchText);
    }
}
