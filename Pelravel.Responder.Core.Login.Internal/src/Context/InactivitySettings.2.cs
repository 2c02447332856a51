/*
 * Holds the inactivity timeout as an XML schema duration string such as "PT15M", parsed on every
 * read.
 */
using System;
using System.Xml;

namespace Pelravel.Responder.Core.Login.Internal.Context
{
    public class InactivitySettings
    {
        public string InactivityDuration { get; set; }
        public TimeSpan InactivityPeriod => XmlConvert.ToTimeSpan(InactivityDuration);
    }
}
