using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Identity.Device;

public interface IDeviceService
{
    Task Initialise();
    IDevice Device { get; }
}
