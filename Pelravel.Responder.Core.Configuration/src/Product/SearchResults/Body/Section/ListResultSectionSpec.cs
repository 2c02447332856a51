/*
 * Repeating list section in search results, bound through the list binding. Only the item label
 * comes from JSON. Translations, summary, dynamic item mode and item validation all return null
 * and are ignored by JSON.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.Configuration.Models.Shared.Behaviour.Validation;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Section;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Body.Section;

public class ListResultSectionSpec : BaseResultSectionSpec<IListBinding, ListBinding>, IListSectionSpec
{
    public ListResultSectionSpec() : base(ResultSectionKindSpec.List)
    {
    }

    /// <summary>
    /// Deserialization fails if "itemLabel" is missing or null.
    /// </summary>
    [JsonProperty("itemLabel", Required = Required.Always)]
    public string? ItemLabel { get; set; }

    [JsonIgnore] public ICollection<Translation>? ItemLabelTranslations => null;

    [JsonIgnore] public IListFieldSummary? Summary => null;

    /// <summary>
    /// Each read builds a new mode object set to Optional, so every list item in results starts as
    /// optional.
    /// </summary>
    [JsonIgnore] public BlockingListItemMode DefaultItemMode => new(ListItemMode.Optional);

    [JsonIgnore] public ICollection<DynamicListItemModeConditionSpec>? DynamicItemMode => null;

    [JsonIgnore] public ICollection<ValidationRule>? ItemValidation => null;
}
