/*
 * Process-wide mutable identity strings for logging; ClearUserVariables resets only the three user
 * fields and leaves device, environment and app version as they were.
 */
namespace Pelravel.Responder.Infrastructure.Logging.Identity;

public static class GlobalLoggingVariables
{
    public static string Username { get; set; }
    public static string Agency { get; set; }
    public static string Oid { get; set; }
    public static string DeviceId { get; set; }
    public static string Environment { get; set; }
    public static string AppVersion { get; set; }

    public static void ClearUserVariables()
    {
        Username = null;
        Agency = null;
        Oid = null;
    }
}
