/*
 * Chooses and builds entity search queries and fetches single people or vehicles from the records
 * gateway. TryCreateQuery picks the person or vehicle query factory by master entity and hands the
 * query out only when it reports enough data to search. GetPerson and GetVehicle each make a new
 * client, fetch by id and wrap the result for their master entity.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form.EntitySearch
{
	public class EntitySearchService : IEntitySearchService, IEntityRetrievalService
	{
		private readonly ILogger<EntitySearchService> _logger;
		private readonly IFactory<IRecordsClient> _clientFactory;
		private readonly IParameterizedFactory<PersonEntitySearchQuery, IEntityData> _personQueryFactory;
		private readonly IParameterizedFactory<VehicleEntitySearchQuery, IEntityData> _vehicleQueryFactory;

		public EntitySearchService(
			ILogger<EntitySearchService> logger,
			IFactory<IRecordsClient> clientFactory,
			IParameterizedFactory<PersonEntitySearchQuery, IEntityData> personQueryFactory,
			IParameterizedFactory<VehicleEntitySearchQuery, IEntityData> vehicleQueryFactory)
		{
			this._logger = logger;
			this._clientFactory = clientFactory;
			this._personQueryFactory = personQueryFactory;
			this._vehicleQueryFactory = vehicleQueryFactory;
		}

		public bool TryCreateQuery(IEntityData entityData, out IEntitySearchQuery? query)
		{
			// The created query must implement IInternalEntitySearchQuery to expose
			// IsSufficientForSearch; a query failing either test is dropped and the out value set
			// to null. Example: an entity whose master entity is neither Person nor Vehicle gets
			// null from CreateQuery, fails the type test and returns false.
			if (this.CreateQuery(entityData) is IInternalEntitySearchQuery internalEntitySearchQuery &&
				internalEntitySearchQuery.IsSufficientForSearch)
			{
				query = internalEntitySearchQuery;
				return true;
			}

			query = null;
			return false;
		}

		private IEntitySearchQuery? CreateQuery(IEntityData entityData)
		{
			// Only Person and Vehicle are mapped; every other master entity falls through to null.
			switch (entityData.MasterEntity)
			{
				case MasterEntity.Person:
					return this._personQueryFactory.Create(entityData);
				case MasterEntity.Vehicle:
					return this._vehicleQueryFactory.Create(entityData);
			}

			return null;
		}

		public async Task<IEntitySearchResult> GetPerson(string id, CancellationToken cancellationToken)
		{
			var records = this._clientFactory.Create();
			// The response's Result is passed to EntitySearchResult unchanged.
			var result = await records.GetPersonAsync(id, cancellationToken);
			return new EntitySearchResult(MasterEntity.Person, result.Result);
		}

		public async Task<IEntitySearchResult> GetVehicle(string id, CancellationToken cancellationToken)
		{
			var records = this._clientFactory.Create();
			// Same path as GetPerson, but calling the vehicle endpoint and tagging the result as
			// Vehicle.
			var result = await records.GetVehicleAsync(id, cancellationToken);
			return new EntitySearchResult(MasterEntity.Vehicle, result.Result);
		}
	}
}
