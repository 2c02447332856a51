/*
 * Defines the common shape of a form field that holds other form fields, and list and record
 * fields build on it. It adds two things to the base form field spec: a required "fields" array of
 * child specs and an optional master entity. It also exposes the same children as read-only
 * generic field specs for code that works through ICompositeFieldSpec. Each subclass passes its
 * own field kind up through the constructor.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Pelravel.Responder.Core.Configuration.Models.Shared.BoundItems;
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite
{
    public class BaseCompositeFormFieldSpec<TBindingInterface, TBindingImplementation> : 
        BaseFormFieldSpec<TBindingInterface, TBindingImplementation>,
        ICompositeFieldSpec
        where TBindingInterface : IBinding
        where TBindingImplementation : TBindingInterface, new()
    {
        #region Properties

        /// <summary>
        /// Required.Always makes deserialization fail when "fields" is absent or null. The
        /// initializer gives specs built in code an empty list to start from.
        /// </summary>
        [JsonProperty("fields", Required = Required.Always)]
        public List<IFormFieldSpec> FormFields { get; set; } = new();

        /// <summary>
        /// Left out of the JSON when null. StringEnumConverter writes it as its enum name, not its
        /// number.
        /// </summary>
        [JsonProperty("masterEntity", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public MasterEntity? MasterEntity { get; set; }

        #endregion

        public BaseCompositeFormFieldSpec(FormFieldKind kind) : base(kind) { }

        /// <summary>
        /// Returns the same list instance as FormFields, so changes to FormFields show up here.
        /// JsonIgnore keeps the children from being serialized a second time.
        /// </summary>
        [JsonIgnore]
        public IReadOnlyCollection<IFieldSpec> Fields => FormFields;
    }
}
