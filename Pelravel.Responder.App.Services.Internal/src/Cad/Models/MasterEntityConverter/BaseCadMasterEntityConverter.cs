/*
 * Holds the shared flow for turning one CAD object into entity data: Initialize stores the object,
 * and GetEntityData serializes it into a new JSON root through the subclass's Serialize. It then
 * wraps the result with the key and the master entity.
 */
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.MasterEntityConverter;

public abstract class BaseCadMasterEntityConverter<T>(
    IJsonPathUtils jsonPathUtils,
    ISpecService specService,
    MasterEntity masterEntity,
    Func<T, string> keyExtractor) : ICadMasterEntityConverter, IParameterized<T>
{
    protected readonly IJsonPathUtils JsonPathUtils = jsonPathUtils;
    private T? _cadEntity;

    /// <summary>
    /// Must be called before GetEntityData, which uses the stored object without a null check.
    /// </summary>
    public void Initialize(T cadEntity)
    {
        _cadEntity = cadEntity;
    }

    public MasterEntity? GetMasterEntity()
    {
        return masterEntity;
    }
    
    public IEntityData GetEntityData()
    {
        // A new root on every call, so repeated calls share no JSON state.
        JObject entityRoot = new();
        Serialize(_cadEntity!, entityRoot);
        return new EntityData(keyExtractor?.Invoke(_cadEntity!), masterEntity, false, entityRoot, false);
    }

    protected abstract void Serialize(T entity, JObject entityRoot);

    /// <summary>
    /// Read from the available spec on each access, so serialization uses whatever spec is current
    /// at that moment.
    /// </summary>
    protected CadEntitiesSpec Spec => specService.AvailableSpec.CadEntities;
}
