/*
 * Recognizes resource URIs by their scheme, ms-appx or pack, compared without regard to case.
 */
namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class UriExtensions
{
    public const string AppxScheme = "ms-appx";
    public const string PackScheme = "pack";

    /// <summary>
    /// Uri.Scheme throws InvalidOperationException for a relative Uri.
    /// </summary>
    public static bool IsMsAppxUri(this Uri uri)
    {
        return uri.Scheme.Equals(AppxScheme, StringComparison.OrdinalIgnoreCase);
    }

    public static bool IsPackUri(this Uri uri)
    {
        return uri.Scheme.Equals(PackScheme, StringComparison.OrdinalIgnoreCase);
    }
}
