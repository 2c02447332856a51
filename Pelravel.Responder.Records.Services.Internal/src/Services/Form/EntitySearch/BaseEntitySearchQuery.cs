/*
 * Base for entity searches that map a form's entity data onto a typed gateway search query.
 * Initialize must run first: it records the master entity, builds the query DTO from the RMS
 * search parameters configured for that entity, and caches whether the subclass judges the query
 * sufficient. SearchAsync then refuses insufficient queries and otherwise hands the cached DTO and
 * a new client to the subclass's gateway call, wrapping the response in EntitySearchResults. Two
 * queries are equal when they share runtime type, master entity and the JSON form of their DTOs.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Configuration.Models.Product.RmsSearch;
using Pelravel.Responder.Core.Configuration.Models.Product.RmsSearch.Parameters;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.Util.Json;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Records.Services.Internal.Services.Form.EntitySearch;

public abstract class BaseEntitySearchQuery<TQueryDto> : IInternalEntitySearchQuery
    where TQueryDto : class
{
    private readonly IFactory<IRecordsClient> _clientFactory;
    private readonly ISpecService _specService;
    private readonly IJsonPathUtils _jsonPathUtils;
    private readonly ICodeTableService _codeTableService;
    /// <summary>
    /// Set only by Initialize, together with the two fields below; SearchAsync and equality read
    /// all three.
    /// </summary>
    private MasterEntity _masterEntity;
    private TQueryDto? _queryDto;
    private bool _isSufficientForSearch;

    /// <summary>
    /// Subclass performs the typed gateway call; it is reached only after the sufficiency check has
    /// passed.
    /// </summary>
    protected abstract Task<SwaggerResponse<SearchResults>> SearchAsync(IRecordsClient client, TQueryDto queryDto,
        CancellationToken cancellationToken);

    /// <summary>
    /// Called once per Initialize on the freshly built DTO; the result is cached in
    /// _isSufficientForSearch.
    /// </summary>
    protected abstract bool CalculateIsSufficientForSearch(TQueryDto query);

    protected BaseEntitySearchQuery(IFactory<IRecordsClient> clientFactory, ISpecService specService,
        IJsonPathUtils jsonPathUtils, ICodeTableService codeTableService)
    {
        _clientFactory = clientFactory;
        _specService = specService;
        _jsonPathUtils = jsonPathUtils;
        _codeTableService = codeTableService;
    }


    public bool IsSufficientForSearch => _isSufficientForSearch;

    /// <summary>
    /// Must run before SearchAsync or any equality check; calling it again replaces entity, query
    /// and sufficiency together.
    /// </summary>
    public void Initialize(IEntityData entityData)
    {
        _masterEntity = entityData.MasterEntity;
        _queryDto = CreateQueryFromEntity(entityData.Data, _masterEntity);
        _isSufficientForSearch = CalculateIsSufficientForSearch(_queryDto);
    }

    public async Task<IEntitySearchResults> SearchAsync(CancellationToken cancellationToken)
    {
        // Also covers a query never initialised, since the flag starts false.
        if (!IsSufficientForSearch)
        {
            throw new InvalidOperationException("Query insufficient for search");
        }
        // A new client is made for each search.
        var records = _clientFactory.Create();
        var response = await SearchAsync(records, _queryDto!, cancellationToken);
        return new EntitySearchResults(_masterEntity, response.Result);
    }

    /// <summary>
    /// Builds the DTO through an intermediate JObject: each configured parameter writes a property
    /// under its Name, then ToObject deserialises the object into TQueryDto. With no RMS search or
    /// no parameters the JObject stays empty, giving a DTO with default values.
    /// </summary>
    private TQueryDto CreateQueryFromEntity(JToken entityData, MasterEntity masterEntity)
    {
        var rms = GetRmsSearchForEntity(masterEntity);
        var query = new JObject();
        rms?.Parameters?.ForEach(param => UpdateQueryPropertyFromEntity(query, entityData, param));
        return query.ToObject<TQueryDto>();
    }

    private void UpdateQueryPropertyFromEntity(JObject query, JToken entityData, BaseParameter param)
    {
        // Choice parameters need a code-table lookup while date and text parameters copy a value
        // directly; any other parameter type stops query building with
        // ArgumentOutOfRangeException.
        switch (param)
        {
            case ChoiceParameter c:
                UpdateChoicePropertyFromEntity(query, entityData, c);
                break;
            case DateParameter:
                UpdateDatePropertyFromEntity(query, entityData, param);
                break;
            case TextParameter:
                UpdateTextPropertyFromEntity(query, entityData, param);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void UpdateChoicePropertyFromEntity(JObject query, JToken entityData, ChoiceParameter param)
    {
        // If the named code table is not found, the parameter is skipped and its query property is
        // left unset.
        var codeTable = _codeTableService.GetCodeTable(param.CodeTable);
        if (codeTable != null)
        {
            var code = _jsonPathUtils.LoadCode(entityData, param.EntityBinding.JsonPath, codeTable);
            // The code loaded from the entity supplies the property named by CodeBinding; when no
            // code was loaded, null is passed to SaveString.
            var codeValue = code?.GetCodeProperty(param.SearchBinding.CodeBinding);
            _jsonPathUtils.SaveString(query, param.Name, codeValue);
        }
    }

    private void UpdateDatePropertyFromEntity(JObject query, JToken entityData, BaseParameter param)
    {
        var date = _jsonPathUtils.LoadDate(entityData, param.EntityBinding.JsonPath);
        _jsonPathUtils.SaveDate(query, param.Name, date);
    }

    private void UpdateTextPropertyFromEntity(JObject query, JToken entityData, BaseParameter param)
    {
        var text = _jsonPathUtils.LoadString(entityData, param.EntityBinding.JsonPath);
        _jsonPathUtils.SaveString(query, param.Name, text);
    }

    /// <summary>
    /// Read from the currently available spec each time a query is built.
    /// </summary>
    private RmsSearch? GetRmsSearchForEntity(MasterEntity masterEntity) =>
        _specService.AvailableSpec.RmsSearches[masterEntity];

    /// <summary>
    /// Compares DTOs by JSON representation, so two separately built queries with the same field
    /// values are equal.
    /// </summary>
    protected bool Equals(BaseEntitySearchQuery<TQueryDto> other) =>
        _masterEntity == other._masterEntity &&
        ObjectJsonUtils.HaveSameJsonRepresentation(_queryDto, other._queryDto);

    /// <summary>
    /// The static object.Equals handles null on either side and otherwise calls the virtual Equals
    /// below.
    /// </summary>
    public static bool operator ==(BaseEntitySearchQuery<TQueryDto>? left, BaseEntitySearchQuery<TQueryDto>? right) =>
        Equals(left, right);

    public static bool operator !=(BaseEntitySearchQuery<TQueryDto>? left, BaseEntitySearchQuery<TQueryDto>? right) =>
        !Equals(left, right);

    public override bool Equals(object? obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        // Requires the exact same runtime type, so a person query never equals a vehicle query
        // even if their DTOs serialise alike.
        return obj.GetType() == GetType() && Equals((BaseEntitySearchQuery<TQueryDto>)obj);
    }
}
