/*
 * Holds the required listenPort setting for an external GPS source; the value is not range-checked
 * here.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.GisData;

public class ExternalGps
{
    #region Properties

    [JsonProperty("listenPort", Required = Required.Always)]
    public int ListenPort { get; set; }

    #endregion
}
