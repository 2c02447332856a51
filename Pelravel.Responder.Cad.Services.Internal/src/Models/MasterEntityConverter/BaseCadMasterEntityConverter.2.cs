#nullable enable
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Cad.Services.Internal.Models.MasterEntityConverter;

/// <summary>
/// A base class for converting a <see cref="ICadIncidentInvolvedShared"/> to a CAD master entity using spec-based save instructions.
/// </summary>
/// <typeparam name="T">The specific <see cref="ICadIncidentInvolvedShared"/> type.</typeparam>
public abstract class BaseCadMasterEntityConverter<T> : ICadMasterEntityConverter, IParameterized<T>
    where T : ICadIncidentInvolvedShared
{
    private readonly IJsonPathUtils _jsonPathUtils;
    private readonly ISpecService _specService;
    private readonly MasterEntity _masterEntity;
    private T _cadEntity = default!;

    /// <summary>
    /// Initializes a new instance of the <see cref="BaseCadMasterEntityConverter{T}"/> class.
    /// </summary>
    /// <param name="jsonPathUtils">Json path utilities.</param>
    /// <param name="specService">The spec service.</param>
    /// <param name="masterEntity">The <see cref="MasterEntity"/>.</param>
    protected BaseCadMasterEntityConverter(IJsonPathUtils jsonPathUtils, ISpecService specService, MasterEntity masterEntity)
    {
        _jsonPathUtils = jsonPathUtils;
        _specService = specService;
        _masterEntity = masterEntity;
    }

    /// <inheritdoc cref="IParameterized{T}"/>
    public void Initialize(T cadEntity)
    {
        _cadEntity = cadEntity;
    }

    /// <inheritdoc cref="ICadMasterEntityConverter"/>
    public MasterEntity? GetMasterEntity()
    {
        return _masterEntity;
    }

    /// <inheritdoc cref="IEntitySource"/>
    public IEntityData GetEntityData()
    {
        var spec = GetEntitySpec();
        var root = new Newtonsoft.Json.Linq.JObject();
        var saver = new CadMasterEntitySaver(_jsonPathUtils, spec, root);
        Serialize(_cadEntity, saver);
        return new EntityData(_cadEntity.Key, _masterEntity, false, root);
    }

    /// <summary>
    /// Serializes the specific CAD entity using <see cref="CadMasterEntitySaver"/>.
    /// </summary>
    /// <param name="entity">The specific entity.</param>
    /// <param name="saver">A <see cref="CadMasterEntitySaver"/> used to save property values using spec save instructions.</param>
    protected abstract void Serialize(T entity, CadMasterEntitySaver saver);

    private CadEntitySpec? GetEntitySpec()
    {
        return _specService.AvailableSpec.CadEntities.TryGetValue(_masterEntity, out var entitySpec)
            ? entitySpec
            : null;
    }
}
