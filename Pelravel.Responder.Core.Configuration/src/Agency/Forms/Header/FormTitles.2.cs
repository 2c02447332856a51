/*
 * Carries the required "timeline" title spec of a form's "titles" JSON object.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared.Title;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;

public class FormTitles
{
  [JsonProperty("timeline", Required = Required.Always)]
  public ITitleSpec Timeline { get; set; }
}
