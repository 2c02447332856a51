namespace Pelravel.Responder.Core.Mapping.Services.Basemap
{
    /// <summary>
    /// Provides access to basemap data.
    /// </summary>
    public interface IBasemap
    {
        /// <summary>
        /// Esri AGOL ID
        /// </summary>
        string EsriId { get; }

        /// <summary>
        /// URL of the easily downloadable thumbnail image.
        /// </summary>
        string ThumbnailUrl { get; }

        /// <summary>
        /// Preferred display name.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// Whether the client software has enough information to construct the basemap. 
        /// </summary>
        bool IsSupported { get; }
    }
}
