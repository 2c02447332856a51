namespace Pelravel.Responder.Infrastructure.Views.Controls {
    /// <summary>
    /// Image display type
    /// </summary>
    public enum ImageDisplayType {
        /// <summary>
        /// No image
        /// </summary>
        None = 0,

        /// <summary>
        /// Thumbnail image
        /// </summary>
        Thumbnail = 1,

        /// <summary>
        /// Full image
        /// </summary>
        Full = 2
    }
}
