/*
 * Vehicle search query: the configured parameters fill a VehiclesSearchQuery, which is posted to
 * the vehicles search endpoint of the records gateway.
 */
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form.EntitySearch;

public class VehicleEntitySearchQuery : BaseEntitySearchQuery<VehiclesSearchQuery>
{
	public VehicleEntitySearchQuery(IFactory<IRecordsClient> clientFactory, ISpecService specService,
		IJsonPathUtils jsonPathUtils, ICodeTableService codeTableService)
		: base(clientFactory, specService, jsonPathUtils, codeTableService)
	{
	}

	protected override Task<SwaggerResponse<SearchResults>> SearchAsync(IRecordsClient client,
		VehiclesSearchQuery queryDto,
		CancellationToken cancellationToken) =>
		client.PostVehiclesSearchAsync(queryDto, cancellationToken);

	/// <summary>
	/// Enough to search when either licence plate or VIN has a non-whitespace value. Example: a
	/// plate of only spaces with a null VIN fails, while any non-blank plate alone passes.
	/// </summary>
	protected override bool CalculateIsSufficientForSearch(VehiclesSearchQuery query) =>
		!string.IsNullOrWhiteSpace(query.LicensePlate) ||
		!string.IsNullOrWhiteSpace(query.Vin);
}
