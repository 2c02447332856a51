/*
 * Builds a Windows device identity at construction: the DNS hostname from kernel32, upper-cased
 * and passed through the supplied formatter, becomes Id, and the Model of the WMI
 * Win32_ComputerSystem record becomes Description. Both lookups run synchronously in the
 * constructor, so creating an instance blocks and can throw.
 */
using System.Management;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Identity.Device;

namespace Pelravel.Responder.Infrastructure.Identity.Internal.Windows.Device;

public class HostnameDevice : IDevice
{
    private readonly ILogger<HostnameDevice> _logger;

    public string Id { get; }
    public string Description { get; }
    public string Type => "Windows";

    [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
    static extern bool GetComputerNameEx(ComputerNameFormat nameType, StringBuilder lpBuffer, ref uint lpnSize);

    /// <summary>
    /// Values reach GetComputerNameEx by position, so member order must stay as declared;
    /// ComputerNameDnsHostname is 1.
    /// </summary>
    public enum ComputerNameFormat
    {
        ComputerNameNetBIOS,
        ComputerNameDnsHostname,
        ComputerNameDnsDomain,
        ComputerNameDnsFullyQualified,
        ComputerNamePhysicalNetBIOS,
        ComputerNamePhysicalDnsHostname,
        ComputerNamePhysicalDnsDomain,
        ComputerNamePhysicalDnsFullyQualified,
        ComputerNameMax
    }

    public HostnameDevice(Func<string, string> deviceIdFormatter, ILogger<HostnameDevice> logger)
    {
        _logger = logger;

        Id = deviceIdFormatter(GetComputerName());
        using var searcher = new ManagementObjectSearcher(new SelectQuery("Select * from Win32_ComputerSystem"));
        // Each returned record overwrites Description, so the last one wins; with no records it
        // stays null.
        foreach (var managementBaseObject in searcher.Get())
        {
            var obj = (ManagementObject)managementBaseObject;
            obj.Get();
            Description = obj["Model"].ToString();
        }
    }

    private string GetComputerName()
    {
        var mLength = 260u;
        var nameBuffer = new StringBuilder((int)mLength);
        // When the buffer is too small, the call fails and writes the required size into mLength,
        // so the retry below grows the buffer to it; only one retry is made before throwing.
        var result = GetComputerNameEx(ComputerNameFormat.ComputerNameDnsHostname, nameBuffer, ref mLength);
        if (!result)
        {
            nameBuffer.Capacity = (int)mLength;
            result = GetComputerNameEx(ComputerNameFormat.ComputerNameDnsHostname, nameBuffer, ref mLength);
        }

        if (result)
        {
            return nameBuffer.ToString().ToUpper();
        }

        _logger.LogError("Failed to get device name");
        throw new Exception("Failed to get device name");
    }
}
