/*
 * Holds the required "template" name of a form's "print" JSON object.
 */
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;

public class FormPrint
{
  [JsonProperty("template", Required = Required.Always)]
  public string Template { get; set; }
}
