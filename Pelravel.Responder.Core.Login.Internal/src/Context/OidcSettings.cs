using System;
using System.Xml;

namespace Pelravel.Responder.Core.Login.Internal.Context;

/// <summary>
/// Configuration model for OIDC settings
/// </summary>
public class OidcSettings
{
    /// <summary>
    /// OIDC authority
    /// </summary>
    public string Authority { get; set; }
    
    /// <summary>
    /// OIDC client id
    /// </summary>
    public string ClientId { get; set; }
    
    /// <summary>
    /// OIDC scopes
    /// </summary>
    public string Scopes { get; set; }
    
    /// <summary>
    /// OIDC online session valid duration
    /// </summary>
    public string OnlineSessionValidDurationDefault { get; set; }
    
    /// <summary>
    /// OIDC online session valid duration parsed to timespan
    /// </summary>
    public TimeSpan OnlineSessionValidPeriodDefault => XmlConvert.ToTimeSpan(OnlineSessionValidDurationDefault);
    
    /// <summary>
    /// OIDC online session validation based on the access token and a warning offset
    /// </summary>
    public string OnlineSessionValidWarningOffsetDefault { get; set; }
    
    /// <summary>
    /// OIDC online session validation based on the access token and a warning offset as parsed to timespan
    /// </summary>
    public TimeSpan OnlineSessionValidWarningOffsetPeriodDefault => XmlConvert.ToTimeSpan(OnlineSessionValidWarningOffsetDefault);
    
    /// <summary>
    /// OIDC access token refresh offset period
    /// </summary>
    public string AccessTokenRefreshOffsetDuration { get; set; }
    
    /// <summary>
    /// OIDC access token refresh offset period parsed as timespan
    /// </summary>
    public TimeSpan AccessTokenRefreshOffsetPeriod => XmlConvert.ToTimeSpan(AccessTokenRefreshOffsetDuration);
    
    /// <summary>
    /// OIDC max client time offset to gateway
    /// </summary>
    public string MaxClockSkew { get; set; }
    
    /// <summary>
    /// OIDC max client time offset to gateway parsed as timespan
    /// </summary>
    public TimeSpan MaxClockSkewPeriod => XmlConvert.ToTimeSpan(MaxClockSkew).Duration();
    
    /// <summary>
    /// Disable use of PAR requests and force fallback mechanism
    /// </summary>
    public bool DisablePushedAuthorization { get; set; }
}
