/*
 * Describes the package the application runs from; HasCurrentPackage reports whether there is such
 * a package.
 */
namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Info {
    public interface IPackageInfo {
        bool HasCurrentPackage { get; }
        string DisplayName { get; }
        string Description { get; }
        string Name { get; }
        string Fullname { get; }
        string Version { get; }
    }
}
