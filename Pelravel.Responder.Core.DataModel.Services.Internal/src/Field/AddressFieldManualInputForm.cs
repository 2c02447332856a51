/*
 * Provides a standalone editable form whose child fields hold the parts of an address, converting
 * to and from AddressValue through a JSON object. After every edit it raises AddressValueChanged
 * once the update has finished.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Expression;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Value;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Field;

public class AddressFieldManualInputForm : BaseEditableForm<IInternalField, IField>, IAddressFieldManualInputForm
{
    public event EventHandler AddressValueChanged;

    public AddressFieldManualInputForm(IIdentifiableSpec identifier,
        IReadOnlyCollection<IInternalField> children,
        IExpressionEvaluator expressionEvaluator, ILogger<BaseEditableForm<IInternalField, IField>> logger,
        IFormBehaviours behaviours = null)
            : base(identifier, children, expressionEvaluator, logger, behaviours)
    {
        // The form always starts in optional mode, whatever behaviours were passed.
        EffectiveMode = new FieldMode(FormMode.Optional);
    }

    /// <summary>
    /// The children save into a fresh JObject, and only the keys named here are read back, with a
    /// missing key giving null. Location mark, location, jurisdiction and reporting district are
    /// always null, and the result is always unverified.
    /// </summary>
    public AddressValue ToAddressValue()
    {
        var json = new JObject();
        string GetString(string name) => json[name]?.ToString();

        SaveValue(json, BindingType.Data);

        return new AddressValue(GetString("StreetFullText"), GetString("City"), GetString("State"), GetString("Zip"),
            GetString("LocationName"),
            null, false, null, null, null, GetString("CadAreaKey"), GetString("CadBeatKey"), GetString("CadSectorKey"));
    }

    public void LoadFromAddressValue(AddressValue value)
    {
        // Serialized with Newtonsoft's default serializer, so the children load from the value's
        // public properties under their own names.
        var json = GetJson(value);
        LoadValue(json, BindingType.Data);
    }

    private JToken GetJson(AddressValue value)
    {
        return JToken.FromObject(value);
    }

    public void Clear()
    {
        // Resets the children to their defaults rather than to empty JSON.
        LoadDefaultValue();
    }

    protected override void OnEditChanged(IFormUpdateContext context)
    {
        base.OnEditChanged(context);
        // Runs after the base handling, and the event is handed to the context to fire after the
        // update rather than immediately.
        context.FireEventPostUpdate(AddressValueChanged, this);
    }
}
