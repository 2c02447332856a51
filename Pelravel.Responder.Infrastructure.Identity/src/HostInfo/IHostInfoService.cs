/*
 * Gives the host information through HostInfo, with an asynchronous Initialise step.
 */
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Identity.HostInfo;

public interface IHostInfoService
{
    Task Initialise();
    IHostInfo HostInfo { get; }
}
