using System.Collections.Generic;

namespace Pelravel.Responder.Core.Mapping.Services.Basemap
{
    public interface IBasemapService
    {
        /// <summary>
        /// Get the basemap configuration.
        /// </summary>
        IEnumerable<IBasemap> GetBasemaps();

        /// <summary>
        /// Whether or not this feature is enabled in configuration.
        /// </summary>
        bool IsFeatureEnabled { get; }
    }
}
