/*
 * Restricts a choice field's codes with an operator and a list of string values. Both are required
 * in JSON, and the operator is written by name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Restrictions;

public class ChoiceRestriction
{
    [JsonProperty("operator", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public ChoiceRestrictionOperator Operator { get; set; }

    [JsonProperty("values", Required = Required.Always)]
    public ICollection<string> Values { get; set; }
}
