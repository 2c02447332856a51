using Windows.ApplicationModel;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Packaging
{
    /// <summary>
    /// Represents an interface for getting the current package.
    /// </summary>
    public interface IPackageSource
    {
        /// <summary>
        /// Gets a value indicating wether the application has a current package.
        /// </summary>
        public bool HasCurrentPackage { get; }

        /// <summary>
        /// Gets the current application package.
        /// </summary>
        public Package CurrentPackage { get; }

        /// <summary>
        /// Gets the current application package from the package manager.
        /// </summary>
        public Package CurrentPackageFromPackageManager { get; }

    }
}
