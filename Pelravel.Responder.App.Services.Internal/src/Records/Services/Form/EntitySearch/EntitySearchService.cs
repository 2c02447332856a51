/*
 * Turns captured entity data into a records search query and fetches single people, vehicles,
 * organisations and properties by id. TryCreateQuery chooses one of four injected query factories
 * by the entity's MasterEntity and offers the query only when it is complete enough to run. Each
 * Get method asks the client factory for a fresh records client, awaits the matching gateway call
 * and wraps the response body in an EntitySearchResult tagged with the entity kind. The class
 * keeps no state between calls beyond its injected dependencies.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.EntitySearch;

public class EntitySearchService : IEntitySearchService, IEntityRetrievalService
{
    private readonly ILogger<EntitySearchService> _logger;
    private readonly IFactory<IRecordsClient> _clientFactory;
    
    /// <summary>
    /// One factory per entity kind; each builds its query from the entity data passed to Create.
    /// </summary>
    private readonly IParameterizedFactory<PersonEntitySearchQuery, IEntityData> _personQueryFactory;
    private readonly IParameterizedFactory<VehicleEntitySearchQuery, IEntityData> _vehicleQueryFactory;
    private readonly IParameterizedFactory<PropertyEntitySearchQuery, IEntityData> _propertyQueryFactory;
    private readonly IParameterizedFactory<OrganisationEntitySearchQuery, IEntityData> _organisationQueryFactory;

    public EntitySearchService(ILogger<EntitySearchService> logger, 
        IFactory<IRecordsClient> clientFactory, 
        IParameterizedFactory<PersonEntitySearchQuery, IEntityData> personQueryFactory, 
        IParameterizedFactory<VehicleEntitySearchQuery, IEntityData> vehicleQueryFactory, 
        IParameterizedFactory<PropertyEntitySearchQuery, IEntityData> propertyQueryFactory, 
        IParameterizedFactory<OrganisationEntitySearchQuery, IEntityData> organisationQueryFactory)
    {
        _logger = logger;
        _clientFactory = clientFactory;
        _personQueryFactory = personQueryFactory;
        _vehicleQueryFactory = vehicleQueryFactory;
        _propertyQueryFactory = propertyQueryFactory;
        _organisationQueryFactory = organisationQueryFactory;
    }

    /// <summary>
    /// Returns true with a query only when all of these hold: the entity kind has a factory, the
    /// built query implements IInternalEntitySearchQuery, and it reports IsSufficientForSearch. In
    /// every other case it returns false and sets query to null.
    /// </summary>
    public bool TryCreateQuery(IEntityData entityData, out IEntitySearchQuery? query)
    {
        // The as-cast yields null for an unknown entity kind or a query lacking the internal
        // interface, and the pattern check below then rejects it.
        var q = CreateQuery(entityData) as IInternalEntitySearchQuery;
        if (q is { IsSufficientForSearch: true })
        {
            query = q;
            return true;
        }

        query = null;
        return false;
    }

    private IEntitySearchQuery? CreateQuery(IEntityData entityData)
    {
        // Any MasterEntity value without a case here maps to null, so TryCreateQuery reports false
        // rather than throwing.
        return entityData.MasterEntity switch
        {
            MasterEntity.Person => _personQueryFactory.Create(entityData),
            MasterEntity.Vehicle => _vehicleQueryFactory.Create(entityData),
            MasterEntity.Property => _propertyQueryFactory.Create(entityData),
            MasterEntity.Organization => _organisationQueryFactory.Create(entityData),
            _ => null
        };
    }

    /// <summary>
    /// Uses the id as given with no check, and lets gateway exceptions propagate to the caller.
    /// </summary>
    public async Task<IEntitySearchResult> GetPerson(string id, CancellationToken cancellationToken)
    {
        var rsp = await _clientFactory.Create().GetPersonAsync(id, cancellationToken);
        return new EntitySearchResult(MasterEntity.Person, rsp.Result);
    }

    public async Task<IEntitySearchResult> GetVehicle(string id, CancellationToken cancellationToken)
    {
        var rsp = await _clientFactory.Create().GetVehicleAsync(id, cancellationToken);
        return new EntitySearchResult(MasterEntity.Vehicle, rsp.Result);
    }

    public async Task<IEntitySearchResult> GetOrganization(string id, CancellationToken cancellationToken)
    {
        var rsp = await _clientFactory.Create().GetOrganizationAsync(id, cancellationToken);
        return new EntitySearchResult(MasterEntity.Organization, rsp.Result);
    }

    public async Task<IEntitySearchResult> GetProperty(string id, CancellationToken cancellationToken)
    {
        var rsp = await _clientFactory.Create().GetPropertyAsync(id, cancellationToken);
        return new EntitySearchResult(MasterEntity.Property, rsp.Result);
    }
}
