/*
 * Holds the settings common to every search-result field: a required kind and a required result
 * mode read from JSON. The shared bound-field base gets its default blocking form mode by
 * converting that result mode.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field;

public class BaseResultFieldSpec<TBindingInterface, TBindingImplementation> : BaseBoundFieldSpec<
        TBindingInterface, TBindingImplementation>, IResultFieldSpec
    where TBindingInterface : IBinding
    where TBindingImplementation : TBindingInterface, new()
{
    public BaseResultFieldSpec(ResultFieldKind kind)
    {
        Kind = kind;
    }

    /// <summary>
    /// Read and written as the enum member's name through StringEnumConverter, and deserialization
    /// fails if "kind" is absent.
    /// </summary>
    [JsonProperty("kind", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public ResultFieldKind Kind { get; set; }

    [JsonProperty("mode", Required = Required.Always)]
    public ResultMode ResultMode { get; set; }
    
    /// <summary>
    /// Computed from ResultMode on every read and kept out of JSON, so it follows any change to
    /// ResultMode.
    /// </summary>
    [JsonIgnore]
    public override BlockingFormMode DefaultMode => ResultMode.ToBlockingFormMode();
}
