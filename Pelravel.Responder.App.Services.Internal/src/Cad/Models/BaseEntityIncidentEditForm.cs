/*
 * Base for incident edit forms tied to a master entity, which exchange the form's modified values
 * with entity data objects. Reading builds entity data from the modified binding values and the
 * form's id. Writing loads entity data into the fields inside an edit, in one of two ways: always
 * overwriting, or with standard overwrite. Each subclass names the text field that supplies the
 * id.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Properties;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Structure;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

public abstract class BaseEntityIncidentEditForm<T> : BaseIncidentEditForm<T>, ICadEntityForm<T>
{
    public abstract MasterEntity? GetMasterEntity();

    protected BaseEntityIncidentEditForm(
        Microsoft.Extensions.Logging.ILogger<BaseIncidentEditForm<T>> logger,
        ICadFormContextInternal formContext,
        IFormIRFBehaviourInternal formIrfBehaviour,
        IIdentifiableSpec identifier,
        IReadOnlyCollection<IInternalField> children,
        IFormBehaviours? behaviours = null)
        : base(logger, formContext, formIrfBehaviour, identifier, children, behaviours) { }

    /// <summary>
    /// True only when the child named by the CAD_RunSearch resource is a boolean field whose value
    /// is true. A missing field, any other field type, or false all give false.
    /// </summary>
    public bool IsRunSearchAfterChecked
        => Children.FirstOrDefault(x => x.Name == Resources.CAD_RunSearch) is IBooleanField
            {
                Value: true,
            };

    public IEntityData? GetEntityData()
    {
        // With no master entity the form has no entity data, so null is returned.
        if (GetMasterEntity() is { } masterEntity)
        {
            var data = new JObject();

            // Only values under the modified binding are written into the new object.
            SaveValue(data, BindingType.Entity);

            return new EntityData(Id, masterEntity, false, data);
        }

        return null;
    }

    public string SetEntityData(IEntityData entity)
    {
        // The load runs inside Edit, which passes in the update context. This variant always
        // overwrites the current field values.
        Edit(context => LoadValue(entity.Data, BindingType.Entity, NodeLoadOptions.EntityLoadAlwaysOverwrite, context));

        return Id;
    }

    public string SetEntityDataWithoutOverwrite(IEntityData entity)
    {
        // Same as SetEntityData, except that the standard overwrite option decides which existing
        // values are kept.
        Edit(context => LoadValue(entity.Data, BindingType.Entity, NodeLoadOptions.EntityLoadStandardOverwrite, context));

        return Id;
    }

    /// <summary>
    /// These forms never hold an RMS entity, whatever the id.
    /// </summary>
    public bool ContainsRmsEntity() => false;

    public bool ContainsRmsEntity(string id) => false;

    public bool IsEditable => true;

    /// <summary>
    /// Falls back to an empty string when the children, the id field or its value are missing. Both
    /// setters can therefore return an empty string.
    /// </summary>
    private string Id => Children?.OfType<ITextField>().FirstOrDefault(x => x.Name == IdFieldName)?.Value?.ToString() ?? string.Empty;

    protected abstract string IdFieldName { get; }
}
