/*
 * Searches organisations through the records gateway's organisation search endpoint. A query
 * counts as sufficient when it has either a name or a full street address.
 */
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.EntitySearch;

public class OrganisationEntitySearchQuery : BaseEntitySearchQuery<OrganizationsSearchQuery>
{
    public OrganisationEntitySearchQuery(IFactory<IRecordsClient> clientFactory, ISpecService specService, IJsonPathUtils jsonPathUtils, ICodeTableService codeTableService) : base(clientFactory, specService, jsonPathUtils, codeTableService)
    {
    }

    protected override Task<SwaggerResponse<SearchResults>> SearchAsync(IRecordsClient client, OrganizationsSearchQuery queryDto, CancellationToken cancellationToken)
    {
        return client.PostOrganizationsSearchAsync(queryDto, cancellationToken);
    }

    /// <summary>
    /// A non-blank name is always enough. Without one, the query needs a non-blank StreetFullText.
    /// For example, a Name of "  " with a StreetFullText of "1 High St" gives true. A null Location
    /// or Address gives false through the null-conditional chain.
    /// </summary>
    protected override bool CalculateIsSufficientForSearch(OrganizationsSearchQuery query)
    {
        if (string.IsNullOrWhiteSpace(query.Name))
            return !string.IsNullOrWhiteSpace(query.Location?.Address?.StreetFullText);

        return true;
    }
}
