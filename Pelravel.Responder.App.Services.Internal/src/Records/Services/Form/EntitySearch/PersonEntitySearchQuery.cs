/*
 * Searches people through the records gateway's person search endpoint. A query counts as
 * sufficient when either name part is filled in.
 */
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Newtonsoft.Json.Serialization;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.EntitySearch;

public class PersonEntitySearchQuery : BaseEntitySearchQuery<PersonsSearchQuery>
{
    public PersonEntitySearchQuery(IFactory<IRecordsClient> clientFactory, 
        ISpecService specService, 
        IJsonPathUtils jsonPathUtils,
        ICodeTableService codeTableService) 
        : base(clientFactory,specService, jsonPathUtils, codeTableService)
    {
    }

    protected override Task<SwaggerResponse<SearchResults>> SearchAsync(IRecordsClient client, PersonsSearchQuery queryDto,
        CancellationToken cancellationToken)
    {
        return client.PostPersonsSearchAsync(queryDto, cancellationToken);
    }

    /// <summary>
    /// Either name on its own is enough. A FirstName of "Ann" with a null LastName gives true.
    /// Names that are null, empty or whitespace do not count.
    /// </summary>
    protected override bool CalculateIsSufficientForSearch(PersonsSearchQuery query)
    {
        return !string.IsNullOrWhiteSpace(query.FirstName) || !string.IsNullOrWhiteSpace(query.LastName);
    }
}
