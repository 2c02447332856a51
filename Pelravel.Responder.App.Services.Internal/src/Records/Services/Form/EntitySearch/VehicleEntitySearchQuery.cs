/*
 * Searches vehicles through the records gateway's vehicle search endpoint. A query counts as
 * sufficient when either vehicle identifier is present.
 */
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Newtonsoft.Json.Serialization;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.EntitySearch;

public class VehicleEntitySearchQuery : BaseEntitySearchQuery<VehiclesSearchQuery>
{
    public VehicleEntitySearchQuery(IFactory<IRecordsClient> clientFactory,
        ISpecService specService, 
        IJsonPathUtils jsonPathUtils,
        ICodeTableService codeTableService) 
        : base(clientFactory, specService, jsonPathUtils, codeTableService)
    {
    }

    protected override Task<SwaggerResponse<SearchResults>> SearchAsync(IRecordsClient client, VehiclesSearchQuery queryDto,
        CancellationToken cancellationToken)
    {
        return client.PostVehiclesSearchAsync(queryDto, cancellationToken);
    }

    /// <summary>
    /// Either identifier alone is enough. A LicensePlate of "ABC123" with an empty Vin gives true.
    /// Whitespace-only values count as missing.
    /// </summary>
    protected override bool CalculateIsSufficientForSearch(VehiclesSearchQuery query)
    {
        return !string.IsNullOrWhiteSpace(query.LicensePlate) || !string.IsNullOrWhiteSpace(query.Vin);
    }
}
