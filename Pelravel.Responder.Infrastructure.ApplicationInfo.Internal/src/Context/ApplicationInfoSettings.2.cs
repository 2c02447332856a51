/*
 * Holds optional release and icon version strings that ApplicationInfo reads through IOptions;
 * each may be null.
 */
namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Context;

public class ApplicationInfoSettings
{
    public string? ReleaseChannel { get; set; }

    public string? ReleaseVersionNumber { get; set; }
    public string? ReleaseVersionLabel { get; set; }

    public string? CobaltIconVersion { get; set; }
}
