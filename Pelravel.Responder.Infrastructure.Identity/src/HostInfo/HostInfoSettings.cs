/*
 * Options bound from the HostInfo section, holding a hostname format string.
 */
namespace Pelravel.Responder.Infrastructure.Identity.HostInfo;

public class HostInfoSettings
{
    public string HostnameFormat { get; set; }
}
