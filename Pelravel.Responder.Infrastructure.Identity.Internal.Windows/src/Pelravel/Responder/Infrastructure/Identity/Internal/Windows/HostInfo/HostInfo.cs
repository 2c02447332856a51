/*
 * Builds the Windows host identity once, at construction. It reads the DNS host name through
 * GetComputerNameEx, uppercases it and passes it through the supplied formatter to get Hostname. A
 * WMI query on Win32_ComputerSystem then supplies Description from the Model property, so neither
 * property changes afterwards.
 */
using Pelravel.Responder.Infrastructure.Identity.HostInfo;
using Microsoft.Extensions.Logging;
using System.Management;
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Pelravel.Responder.Infrastructure.Identity.Internal.Windows.HostInfo
{    
    public class HostInfo: IHostInfo
    {
        /// <summary>
        /// The native call receives these members by ordinal, so their order must stay aligned with
        /// the Win32 COMPUTER_NAME_FORMAT values.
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

        public HostInfo(Func<string, string> hostnameFormatter, ILogger<HostInfo> logger)
        {
            _logger = logger;
            Hostname = hostnameFormatter(GetComputerName());

            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(new SelectQuery("Select * from Win32_ComputerSystem")))
            {
                var obs = searcher.Get();

                // If several objects come back, the last one's model wins; if none come back,
                // Description stays null.
                foreach (ManagementObject cs in obs)
                {
                    cs.Get();
                    Description = cs["Model"].ToString();
                }
            }
        }
        
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        static extern bool GetComputerNameEx(ComputerNameFormat nameType, StringBuilder lpBuffer, ref uint lpnSize);

        public string Hostname { get; }
        public string Description { get; }
        public string Type { get => "Windows"; }
        
        private string GetComputerName()
        {
            var buffer = new StringBuilder(capacity: 260);
            uint size = 260;
            bool result = GetComputerNameEx(ComputerNameFormat.ComputerNameDnsHostname, buffer, ref size);
            // When the 260-character buffer is too small, the first call fails and writes the
            // required length into size, so the one retry is sized from it.
            if (!result)
            {
                buffer.Capacity = (int)size;
                result = GetComputerNameEx(ComputerNameFormat.ComputerNameDnsHostname, buffer, ref size);
            }

            if (result)
            {
                return buffer.ToString().ToUpper();
            }

            // A failure after the retry is logged and thrown, so construction stops and no object
            // is returned.
            _logger.LogError("Failed to get device name");
            throw new Exception("Failed to get device name");
        }
        
        private readonly ILogger<HostInfo> _logger;
    }
}
