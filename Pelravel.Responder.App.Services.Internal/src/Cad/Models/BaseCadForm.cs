/*
 * Base for editable dispatch forms bound to a DTO of type T. It moves data between the form's
 * field tree and typed objects through JSON. ToValue saves the form as a JSON object and
 * deserializes it into the target type. LoadFromValue serializes an object and loads it into the
 * fields as original binding values. Subclasses build ToDto and LoadFromDto on these helpers.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Infrastructure.Util.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

public abstract class BaseCadForm<T> : BaseEditableForm<IInternalField, IField>, ICadForm<T>, IHasFieldChildren
{
    protected readonly ICadFormContextInternal FormContext;

    public abstract T ToDto();

    public abstract void LoadFromDto(T dto);

    protected BaseCadForm(
        Microsoft.Extensions.Logging.ILogger<BaseCadForm<T>> logger,
        ICadFormContextInternal formContext,
        IIdentifiableSpec identifier,
        IReadOnlyCollection<IInternalField> children,
        IFormBehaviours? behaviours = null)
        : base(identifier, children, formContext.ExpressionEvaluator, logger, behaviours)
    {
        FormContext = formContext;

        // Every form starts with a new default FieldMode.
        EffectiveMode = new FieldMode();
    }

    protected TValue? ToValue<TValue>()
    {
        var settings = NewtonsoftSerializerSettings.DefaultSettings();
        var jObject = ConvertToJson();
        // The indentation does not change the result, because the text is parsed straight back.
        // Both passes use the same settings, so names and converters match.
        var json = JsonConvert.SerializeObject(jObject, Formatting.Indented, settings);

        return JsonConvert.DeserializeObject<TValue>(json, settings);
    }

    protected void LoadFromValue<TValue>(TValue value)
    {
        var settings = NewtonsoftSerializerSettings.DefaultSettings();
        var json = JsonConvert.SerializeObject(value, Formatting.Indented, settings);
        // JObject.Parse needs a JSON object, so a value that serializes to an array, a scalar or
        // null throws here.
        var jToken = JObject.Parse(json);

        LoadValue(jToken, BindingType.Data);
    }
}
