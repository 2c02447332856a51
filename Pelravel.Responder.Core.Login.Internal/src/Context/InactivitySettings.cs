using System;
using System.Xml;

namespace Pelravel.Responder.Core.Login.Internal.Context;

/// <summary>
/// Configuration model for Inactivity settings
/// </summary>
public class InactivitySettings
{
    /// <summary>
    /// Inactivity duration
    /// </summary>
    public string InactivityDuration { get; set; }
    
    /// <summary>
    /// Inactivity duration parsed to timespan
    /// </summary>
    public TimeSpan InactivityPeriod => XmlConvert.ToTimeSpan(InactivityDuration);
}
