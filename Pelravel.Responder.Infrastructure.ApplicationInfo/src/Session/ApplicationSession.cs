/*
 * Holds one random GUID string, created once per process run and shared by all callers.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Session {
    public static class ApplicationSession {
        public static string SessionId { get; } = Guid.NewGuid().ToString();
    }
}
