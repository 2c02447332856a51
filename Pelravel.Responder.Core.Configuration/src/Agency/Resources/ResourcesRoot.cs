/*
 * The top-level JSON object that pairs the spec format with the list of agency resources.
 */
using System.Collections.ObjectModel;

namespace Pelravel.Responder.Core.Configuration.Models.Agency.Resources;

public class ResourcesRoot
{
    #region Properties

    [JsonProperty("spec", Required = Required.Always)]
    public SpecFormat SpecFormat { get; set; } = null!;

    /// <summary>
    /// The empty collection only matters for instances built in code, because JSON without this key
    /// fails to deserialize.
    /// </summary>
    [JsonProperty("resources", Required = Required.Always)]
    public ICollection<AgencyResource> Resources { get; set; } = new Collection<AgencyResource>();

    #endregion
}
