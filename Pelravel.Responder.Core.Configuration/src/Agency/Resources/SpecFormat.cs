/*
 * Wraps the single required format string read from the spec key of a resources root.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Agency.Resources;

public class SpecFormat
{
    #region Properties

    [JsonProperty("format", Required = Required.Always)]
    public string Format { get; set; } = null!;

    #endregion
}
