/*
 * Holds provisioning, login and logout timeouts as XML duration strings, each exposed as a
 * TimeSpan parsed anew on every read, so a malformed string fails only when its property is read.
 */
using System;
using System.Xml;

namespace Pelravel.Responder.Core.Login.Internal.Context
{
    public class LoginSettings
    {
        public string ProvisioningTimeoutDuration { get; set; }
        public string LoginTimeoutDuration { get; set; }
        public string LogoutTimeoutDuration { get; set; }
        public TimeSpan ProvisioningTimeout => XmlConvert.ToTimeSpan(ProvisioningTimeoutDuration);
        public TimeSpan LoginTimeout => XmlConvert.ToTimeSpan(LoginTimeoutDuration);
        public TimeSpan LogoutTimeout => XmlConvert.ToTimeSpan(LogoutTimeoutDuration);
    }
}
