namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Context
{
    /// <summary>
    /// Represents the <see cref="ApplicationInfoSettings"/>.
    /// </summary>
    public class ApplicationInfoSettings
    {
        /// <summary>
        /// Gets or sets the release channel.
        /// </summary>
        public string ReleaseChannel { get; set; }

        /// <summary>
        /// Gets or sets the release version number.
        /// </summary>
        public string ReleaseVersionNumber { get; set; }

        /// <summary>
        /// Gets or sets the release version label.
        /// </summary>
        public string ReleaseVersionLabel { get; set; }

        /// <summary>
        /// Gets or sets the cobalt icon version.
        /// </summary>
        public string CobaltIconVersion { get; set; }
    }
}
