/*
 * Builds a records-system search query from the data entered for an entity, runs the search and
 * wraps the matches. Initialize reads the entity's master entity and copies each configured search
 * parameter from the entity JSON into a JSON object, then converts that object to the subclass's
 * query DTO. Subclasses decide whether that DTO is enough to search and how to send it.
 * SearchAsync may only run after Initialize has marked the query sufficient. Two queries are equal
 * when they have the same runtime type, the same master entity and DTOs with the same JSON form.
 */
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

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Form.EntitySearch;

public abstract class BaseEntitySearchQuery<TQueryDto> :
    IInternalEntitySearchQuery, IParameterized<IEntityData>
    where TQueryDto : class
{
    private readonly IFactory<IRecordsClient> _clientFactory;
    private readonly ISpecService _specService;
    private readonly IJsonPathUtils _jsonPathUtils;
    private readonly ICodeTableService _codeTableService;
    /// <summary>
    /// These three fields are only set by Initialize; until Initialize is called the DTO is null
    /// despite its non-null type.
    /// </summary>
    private MasterEntity? _masterEntity;
    private TQueryDto _queryDto = null!;
    private bool _isSufficientForSearch;

    public bool IsSufficientForSearch => _isSufficientForSearch;

    protected BaseEntitySearchQuery(
        IFactory<IRecordsClient> clientFactory,
        ISpecService specService,
        IJsonPathUtils jsonPathUtils,
        ICodeTableService codeTableService)
    {
        _clientFactory = clientFactory;
        _specService = specService;
        _jsonPathUtils = jsonPathUtils;
        _codeTableService = codeTableService;
    }

    /// <summary>
    /// Must run before SearchAsync, and calling it again rebuilds the query and recomputes
    /// sufficiency from the new entity data.
    /// </summary>
    public void Initialize(IEntityData entityData)
    {
        _masterEntity = entityData.MasterEntity;
        _queryDto = CreateQueryFromEntity(entityData.Data, _masterEntity.Value);
        _isSufficientForSearch = CalculateIsSufficientForSearch(_queryDto);
    }

    /// <summary>
    /// Throws InvalidOperationException unless Initialize produced a sufficient query. A new client
    /// is created for each search, and the gateway's Result is wrapped with the master entity
    /// captured at Initialize.
    /// </summary>
    public async Task<IEntitySearchResults> SearchAsync(CancellationToken cancellationToken)
    {
        if (!IsSufficientForSearch)
        {
            throw new InvalidOperationException("Query insufficient for search");
        }

        var client = _clientFactory.Create();
        var searchResult = await SearchAsync(client, _queryDto, cancellationToken);

        return new EntitySearchResults(_masterEntity!.Value, searchResult.Result);
    }

    protected abstract Task<SwaggerResponse<SearchResults>> SearchAsync(IRecordsClient client, TQueryDto queryDto,
        CancellationToken cancellationToken);

    protected abstract bool CalculateIsSufficientForSearch(TQueryDto query);

    /// <summary>
    /// When the master entity has no configured search, or that search has no parameters, the empty
    /// object converts to a DTO with only default values.
    /// </summary>
    private TQueryDto CreateQueryFromEntity(JToken entityData, MasterEntity masterEntity)
    {
        var jQuery = new JObject();
        GetRmsSearchForEntity(masterEntity)?.Parameters?.ForEach(
            x => UpdateQueryPropertyFromEntity(jQuery, entityData, x)
        );

        return jQuery.ToObject<TQueryDto>()!;
    }

    /// <summary>
    /// Choice parameters are matched first by type; date and text parameters share the base
    /// handling, and any other parameter kind throws ArgumentOutOfRangeException.
    /// </summary>
    private void UpdateQueryPropertyFromEntity(JObject query, JToken entityData, BaseParameter param)
    {
        switch (param)
        {
            case ChoiceParameter choiceParam:
                UpdateChoicePropertyFromEntity(query, entityData, choiceParam);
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

    /// <summary>
    /// When the code table cannot be found the query property is skipped entirely. Otherwise the
    /// code stored at the entity path is resolved against the table, and the code property named by
    /// the search binding is written under the parameter's name, or null when no code matched.
    /// </summary>
    private void UpdateChoicePropertyFromEntity(JObject query, JToken entityData, ChoiceParameter param)
    {
        var codeTable = _codeTableService.GetCodeTable(param.CodeTable);

        if (codeTable is not null)
        {
            var value = _jsonPathUtils.LoadCode(
                    entityData,
                    param.EntityBinding.JsonPath,
                    codeTable
                )
                ?.GetCodeProperty(param.SearchBinding.CodeBinding);

            _jsonPathUtils.SaveString(query, param.Name, value);
        }
    }

    /// <summary>
    /// Copies the date at the entity's JSON path into the query property named after the parameter.
    /// </summary>
    private void UpdateDatePropertyFromEntity(JObject query, JToken entityData, BaseParameter param)
    {
        var value = _jsonPathUtils.LoadDate(entityData, param.EntityBinding.JsonPath);
        _jsonPathUtils.SaveDate(query, param.Name, value);
    }

    private void UpdateTextPropertyFromEntity(JObject query, JToken entityData, BaseParameter param)
    {
        var value = _jsonPathUtils.LoadString(entityData, param.EntityBinding.JsonPath);
        _jsonPathUtils.SaveString(query, param.Name, value);
    }

    private RmsSearch? GetRmsSearchForEntity(MasterEntity masterEntity) =>
        _specService.AvailableSpec.RmsSearches[masterEntity];

    /// <summary>
    /// Sufficiency is not compared because it is derived from the DTO.
    /// </summary>
    protected bool Equals(BaseEntitySearchQuery<TQueryDto> other) =>
        _masterEntity == other._masterEntity &&
        ObjectJsonUtils.HaveSameJsonRepresentation(_queryDto, other._queryDto);

    public override bool Equals(object? obj)
    {
        if (obj is null) return false;
        if (ReferenceEquals(this, obj)) return true;
        // Requires the exact same runtime type, so two different subclasses never compare equal
        // even when their DTOs serialise identically.
        if (obj.GetType() != this.GetType()) return false;
        return Equals((BaseEntitySearchQuery<TQueryDto>)obj);
    }

    /// <summary>
    /// Delegates to the static object.Equals, which handles null operands before calling the
    /// override.
    /// </summary>
    public static bool operator ==(BaseEntitySearchQuery<TQueryDto> left, BaseEntitySearchQuery<TQueryDto> right) =>
        Equals(left, right);

    public static bool operator !=(BaseEntitySearchQuery<TQueryDto> left, BaseEntitySearchQuery<TQueryDto> right) =>
        !Equals(left, right);
}
