using System;
using System.Xml;

namespace Pelravel.Responder.Core.Login.Internal.Context;

/// <summary>
/// Configuration model for login settings
/// </summary>
public class LoginSettings
{
    /// <summary>
    /// Address of the gateway that the login and agency clients call
    /// </summary>
    public string BaseUrl { get; set; }

    /// <summary>
    /// Provisioning timeout duration
    /// </summary>
    public string ProvisioningTimeoutDuration { get; set; }
    
    /// <summary>
    /// Login timeout duration
    /// </summary>
    public string LoginTimeoutDuration { get; set; }
    
    /// <summary>
    /// Logout timeout duration
    /// </summary>
    public string LogoutTimeoutDuration { get; set; }
    
    /// <summary>
    /// Provisioning timeout period parsed to timespan
    /// </summary>
    public TimeSpan ProvisioningTimeout => XmlConvert.ToTimeSpan(ProvisioningTimeoutDuration);
    
    /// <summary>
    /// Login timeout period parsed to timespan
    /// </summary>
    public TimeSpan LoginTimeout => XmlConvert.ToTimeSpan(LoginTimeoutDuration);
    
    /// <summary>
    /// Logout timeout period parsed to timespan
    /// </summary>
    public TimeSpan LogoutTimeout => XmlConvert.ToTimeSpan(LogoutTimeoutDuration);
}
