/*
 * Builds form field bindings for one master entity and a boolean "run search" field config, on top
 * of the shared form factory base. Both binding helpers look up a field name in one
 * name-to-binding map that is built only on the first lookup. The map comes from the master
 * entity's property list in the spec that the spec service has available at that moment. After
 * that the map is fixed for the life of the factory, and a name with no entry makes either helper
 * return null.
 */
using Pelravel.Responder.Core.Configuration.Models;
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Config;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour.Detail;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Context;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Modes;
using Pelravel.Responder.Cad.Services.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public class BaseMasterEntityFormFactory : BaseFormFactory
{
    /// <summary>
    /// Key for this factory's entry in the spec's CAD entity table, read when the binding map is
    /// built.
    /// </summary>
    private readonly MasterEntity _masterEntity;
    private readonly Lazy<Dictionary<string, JsonBinding>> _nameToEntityBindings;
    
    public BaseMasterEntityFormFactory(
            ICadFormContextInternal formContext,
            IFieldContext fieldContext,
            MasterEntity masterEntity
            ) : base(formContext, fieldContext)
    {
        _masterEntity = masterEntity;
        // The map is not built here. It is built from the spec on the first lookup and then reused
        // by every later lookup.
        _nameToEntityBindings = new Lazy<Dictionary<string, JsonBinding>>(CreateNameToBindings);
    }

    protected SimplePrimitiveBinding? CreateEntitySimpleBinding(string name)
    {
        // GetValueOrDefault gives null for a name the entity doesn't declare, so the caller gets
        // no binding rather than an exception.
        var entityBind = _nameToEntityBindings.Value.GetValueOrDefault(name);
        if (entityBind is not null)
        {
            return new SimplePrimitiveBinding()
            {
                FieldPath = entityBind.JsonPath
            };
        }
        return null;
    }

    protected ChoicePrimitiveBinding? CreateEntityChoiceBinding(string name)
    {
        // Same lookup as the simple binding; only the JSON path is carried over, and no code
        // binding is set.
        var entityBind = _nameToEntityBindings.Value.GetValueOrDefault(name);
        if (entityBind is not null)
        {
            return new ChoicePrimitiveBinding()
            {
                FieldPath = entityBind.JsonPath,
            };
        }
        return null;
    }

    private Dictionary<string, JsonBinding> CreateNameToBindings()
    {
        Dictionary<string, JsonBinding> results = new();
        // If there is no spec, no CAD entity table, or no entry for this master entity, the empty
        // dictionary is returned and every lookup misses.
        ISpecRoot? root = _formContext.SpecService.AvailableSpec;
        if (root != null && root.CadEntities != null && root.CadEntities.TryGetValue(_masterEntity, out var cadEntity))
        {
            // ToDictionary throws if two properties share a name, which would surface on the first
            // binding lookup.
            results = cadEntity.Properties.ToDictionary(x => x.Name, y => y.EntityBinding);
        }
        return results;
    }




    protected IBooleanFieldConfig CreateRunSearchConfig(RunSearchMode mode = RunSearchMode.New)
    {
        // With search disabled, the requested mode is overridden to Hide, whatever the caller
        // asked for.
        mode = _formContext.FeatureService.IsSearchEnabled() ? mode : RunSearchMode.Hide;

        // For example, mode New gives the plain run-search label in edit mode, Hide gives a hidden
        // field, and any other mode gives the after-edit label in edit mode; the value defaults to
        // false.
        var runSearch = new BooleanFieldConfig()
        {
            Name = Resources.CAD_RunSearch,
            StaticLabel = mode == RunSearchMode.New
                ? Resources.CAD_RunSearch
                : Resources.CAD_RunSearchAfterEdit,
            FieldType = new BooleanFieldTypeSpec()
            {
                Default = false,
                TrueLabel = Resources.CAD_Yes,
                FalseLabel = Resources.CAD_No
            },
            StaticMode = mode == RunSearchMode.Hide ? Core.Configuration.Models.Agency.Forms.Body.Mode.FormMode.Hidden : Core.Configuration.Models.Agency.Forms.Body.Mode.FormMode.Edit
        };
        return runSearch;

    }


}
