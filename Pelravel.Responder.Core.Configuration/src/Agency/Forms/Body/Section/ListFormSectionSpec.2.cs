/*
 * Defines a list-type form section; its "summary" JSON object fills FormSectionSummary, which the
 * interface-level Summary also returns.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Field.Composite;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Section;
using Pelravel.Responder.Core.Configuration.Models.Shared.Field.Summary;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Section;

public class ListFormSectionSpec : BaseListFormSharedSpec, IListSectionSpec, IFormSectionSpec
{
  /// <summary>
  /// JsonIgnore keeps the summary from being written twice.
  /// </summary>
  [JsonIgnore] public override IListFieldSummary Summary => FormSectionSummary;

  /// <summary>
  /// Starts as an empty summary; an absent or null "summary" keeps it.
  /// </summary>
  [JsonProperty("summary", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
  public ListSectionSummary FormSectionSummary { get; set; } = new();
}
