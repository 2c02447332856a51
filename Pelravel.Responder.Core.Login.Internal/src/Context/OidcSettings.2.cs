/*
 * Holds OpenID Connect client settings: authority, client id and scopes, plus several XML duration
 * strings that are each parsed into a TimeSpan whenever the matching property is read. A flag lets
 * pushed authorization requests be turned off.
 */
using System;
using System.Xml;

namespace Pelravel.Responder.Core.Login.Internal.Context
{
    public class OidcSettings
    {
        public string Authority { get; set; }
        public string ClientId { get; set; }
        public string Scopes { get; set; }
        public string OnlineSessionValidDurationDefault { get; set; }
        public TimeSpan OnlineSessionValidPeriodDefault => XmlConvert.ToTimeSpan(OnlineSessionValidDurationDefault);
        public string OnlineSessionValidWarningOffsetDefault { get; set; }
        public TimeSpan OnlineSessionValidWarningOffsetPeriodDefault => XmlConvert.ToTimeSpan(OnlineSessionValidWarningOffsetDefault);
        public string AccessTokenRefreshOffsetDuration { get; set; }
        public TimeSpan AccessTokenRefreshOffsetPeriod => XmlConvert.ToTimeSpan(AccessTokenRefreshOffsetDuration);
        public string MaxClockSkew { get; set; }
        /// <summary>
        /// Duration() drops the sign, so "-PT30S" and "PT30S" both give 30 seconds.
        /// </summary>
        public TimeSpan MaxClockSkewPeriod => XmlConvert.ToTimeSpan(MaxClockSkew).Duration();
        
        public bool DisablePushedAuthorization { get; set; }
    }
}
