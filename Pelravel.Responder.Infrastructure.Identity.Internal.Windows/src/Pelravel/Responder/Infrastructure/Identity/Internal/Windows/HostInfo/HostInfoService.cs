/*
 * Creates HostInfo at startup. The public constructor turns HostInfoSettings into a formatter, and
 * Initialise builds HostInfo on a worker thread, so HostInfo is null until that task finishes, and
 * hands its host name to the logs.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Infrastructure.Identity.HostInfo;
using Pelravel.Responder.Infrastructure.Logging.Identity;

namespace Pelravel.Responder.Infrastructure.Identity.Internal.Windows.HostInfo
{
    /// <summary>
    /// Service to resolve the host information on device startup.
    /// Intentionally separated from the HostInfo class for testability.
    /// </summary>
    public class HostInfoService: IHostInfoService
    {
        public HostInfoService(IOptions<HostInfoSettings> hostInfoSettings, ILogger<HostInfo> hostInfoLogger)
            : this(CreateHostnameFormatter(hostInfoSettings), hostInfoLogger)
        {
        }

        protected static System.Func<string, string> CreateHostnameFormatter(IOptions<HostInfoSettings> hostInfoSettings)
        {
            string format = hostInfoSettings.Value.HostnameFormat;
            // The pattern is captured once, here. With the pattern "DEV-{0}" and the host "pc1",
            // which is uppercased to "PC1", the identifier is "DEV-PC1".
            return (hostname) => string.Format(format, hostname);
        }
        
        protected HostInfoService(System.Func<string, string> hostnameFormatter, ILogger<HostInfo> hostInfoLogger)
        {
            _hostnameFormatter = hostnameFormatter;
            _hostInfoLogger = hostInfoLogger;
        }
        
        public IHostInfo HostInfo { get; set; }

        public async Task Initialise()
        {
            // Task.Run keeps the blocking native and WMI calls off the caller's thread, and a
            // failed name lookup surfaces as the exception of the awaited task.
            await Task.Run(
                () =>
                {
                    HostInfo = new HostInfo(_hostnameFormatter, _hostInfoLogger);
                    GlobalLoggingVariables.Hostname = HostInfo.Hostname;
                }
            );
        }
        
        private readonly System.Func<string, string> _hostnameFormatter;
        private readonly ILogger<HostInfo> _hostInfoLogger;
    }
}
