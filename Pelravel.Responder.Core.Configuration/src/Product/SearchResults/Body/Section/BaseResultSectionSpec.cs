/*
 * Describes one section of a search result body as JSON configuration. It adds a section kind, a
 * result mode, an optional master entity and a list of result fields to the bound field base. The
 * mode feeds the base class's default mode, and the field list is exposed again under the shared
 * field-spec interface.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Field;
using Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Section;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Section
{
    public class BaseResultSectionSpec<TBindingInterface, TBindingImplementation> : BaseBoundFieldSpec<TBindingInterface, TBindingImplementation>
        , IResultSectionSpec
        where TBindingInterface : IBinding
        where TBindingImplementation : TBindingInterface, new()
    {
        /// <summary>
        /// Subclasses fix their section kind by passing it here.
        /// </summary>
        public BaseResultSectionSpec(ResultSectionKindSpec kind)
        {
            Kind = kind;
        }

        [JsonProperty("kind", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ResultSectionKindSpec Kind { get; set; }
        
        [JsonProperty("mode", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ResultMode ResultMode { get; set; }
        
        [JsonProperty("masterEntity", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        [JsonConverter(typeof(StringEnumConverter))]
        public MasterEntity? MasterEntity { get; set; }

        /// <summary>
        /// Stays null until deserialization fills it; "fields" is required, so JSON that omits it
        /// or gives null fails to load.
        /// </summary>
        [JsonProperty("fields", Required = Required.Always)]
        public List<IResultFieldSpec> ResultFields { get; set; } = null!;
        
        /// <summary>
        /// Recomputed from ResultMode on every read, so changing ResultMode changes the default
        /// mode; only "mode" is written to JSON.
        /// </summary>
        [JsonIgnore]
        public override BlockingFormMode DefaultMode => this.ResultMode.ToBlockingFormMode();

        /// <summary>
        /// The same list object as ResultFields, seen as read-only field specs rather than copied.
        /// </summary>
        [JsonIgnore]
        public IReadOnlyCollection<IFieldSpec> Fields => ResultFields;
    }
}
