/*
 * Identifies ms-appx and pack URIs by scheme, ignoring case; reading Scheme from a relative Uri
 * throws InvalidOperationException.
 */
namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class UriExtensions
{
    public const string AppxScheme = "ms-appx";
    public const string PackScheme = "pack";

    public static bool IsMsAppxUri(this Uri uri)
    {
        return uri.Scheme.Equals(AppxScheme, StringComparison.OrdinalIgnoreCase);
    }

    public static bool IsPackUri(this Uri uri)
    {
        return uri.Scheme.Equals(PackScheme, StringComparison.OrdinalIgnoreCase);
    }
}
