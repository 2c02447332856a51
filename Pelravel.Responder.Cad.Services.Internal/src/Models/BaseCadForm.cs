/*
 * Base class for CAD forms that turns the form's field values into a typed object and back by a
 * JSON round trip. ToValue takes the form's JSON from ConvertToJson and deserializes it into the
 * target type. LoadFromValue serializes an object to a JObject and loads it into the fields using
 * the Save binding. Both directions use the same Newtonsoft settings, so they map properties the
 * same way. BaseCadSubModel gives nested models their root model and the root's lock.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Infrastructure.Util.Json;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Internal.Models
{
public abstract class BaseCadForm<T>
    : BaseEditableForm<IInternalField, IField>,
        ICadForm<T>
{
    protected readonly ICadFormContextInternal FormContext;

    protected BaseCadForm(
        ILogger<BaseCadForm<T>> logger,
        ICadFormContextInternal formContext,
        IIdentifiableSpec identifier,
        IReadOnlyCollection<IInternalField> children,
        IFormBehaviours? behaviours = null)
        : base(identifier, children, formContext.ExpressionEvaluator, logger, behaviours)
    {
        FormContext = formContext;
        // Every CAD form starts out in edit mode.
        EffectiveMode = new FieldMode(FormMode.Edit, null);
    }

    public override FormCategory FormCategory => FormCategory.Cad;
    public abstract T ToDto();
    public abstract void LoadFromDto(T dto);

    protected TValue ToValue<TValue>()
    {
        var settings = NewtonsoftSerializerSettings.DefaultSettings();
        // The form JSON is serialized to a string and then deserialized into TValue with the same
        // settings; the null-forgiving operator means a null result is not checked here.
        return JsonConvert.DeserializeObject<TValue>(JsonConvert.SerializeObject(ConvertToJson(), Formatting.Indented, settings), settings)!;
    }

    protected void LoadFromValue<TValue>(TValue value)
    {
        var settings = NewtonsoftSerializerSettings.DefaultSettings();
        var json = JObject.Parse(JsonConvert.SerializeObject(value, Formatting.Indented, settings));
        // Values are matched to fields through their Save binding.
        LoadValue(json, BindingType.Save);
    }
}

public class BaseCadSubModel<T>(T root) where T : ICadRootModel
{
    protected T Root { get; } = root;
    /// <summary>
    /// Sub-models hand out the root's lock object, so locking on it excludes any other code that
    /// locks on the root.
    /// </summary>
    protected object Lock => Root.Lock;
}
}
