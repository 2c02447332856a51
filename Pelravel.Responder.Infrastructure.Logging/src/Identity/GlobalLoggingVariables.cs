/*
 * Holds user and device values for logs as plain static properties shared by all threads, unlike
 * the per-flow trace id. ClearUserVariables resets only the user fields and keeps the device,
 * environment and version values.
 */
namespace Pelravel.Responder.Infrastructure.Logging.Identity {
    public static class GlobalLoggingVariables {
        public static string? Username { get; set; }
        public static string? Agency { get; set; }
        public static string? Oid { get; set; }
        public static string? Hostname { get; set; }
        public static string? DeviceId { get; set; }
        public static string? Environment { get; set; }
        public static string? AppVersion { get; set; }

        public static void ClearUserVariables() {
            Username = null;
            Agency = null;
            Oid = null;
        }
    }
}
