/*
 * Holds the saved per-installation id. A new instance starts with a fresh random GUID, and the
 * public setter lets a stored id overwrite it.
 */
using System;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Info
{
    /// <summary>
    /// Represents the saved app install info.
    /// </summary>
    public class SavedAppInstallInfo : IAppInstallInfo
    {
        /// <inheritdoc />
        public string AppInstallId { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SavedAppInstallInfo"/> class.
        /// </summary>
        public SavedAppInstallInfo()
        {
            // The default GUID format gives 32 hex digits in hyphenated groups, and each new
            // instance gets a different value.
            AppInstallId = Guid.NewGuid().ToString();
        }
    }
}
