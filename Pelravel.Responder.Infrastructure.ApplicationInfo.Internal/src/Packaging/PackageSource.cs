/*
 * Exposes the running app's package in two forms, Package.Current and the copy found through
 * PackageManager by full name, plus a flag for whether a package exists. Each value is computed on
 * first access through Lazy and cached for the object's lifetime, so a null result is also kept.
 * When the process is not packaged, Package.Current throws InvalidOperationException, which both
 * lookups catch and turn into null.
 */
using System;
using Microsoft.Extensions.Logging;
using Windows.ApplicationModel;
using Windows.Management.Deployment;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Packaging
{
    public class PackageSource : IPackageSource
    {
        private readonly ILogger<PackageSource> _logger;
        private readonly Lazy<bool> _lazyHasCurrentPackage;
        private readonly Lazy<Package> _lazyCurrentPackage;
        private readonly Lazy<Package> _lazyCurrentPackageFromPackageManager;

        public PackageSource(ILogger<PackageSource> logger)
        {
            _logger = logger;
            _lazyHasCurrentPackage = new Lazy<bool>(GetHasCurrentPackage);
            _lazyCurrentPackage = new Lazy<Package>(GetCurrentPackage);
            _lazyCurrentPackageFromPackageManager = new Lazy<Package>(GetCurrentPackageFromPackageManager);
        }

        public bool HasCurrentPackage => _lazyHasCurrentPackage.Value;
        public Package CurrentPackage => _lazyCurrentPackage.Value;
        public Package CurrentPackageFromPackageManager => _lazyCurrentPackageFromPackageManager.Value;

        /// <summary>
        /// Reads the CurrentPackage lazy, so the first access to either property resolves
        /// Package.Current once for both.
        /// </summary>
        private bool GetHasCurrentPackage() => CurrentPackage != null;

        private Package GetCurrentPackageFromPackageManager()
        {
            var packageManager = new PackageManager();

            try
            {
                // Get details from the manifest
                var id = Package.Current.Id;

                var packageFullName = id.FullName;

                _logger.LogInformation("Find package for user {PackageFullName}", packageFullName);
                // An empty user security id asks PackageManager for the current user's package
                // with this full name.
                return packageManager.FindPackageForUser(string.Empty, packageFullName);
            }
            catch (InvalidOperationException e)
            {
                _logger.LogWarning(e, "Unable to find package");
            }

            // Reached only after the InvalidOperationException has been logged.
            return null;
        }

        private Package GetCurrentPackage()
        {
            try
            {
                return Package.Current;
            }
            catch (InvalidOperationException)
            {
                // Usually occurs when not running as a packaged application
                return null;
            }
        }
    }
}
