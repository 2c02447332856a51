/*
 * A single-choice field spec whose options are tied to a list, adding the list's path and an
 * optional condition on which items are included.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Condition;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Primitive;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Primitive {
  public class ListItemChoiceFormFieldSpec : BaseSimplePrimitiveFormFieldSpec, IListItemChoiceFieldSpec {
    public ListItemChoiceFormFieldSpec() : base(FormFieldKind.ListItemChoiceFormField) { }

    public string ListPath { get; set; }

    /// <summary>
    /// Required.Default lets the JSON omit this property, in which case it stays null and no item
    /// condition is set.
    /// </summary>
    [JsonProperty("includeItemCondition", Required = Required.Default)]
    public IConditionSpec IncludeItemCondition { get; set; }
  }
}
