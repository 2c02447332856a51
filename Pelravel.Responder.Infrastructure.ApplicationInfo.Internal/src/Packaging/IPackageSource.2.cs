/*
 * Gives access to the current Windows app package, which may be absent, through nullable Package
 * properties.
 */
using Windows.ApplicationModel;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Packaging;

public interface IPackageSource
{
    bool HasCurrentPackage { get; }

    Package? CurrentPackage { get; }

    Package? CurrentPackageFromPackageManager { get; }
}
