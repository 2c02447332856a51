using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Util.LifeCycle;

public interface IShutdownAware
{
    Task ShutdownAsync();
}
