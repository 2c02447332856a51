/*
 * Searches properties through the records gateway's property search endpoint. A query counts as
 * sufficient only when it carries a serial number.
 */
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.EntitySearch;

public class PropertyEntitySearchQuery : BaseEntitySearchQuery<PropertiesSearchQuery>
{
    public PropertyEntitySearchQuery(IFactory<IRecordsClient> clientFactory, 
        ISpecService specService,
        IJsonPathUtils jsonPathUtils,
        ICodeTableService codeTableService) 
        : base(clientFactory, specService, jsonPathUtils, codeTableService)
    {
    }

    protected override Task<SwaggerResponse<SearchResults>> SearchAsync(IRecordsClient client, PropertiesSearchQuery queryDto,
        CancellationToken cancellationToken)
    {
        return client.PostPropertiesSearchAsync(queryDto, cancellationToken);
    }

    /// <summary>
    /// The serial number is the only field considered. A query with other details but a blank or
    /// null SerialNumber is never searched.
    /// </summary>
    protected override bool CalculateIsSufficientForSearch(PropertiesSearchQuery query)
    {
        return !string.IsNullOrWhiteSpace(query.SerialNumber);
    }
}
