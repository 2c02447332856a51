/*
 * Serves the release details from bound configuration and builds the installed package's identity
 * only when first asked for. The constructor reads settingsOptions.Value once, so every release
 * property returns those captured values. It also copies the release version number into the
 * global logging variables. Package lookup waits behind a Lazy until PackageInfo is first read.
 * CreatePackageInfo and PackageInfo are virtual so a subclass can replace how the package identity
 * is produced.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Context;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Packaging;
using Pelravel.Responder.Infrastructure.Logging.Identity;
using System;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Info
{
    /// <summary>
    /// Represents the <see cref="IApplicationInfo"/> interface.
    /// </summary>
    public class ApplicationInfo : IApplicationInfo
    {
        #region Fields

        /// <summary>
        /// A logger.
        /// </summary>
        private readonly ILogger<ApplicationInfo> _logger;

        /// <summary>
        /// The package source.
        /// </summary>
        protected readonly IPackageSource PackageSource;

        /// <summary>
        /// The settings.
        /// </summary>
        private readonly ApplicationInfoSettings _settings;

        /// <summary>
        /// Contains any output from the package parsing.
        /// </summary>
        private readonly Lazy<IPackageInfo> _lazyPackageInfo;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ApplicationInfo" /> class.
        /// </summary>
        public ApplicationInfo(ILogger<ApplicationInfo> logger,
                               IPackageSource packageSource,
                               IOptions<ApplicationInfoSettings> settingsOptions)
        {
            _logger        = logger;
            PackageSource  = packageSource;
            _settings      = settingsOptions.Value;
            // The Lazy only stores the delegate here, so CreatePackageInfo is not run during
            // construction. With this constructor overload, concurrent first reads run the factory
            // at most once, and an exception it throws is cached and rethrown on later reads.
            _lazyPackageInfo = new Lazy<IPackageInfo>(CreatePackageInfo);

            // This must follow the _settings assignment because ReleaseVersionNumber reads
            // _settings; moved earlier, it would throw a NullReferenceException.
            GlobalLoggingVariables.AppVersion = ReleaseVersionNumber;
        }
        #endregion

        #region Properties

        /// <inheritdoc />
        public string ReleaseChannel { get => _settings.ReleaseChannel; }

        /// <inheritdoc />
        public string ReleaseVersionNumber { get => _settings.ReleaseVersionNumber; }

        /// <inheritdoc />
        public string ReleaseVersionLabel { get => _settings.ReleaseVersionLabel; }

        /// <inheritdoc />
        public string CobaltIconVersion { get => _settings.CobaltIconVersion; }

        /// <inheritdoc />
        public string Version { get => ReleaseVersionLabel; }

        /// <inheritdoc />
        public virtual IPackageInfo PackageInfo { get => _lazyPackageInfo.Value; }

        #endregion

        #region Methods

        /// <summary>
        /// Create a package info from <see cref="PackageSource"/>.
        /// </summary>
        protected virtual IPackageInfo CreatePackageInfo()
        {
            // CurrentPackage is read only after HasCurrentPackage confirms there is a package.
            if (!PackageSource.HasCurrentPackage)
            {
                // The full global:: path is needed because, inside this class, the bare name
                // PackageInfo refers to the property rather than the type.
                return global::Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Info.PackageInfo.NoPackage();
            }

            // FromPackage still maps a null CurrentPackage to the no-package result.
            return global::Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Info.PackageInfo.FromPackage(PackageSource.CurrentPackage);
        }
        #endregion
    }
}
