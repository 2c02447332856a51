/*
 * Wraps the required "pool" object of a form's serial-number settings as an IPool.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Pools;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;

public class FormSerialNumber
{
  [JsonProperty("pool", Required = Required.Always)]
  public IPool Pool { get; set; }
}
