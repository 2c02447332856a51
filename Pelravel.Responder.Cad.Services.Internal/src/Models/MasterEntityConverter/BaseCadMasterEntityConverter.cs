/*
 * Base for turning a person or vehicle involved in an incident into master-entity form data.
 * Initialize must be called with the entity before GetEntityData. GetEntityData looks up the spec
 * for this converter's master entity, lets the subclass write its fields through a saver into a
 * new JSON object, and wraps the result with the entity's key.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.MasterEntityConverter;

public abstract class BaseCadMasterEntityConverter<T> : ICadMasterEntityConverter, IParameterized<T> where T : ICadIncidentInvolvedShared
{
    private readonly IJsonPathUtils _jsonPathUtils;
    private readonly ISpecService _specService;
    private readonly MasterEntity _masterEntity;
        
    /// <summary>
    /// Set only by Initialize.
    /// </summary>
    private T _cadEntity = default!;
        
    protected BaseCadMasterEntityConverter(IJsonPathUtils jsonPathUtils, ISpecService specService, MasterEntity masterEntity)
    {
        _jsonPathUtils = jsonPathUtils;
        _specService = specService;
        _masterEntity = masterEntity;
    }
        
    public void Initialize(T cadEntity)
    {
        _cadEntity = cadEntity;
    }

    public MasterEntity? GetMasterEntity() => _masterEntity;

    public IEntityData GetEntityData()
    {
        var entitySpec = GetEntitySpec();

        var root = new JObject();
        // If there is no spec for this master entity, the saver has no paths, so every Save is
        // skipped and the root stays an empty object.
        var saver = new CadMasterEntitySaver(_jsonPathUtils, entitySpec, root);
            
        Serialize(_cadEntity, saver);

        return new EntityData(_cadEntity.Key, _masterEntity, false, root, false);
    }

    private CadEntitySpec? GetEntitySpec()
    {
        if (!_specService.AvailableSpec.CadEntities.TryGetValue(_masterEntity, out var spec))
        {
            return null;
        }

        return spec;
    }

    protected abstract void Serialize(T entity, CadMasterEntitySaver saver);
}
