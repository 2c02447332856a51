/*
 * Choice search parameter, selected when "kind" is "choice". Besides the base members, it requires
 * a code table name and a search binding.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.RmsSearch.Binding;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.RmsSearch.Parameters;

public class ChoiceParameter : BaseParameter
{
    [JsonProperty("codeTable", Required = Required.Always)]
    public string CodeTable { get; set; }
    
    [JsonProperty("searchBinding", Required = Required.Always)]
    public ChoiceSearchBinding SearchBinding { get; set; }
}
